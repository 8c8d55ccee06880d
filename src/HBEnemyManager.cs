using UnityEngine;

public class HBEnemyManager : MonoBehaviour
{
	public static HBEnemyManager instance;

	// The living enemies in play are the children of this object. A killed enemy leaves it (its
	// parent becomes null), which is how the player controller tells it is gone.
	public Transform activeEnemyGroup;

	void Awake()
	{
		instance = this;
	}

	public Transform GetActiveEnemyGroup()
	{
		return activeEnemyGroup;
	}
}
