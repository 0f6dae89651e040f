// Stand-in for the Xffect asset's XWeaponTrail (a weapon's trail effect): nothing is drawn; src only looks it up.
using UnityEngine;

namespace Xft
{
    public class XWeaponTrail : MonoBehaviour
    {
    }
}
