/*
 * Pairs each baked troop object with its baker and routes every spawn, bake and destroy request to
 * one shared TroopsBaker.
 */
using UnityEngine;

public class BakedGameObject {
	public GameObject gameObject;
	public MB2_MeshBaker meshBakerFactory;
	
	public BakedGameObject (GameObject _gameObject, MB2_MeshBaker _meshBakerFactory) {
		gameObject = _gameObject;
		meshBakerFactory = _meshBakerFactory;
	}
}

public class MeshBakerManager : MonoBehaviour {

	[HideInInspector]
	public GameObject childToBake;
	/// <summary>
	/// A 1000-unit cube centred on the origin, set in Awake.
	/// </summary>
	public static Bounds animationBounds;
	public TroopsBaker soldierBaker;

	public enum BGSoldierType {
		Human,
		Dwarf,
		Elf,
		Ork
	};

	public BGSoldierType currentSoldierType;
	public static MeshBakerManager Instance;
	
	void Awake () {
		// The most recently woken instance becomes Instance.
		Instance = this;
		animationBounds = new Bounds (Vector3.zero, Vector3.one * 1000f);
	}

	/// <summary>
	/// The troop type is not used; every call goes to soldierBaker.
	/// </summary>
	public void RefreshAndBakeBunchOfTroopsForType (BGSoldierType troopType, int troopsCount) {
		soldierBaker.RefreshAndBakeBunchOfTroops(troopsCount, 0);
	}

	public BakedGameObject InstantiateFromFactory (BGSoldierType gameObjectType, Vector3 _position) {
		return soldierBaker.AddGameObjectFromBakerFactory (_position, 1);
	}
	
	public bool DestroyGameObjectFromFactory (BGSoldierType gameObjectType, BakedGameObject _bakedGameObject) {
		return soldierBaker.DestroyGameObjectFromBakerFactory (_bakedGameObject);
	}	

	public void DestroyAllTroopsofType (BGSoldierType gameObjectType) {
		// Does nothing when no baker is assigned.
		if (soldierBaker != null)
			soldierBaker.DestroyAllTroopsofType ();
	}
}
