/*
 * Moves the camera along x only, with each LateUpdate easing x toward the assigned target. Two
 * coroutines add effects when called. CameraShake jitters the position around a saved point and
 * then restores it, and the shake flag stops shakes from overlapping. SlowMotion lowers the global
 * time scale and zooms the orthographic size toward a target, then restores time scale 1 and zooms
 * back.
 */
using System.Collections;
using UnityEngine;

public class Camera360 : MonoBehaviour {
    [SerializeField] private float shakeTime = default;
    [SerializeField] private float shakeAmount = default;
    [SerializeField] private float smoothTime = default;

    [SerializeField] private float zoomVelocity = default;
    [SerializeField] private float slowMotionTime = default;
    [SerializeField] private float targetZoomSize = default;
    [SerializeField] private float targetTimeScale = default;

    private Transform target = default;

    public Transform Target {
        set {
            target = value;
        }
    }

    private Camera mainCamera = default;

    private void Awake() {
        mainCamera = GetComponent<Camera>();
    }

    private void LateUpdate() {
        if(!target) {
            return;
        }

        // A fraction smoothTime * deltaTime of the remaining gap is closed each frame: smoothTime
        // 5 at 0.02 s per frame closes 10% of it.
        var x = Mathf.Lerp(transform.position.x, target.position.x, smoothTime * Time.deltaTime);
        transform.position = new Vector3(x, transform.position.y, transform.position.z);
    }

    private IEnumerator _SlowMotion() {
        var storageTime = Time.time;
        var storageSize = mainCamera.orthographicSize;

        Time.timeScale = targetTimeScale;

        // Time.time runs at the scaled rate, so with targetTimeScale 0.5 and slowMotionTime 1 this
        // phase lasts about two real seconds. The zoom steps use unscaled time, so their speed is
        // unaffected.
        while(Time.time - storageTime < slowMotionTime) {
            mainCamera.orthographicSize = Mathf.MoveTowards(mainCamera.orthographicSize, targetZoomSize, Time.unscaledDeltaTime * zoomVelocity);
            yield return null;
        }

        // back to normal
        Time.timeScale = 1f;

        // MoveTowards lands exactly on storageSize, which is what lets this equality check end the
        // loop.
        while(mainCamera.orthographicSize != storageSize) {
            mainCamera.orthographicSize = Mathf.MoveTowards(mainCamera.orthographicSize, storageSize, Time.unscaledDeltaTime * zoomVelocity);
            yield return null;
        }
    }

    private bool shake = default;

    public void CameraShake() {
        if(shake) {
            return;
        }

        StartCoroutine(Shake());
    }

    private IEnumerator Shake() {
        shake = true;

        var timer = shakeTime;
        var savePosition = transform.position;

        while(timer > 0f) {
            var shakePosition = Random.insideUnitSphere * shakeAmount;
            transform.position = savePosition + new Vector3(shakePosition.x, shakePosition.y, 0f);

            timer -= Time.deltaTime;
            yield return null;
        }

        transform.position = savePosition;
        shake = false;
    }

    public void SlowMotion() {
        StartCoroutine(_SlowMotion());
    }
}
