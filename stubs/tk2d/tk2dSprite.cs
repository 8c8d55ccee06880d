// Stand-in for 2D Toolkit's tk2dSprite (no drawing; keeps name, colour and size).
using UnityEngine;

public class tk2dSprite : tk2dBaseSprite
{
	[SerializeField] Bounds bounds;

	// Local bounds in world units: the region at size.pixelsPerMeter, placed around the anchor.
	public Bounds GetBounds()
	{
		return bounds;
	}

	// A new "Sprite" object showing region of texture, plus the scene object "SpriteCollection"
	// that holds its data, as 2D Toolkit leaves one for each runtime collection.
	public static GameObject CreateFromTexture(Texture2D texture, tk2dSpriteCollectionSize size, Rect region, Vector2 anchor)
	{
		new GameObject("SpriteCollection");
		GameObject go = new GameObject("Sprite");
		tk2dSprite sprite = go.AddComponent<tk2dSprite>();
		Material material = new Material();
		material.mainTexture = texture;
		go.AddComponent<MeshRenderer>().material = material;
		float ppm = size.pixelsPerMeter;
		sprite.spriteName = texture.name;
		sprite.bounds = new Bounds(new Vector3((region.width / 2 - anchor.x) / ppm, (region.height / 2 - anchor.y) / ppm, 0f),
			new Vector3(region.width / ppm, region.height / ppm, 0f));
		return go;
	}
}
