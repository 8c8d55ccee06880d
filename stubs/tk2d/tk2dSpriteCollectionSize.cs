// Stand-in for 2D Toolkit's tk2dSpriteCollectionSize (how pixels map to world units).
public class tk2dSpriteCollectionSize
{
	public float orthoSize, pixelsPerMeter;

	// A collection for a width x height screen: half the height as ortho size, one pixel a unit.
	public static tk2dSpriteCollectionSize Explicit(float width, float height)
	{
		tk2dSpriteCollectionSize size = new tk2dSpriteCollectionSize();
		size.orthoSize = height / 2;
		size.pixelsPerMeter = 1;
		return size;
	}
}
