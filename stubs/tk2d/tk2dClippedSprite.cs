// Stand-in for 2D Toolkit's tk2dClippedSprite (colour only).
public class tk2dClippedSprite : tk2dBaseSprite
{
}
