/*
 * Each time it is enabled, scales this object to 2500 on x and y, with z staying 1.
 */
using UnityEngine;

public class HBSemiTransparentScreen : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	private void OnEnable()
	{
		Vector3 scale = Vector3.one;
		scale.x = 2500f;
		scale.y = 2500f;
		transform.localScale = scale;
	}
}
