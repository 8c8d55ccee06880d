using UnityEngine;

public class HBUtilities  {
	
	/// <summary>
	/// Returns the angle between the two directions in degrees, signed by which side of
	/// referenceForward newDirection lies around the world up axis.
	/// </summary>
	public static float AngleBetweenTwoVectors(Vector3 referenceForward, Vector3 newDirection){
		Vector3 referenceRight = Vector3.Cross(Vector3.up, referenceForward);
		float angle = Vector3.Angle(newDirection, referenceForward);
		float sign = Mathf.Sign(Vector3.Dot (newDirection, referenceRight));
		return sign * angle;
	}
}
