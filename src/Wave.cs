/*
 * Resets the object to 0.01 scale whenever it is enabled, then grows x and y by waveSpeed per
 * second and deactivates it once x passes maxScale.
 */
using UnityEngine;

public class Wave : MonoBehaviour
{
    public float maxScale;
    public float waveSpeed;

    private void OnEnable()
    {
        transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
    }

    // Update is called once per frame
    void Update()
    {
        float tempScale = waveSpeed * Time.deltaTime;
        transform.localScale += new Vector3(tempScale, tempScale, 1f);

        if (transform.localScale.x > maxScale)
        {
            gameObject.SetActive(false);
        }
    }
}
