using UnityEngine;

public class HBCheckPointController : MonoBehaviour
{
	// The obstacle of the checkpoint cleared last; the camera focuses on it.
	public Transform currentClearedCheckpointObstacle;
}
