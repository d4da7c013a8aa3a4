// Stand-in for 2D Toolkit's sprite component; everything it does lives in tk2dBaseSprite.
public class tk2dSprite : tk2dBaseSprite
{
}
