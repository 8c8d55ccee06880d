using UnityEngine;

/// <summary>
/// Finds the ground under a point with a downward ray.
/// </summary>
public class HBTerrainUtility
{
	// The ray starts this far above the point, so ground slightly above it is found as well.
	public const float rayStartHeight = 0.5f;
	public const float rayLength = 100f;

	/// <summary>
	/// The ground point below the position, raised by offset; the position itself when no ground
	/// is hit.
	/// </summary>
	public static Vector3 GetGroundSpawnPoint(Vector3 position, float offset)
	{
		RaycastHit hit;
		if (Physics.Raycast(position + Vector3.up * rayStartHeight, Vector3.down, out hit, rayLength))
		{
			return hit.point + Vector3.up * offset;
		}
		return position;
	}

	/// <summary>
	/// As GetGroundSpawnPoint, with the character's own controller left out of the ray.
	/// </summary>
	public static Vector3 GetGroundForCharecterController(Vector3 position, float offset, CharacterController controller)
	{
		bool wasEnabled = controller.enabled;
		controller.enabled = false;
		Vector3 groundPoint = GetGroundSpawnPoint(position, offset);
		controller.enabled = wasEnabled;
		return groundPoint;
	}
}
