// Stand-in for Unity Standard Assets' BlurOptimized image effect: a plain behaviour, no rendering.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : MonoBehaviour { }
}
