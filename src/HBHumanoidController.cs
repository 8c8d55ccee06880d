using UnityEngine;

public class HBHumanoidController : MonoBehaviour
{
	// The bone the camera follows.
	public Transform rootBone;
}
