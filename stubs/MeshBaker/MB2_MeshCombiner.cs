// Stand-in for the Mesh Baker plug-in's MB2_MeshCombiner: the combined objects and result renderer.
using System.Collections.Generic;
using UnityEngine;

public class MB2_MeshCombiner
{
	internal List<GameObject> objects = new List<GameObject>();

	public Renderer targetRenderer;

	public List<GameObject> GetObjectsInCombined()
	{
		return new List<GameObject>(objects);
	}
}
