// Stand-in for the tk2dRadialSprite add-on (colour only).
public class tk2dRadialSprite : tk2dBaseSprite
{
}
