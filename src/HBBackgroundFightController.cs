using UnityEngine;

public class HBBackgroundFightController : MonoBehaviour
{
	// The two fighting soldiers of one background troop; their meshes get baked.
	public Renderer rendererSoldierA;
	public Renderer rendererSoldierB;
}
