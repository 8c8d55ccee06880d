using UnityEngine;

public class HBCheckPoint : MonoBehaviour
{
	// Centre of the place where enemies wait at this checkpoint.
	public Transform aiWaitingPointCenter;
}
