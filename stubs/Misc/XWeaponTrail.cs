// Stand-in for Xft's XWeaponTrail: a plain behaviour that Activate/Deactivate enable and disable.
using UnityEngine;

namespace XftWeapon
{
    public class XWeaponTrail : MonoBehaviour
    {
        public Color MyColor;
        public void Activate() => enabled = true;
        public void Deactivate() => enabled = false;
    }
}
