// Stand-in for the MeleeWeaponTrail script: a sword trail's switches, nothing drawn.
using UnityEngine;

public class MeleeWeaponTrail : MonoBehaviour
{
	public bool Emit;
	public Transform TrailTip;
	public bool isSpecialattack;
}
