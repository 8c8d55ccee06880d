using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pools troop GameObjects whose two soldier renderers are combined into skinned meshes. Each
/// MB2_MeshBaker clone holds at most maxInOneFactory troops. usedTroopsCounter counts the troops
/// handed out from the front of bakedGameObjectList.
/// </summary>
public class TroopsBaker : MonoBehaviour
{
	public GameObject objectToClone;
	
	public MB2_MeshBaker originalMeshBaker;
	
	public MeshBakerManager.BGSoldierType troopType;

	// a list of all the baked Game Objects
	private List<BakedGameObject> bakedGameObjectList;
	
	//a list of all the meshbakers we have created.
	//initially this would contain 1 meshbaker factory.
	private List<MB2_MeshBaker> meshBakerList;

	
	private MB2_MeshBaker activeMeshBaker;
	private int usedTroopsCounter; 
	
	//How many troops you can create per Mesh Baker 
	public int maxInOneFactory = 140;
	void Awake ()
	{
		if (bakedGameObjectList == null)
		{
			bakedGameObjectList = new List<BakedGameObject>();
		}
		if (meshBakerList == null)
		{
			meshBakerList = new List<MB2_MeshBaker>();
		}
	}


	// This function creates lots of baked troops as you request 
	public void RefreshAndBakeBunchOfTroops( int count = 100, int levelNumber = 0) 
	{
		if (meshBakerList != null)
		{
			foreach (MB2_MeshBaker meshbaker in meshBakerList)
			{
				//we need to destroy the mesh explicitly
				meshbaker.DestroyMesh();
				
				//clear the mesh baker, then delete it and its result object.
				meshbaker.ClearMesh();
				// The baker's GameObject and its result object are separate scene objects, so both
				// are destroyed.
				Destroy(meshbaker.gameObject);
				Destroy(meshbaker.resultSceneObject); 
			}
		}
		
		//clearing 
		meshBakerList = null;
		meshBakerList = new List<MB2_MeshBaker>();
		
		foreach(BakedGameObject bakedObject in bakedGameObjectList)
		{
			Destroy(bakedObject.gameObject);  
		}
		
		bakedGameObjectList = null;
		bakedGameObjectList = new List<BakedGameObject>();  //clearing the list 
		
		// Resetting the counter makes every new troop available. The level passed on is one less
		// than the level given.
		usedTroopsCounter = 0;  
		
		/// baking starts here 
		CreateBunchOfTroops( count, levelNumber - 1  );
	}
	
	private MB2_MeshBaker CreateOneMoreMeshbaker() {
		GameObject mbGo = Instantiate( originalMeshBaker.gameObject, Vector3.zero, Quaternion.identity ) as GameObject;
		mbGo.SetActive(true);						// This make it active 
		// The clone is parented to the template first and then moved to the template's parent, so
		// it ends up as a sibling of originalMeshBaker.
		mbGo.transform.parent = originalMeshBaker.transform; //parenting
		mbGo.transform.parent = originalMeshBaker.transform.parent;
		MB2_MeshBaker mb = mbGo.GetComponent<MB2_MeshBaker>();
		meshBakerList.Add( mb );
		return mb;
	}
	
	// This public function is used by the single game object from the controller 
	public BakedGameObject AddGameObjectFromBakerFactory(Vector3 position, int LevelNumber = 1)
	{
		// Pooled troops are handed out in list order.
		if (usedTroopsCounter < bakedGameObjectList.Count) // check if we have unused baked gameobject available)
		{
			BakedGameObject _bakedGameObject =  bakedGameObjectList[usedTroopsCounter];
			
			_bakedGameObject.gameObject.SetActive(true);
			ToggleMeshBakerState( _bakedGameObject.meshBakerFactory, true );
			
			usedTroopsCounter ++;
			_bakedGameObject.gameObject.transform.position = position;
			return _bakedGameObject;  
		}
		else // the baked gameobjects used up. make a new one and then use the above code to activate it 
		{
			// if we have used all the baked objects create a new one and then return it 
			CreateExtraSingleTroop( LevelNumber - 1 );   
			// The extra troop is appended at the end, which is index usedTroopsCounter when the
			// counter equals the list count.
			BakedGameObject _bakedGameObject =  bakedGameObjectList[usedTroopsCounter];
			
			_bakedGameObject.gameObject.SetActive(true);
			ToggleMeshBakerState( _bakedGameObject.meshBakerFactory, true );
			
			usedTroopsCounter ++;
			_bakedGameObject.gameObject.transform.position = position;
			return _bakedGameObject;    
		}
	}
	
	/// <summary>
	/// Returns false only when given null.
	/// </summary>
	public bool DestroyGameObjectFromBakerFactory(BakedGameObject _bakedGameObject)
	{
		bool  returnValue = false ;
		
		// Check if the gameObject is not null
		if(_bakedGameObject != null)
		{
			// take its two soldiers out of the combined mesh before the troop goes
			HBBackgroundFightController bgTroops = _bakedGameObject.gameObject.GetComponent<HBBackgroundFightController>();
			// Both renderers leave the combined mesh, and the mesh is rebuilt before the troop is
			// destroyed.
			_bakedGameObject.meshBakerFactory.AddDeleteGameObjects(null, new GameObject[] { bgTroops.rendererSoldierA.gameObject, bgTroops.rendererSoldierB.gameObject });
			_bakedGameObject.meshBakerFactory.Apply(true, true, true, false, true, false, false, false, true, null);
			Destroy(_bakedGameObject.gameObject);  
			
			// A factory whose combined mesh is now empty is hidden, removed from meshBakerList and
			// destroyed.
			if (_bakedGameObject.meshBakerFactory.meshCombiner.GetObjectsInCombined().Count == 0 )
			{			
				ToggleMeshBakerState(_bakedGameObject.meshBakerFactory , false);
				if (_bakedGameObject.meshBakerFactory)
				{
					meshBakerList.Remove(_bakedGameObject.meshBakerFactory);
					Destroy(_bakedGameObject.meshBakerFactory.gameObject);     
				}
			}
			returnValue = true;
		}
		
		return returnValue;
	}

	// it destroys all the meshbakers
	public void DestroyAllTroopsofType()
	{   
		if (meshBakerList != null && meshBakerList.Count > 0)
		{
			foreach (MB2_MeshBaker meshbaker in meshBakerList)
			{
				//we need to destroy the mesh explicitly
				meshbaker.DestroyMesh();
				
				//clear the mesh baker, then delete it and its result object.
				meshbaker.ClearMesh();
				Destroy(meshbaker.gameObject);
				Destroy(meshbaker.resultSceneObject); 
			}
		}
		
		//clearing 
		meshBakerList = new List<MB2_MeshBaker>();
		
		foreach(BakedGameObject bakedObject in bakedGameObjectList)
		{
			Destroy(bakedObject.gameObject);  
		}
		
		bakedGameObjectList = new List<BakedGameObject>();  //clearing the list 
		usedTroopsCounter = 0;  
	}


	// This is the Function that creates new Bunch Of Battlers 
	private void CreateBunchOfTroops( int totalTroopsCount, int levelNumber)
	{
		// There are two renderers per troop, capped at one factory's worth. For example, 300
		// troops gives 280 slots and 50 troops gives 100.
		GameObject[] gosList = new GameObject[(totalTroopsCount > maxInOneFactory) ? maxInOneFactory * 2 : totalTroopsCount * 2]; //two renderers per troop - 140 troops to a factory must be 280
		int itemCounter = 0;
		activeMeshBaker = CreateOneMoreMeshbaker();
		
		for (int index = 0; index < totalTroopsCount; index++) 
		{
			GameObject go = Instantiate( objectToClone, new Vector3(0, objectToClone.transform.position.y,0), Quaternion.identity) as GameObject;
			// Troops stay inactive in the pool until they are handed out.
			go.SetActive(false);
			go.transform.parent = objectToClone.transform.parent;
			
			HBBackgroundFightController bgTroops = go.GetComponent<HBBackgroundFightController>();
			GameObject   soldierA = bgTroops.rendererSoldierA.gameObject;              // Renderer soldierA
			GameObject   soldierB = bgTroops.rendererSoldierB.gameObject;              // Renderer soldierB
			
			go.name = troopType.ToString() + "_" + index; 
			gosList[itemCounter++] = soldierA;  
			gosList[itemCounter++] = soldierB;  
			
			bakedGameObjectList.Add(new BakedGameObject(go, activeMeshBaker)); 
			
			
			// When a factory is full it is baked, the next array is sized for the troops that
			// remain, and a new baker is started. For example, 300 troops with a limit of 140 bake
			// as 140, 140 and 20 (an array of 40).
			if (itemCounter >= ( maxInOneFactory * 2 ) ) // bake upto the max troops per factory; default 140
			{
				BakeSelectedObjects(gosList);
				gosList = new GameObject[(totalTroopsCount - (index + 1) > maxInOneFactory ) ? maxInOneFactory * 2 : (totalTroopsCount - (index + 1)) * 2];   //reinitialising the array for the next chunk
				activeMeshBaker = CreateOneMoreMeshbaker();   // Create one more mesh baker
				itemCounter = 0; 
			}
		}
		
		
		if (itemCounter > 0) // bake the remaining troops
		{
			BakeSelectedObjects(gosList);
		}
	}
	
	// This creates the single extra troop 
	private void CreateExtraSingleTroop(int levelNumber)
	{
		// Get total number of baked Game Objects.
		int totalTroopsCount = bakedGameObjectList.Count; 
		int itemCounter = 0;
		
		// Create another mesh baker if there is none or the factories are full 
		if (meshBakerList.Count == 0 || ((totalTroopsCount / meshBakerList.Count) >= maxInOneFactory )) 
		{
			activeMeshBaker = CreateOneMoreMeshbaker();
		}
		
		GameObject[] gosList = new GameObject[2]; 
		//create one new gameObject and pass it to the bakers list 
		GameObject go = Instantiate( objectToClone, new Vector3(0, objectToClone.transform.position.y,0), Quaternion.identity) as GameObject;
		go.SetActive(false);
		go.transform.parent = objectToClone.transform.parent;
		
		HBBackgroundFightController bgTroops = go.GetComponent<HBBackgroundFightController>();
		GameObject   soldierA = bgTroops.rendererSoldierA.gameObject;              // Renderer soldierA
		GameObject   soldierB = bgTroops.rendererSoldierB.gameObject;              // Renderer soldierB
		
		go.name = troopType.ToString() + "_" + totalTroopsCount; 
		gosList[itemCounter++] = soldierA;  
		gosList[itemCounter++] = soldierB;  
		
		bakedGameObjectList.Add(new BakedGameObject(go, activeMeshBaker)); 
		BakeSelectedObjects(gosList);
	}
	
	
	private void ToggleMeshBakerState( MB2_MeshBaker _meshBaker, bool state )
	{
		if (_meshBaker != null)
		{
			SkinnedMeshRenderer mr = (SkinnedMeshRenderer) _meshBaker.meshCombiner.targetRenderer;
			
			mr.localBounds = MeshBakerManager.animationBounds;   //For the Skinned Mesh Renderers the boundaries are applied with this 
			mr.enabled=state;
		}
	}
	
	private void BakeSelectedObjects(GameObject[] gosList)  // This initiates the bake and enrolls the result into a separate meshbaker mesh 
	{
		if (gosList != null)               // if the gameObject list is not null 
		{
			if (gosList[0] != null) // There is a object to be baked 
			{
				activeMeshBaker.AddDeleteGameObjects(gosList, null);			// The active meshbaker gets the list of gameobjects to bake
				activeMeshBaker.Apply(true, true, true, false, true, false, false, false, true, null); // combines the given gameObjects into the combined mesh
				// Baked meshes start hidden. AddGameObjectFromBakerFactory enables the renderer
				// when it hands out a troop.
				ToggleMeshBakerState(activeMeshBaker , false);
			}
		}
	}
}
