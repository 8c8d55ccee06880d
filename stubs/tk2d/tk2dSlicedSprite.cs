// Stand-in for 2D Toolkit's tk2dSlicedSprite (colour only).
public class tk2dSlicedSprite : tk2dBaseSprite
{
}
