// Stand-in for the Mesh Baker plug-in's MB2_MeshBaker: keeps which objects are combined, no mesh.
using UnityEngine;

public class MB2_MeshBaker : MonoBehaviour
{
	// The object holding the combined result, made by the first Apply.
	public GameObject resultSceneObject;
	[System.NonSerialized] MB2_MeshCombiner combiner;

	public MB2_MeshCombiner meshCombiner
	{
		get { return combiner ?? (combiner = new MB2_MeshCombiner()); }
	}

	// Adds gos and removes deleteGOs from the combined set; added sources stop rendering themselves.
	public void AddDeleteGameObjects(GameObject[] gos, GameObject[] deleteGOs, bool disableRendererInSource = true)
	{
		if (deleteGOs != null) foreach (GameObject go in deleteGOs) meshCombiner.objects.Remove(go);
		if (gos == null) return;
		foreach (GameObject go in gos)
		{
			if (go == null || meshCombiner.objects.Contains(go)) continue;
			meshCombiner.objects.Add(go);
			Renderer r = go.GetComponent<Renderer>();
			if (disableRendererInSource && r != null) r.enabled = false;
		}
	}

	// Writes the combined set into the result; the flags pick mesh channels, which are not kept here.
	public void Apply(bool triangles, bool vertices, bool normals, bool tangents, bool uvs, bool colors,
		bool uv1, bool uv2, bool bones, object uv2GenerationMethod)
	{
		if (resultSceneObject == null)
		{
			resultSceneObject = new GameObject("CombinedMesh-" + name);
			meshCombiner.targetRenderer = resultSceneObject.AddComponent<SkinnedMeshRenderer>();
		}
	}

	public void ClearMesh()
	{
		meshCombiner.objects.Clear();
	}

	public void DestroyMesh()
	{
		meshCombiner.objects.Clear();
	}
}
