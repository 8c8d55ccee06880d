using UnityEngine;

public class HBSemiTransparentScreen : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	/// <summary>
	/// Scales the overlay up enough to cover the whole screen whatever its size.
	/// </summary>
	private void OnEnable()
	{
		Vector3 one = Vector3.one;
		one.x = 2500f;
		one.y = 2500f;
		base.transform.localScale = one;
	}
}
