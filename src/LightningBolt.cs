/*
 * Draws a flickering bolt between two transforms. Every frame it builds a fresh random width curve
 * and a jittered point path, then applies both to an inner and an outer line renderer, so the two
 * share one shape with the inner drawn above.
 */
using UnityEngine;

public class LightningBolt : MonoBehaviour {
    public int section;

    public float minWidth;
    public float maxWidth;

    public float chaosFactor;

    public Transform sourcePoint;
    public Transform targetPoint;

    public LineRenderer lineRendererInner;
    public LineRenderer lineRendererOuter;

    private void Awake() {
        lineRendererInner.sortingOrder = 1;
        lineRendererOuter.sortingOrder = 0;

        lineRendererInner.sortingLayerName = "Front VFX";
        lineRendererOuter.sortingLayerName = "Front VFX";
    }

    private void OnEnable() {
        // section segments need section + 1 points, and clearing the count on disable leaves no
        // stale line.
        lineRendererInner.positionCount = section + 1;
        lineRendererOuter.positionCount = section + 1;
    }

    private void OnDisable() {
        lineRendererInner.positionCount = 0;
        lineRendererOuter.positionCount = 0;
    }

    private void Update() {
        var curve = GetRandomWidth();

        lineRendererInner.widthCurve = curve;
        lineRendererOuter.widthCurve = curve;

        var positions = Calculate();

        lineRendererInner.SetPositions(positions);
        lineRendererOuter.SetPositions(positions);
    }

    private AnimationCurve GetRandomWidth() {
        var curve = new AnimationCurve();

        for(var i = 0; i < section + 1; i++) {
            // Keys sit at evenly spaced times from 0 to 1, so section must be at least 1.
            curve.AddKey((1f / section) * i, Random.Range(minWidth, maxWidth));
        }

        return curve;
    }

    private Vector3[] Calculate() {
        var pos = new Vector3[section + 1];
        pos[0] = sourcePoint.position;
        pos[pos.Length - 1] = targetPoint.position;

        for(var i = 1; i < pos.Length - 1; i++) {
            var random = Random.insideUnitCircle * chaosFactor;
            // Interior points lie on the straight line, pushed up to chaosFactor away in x and y.
            // With section 4 they start at 25%, 50% and 75% of the way.
            pos[i] = Vector3.Lerp(sourcePoint.position, targetPoint.position, (1f / section) * i) + new Vector3(random.x, random.y, 0f);
        }

        return pos;
    }
}
