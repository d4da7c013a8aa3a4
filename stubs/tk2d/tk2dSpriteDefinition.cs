// Stand-in for 2D Toolkit's sprite definition: one named frame of a sprite collection.
public class tk2dSpriteDefinition
{
	public string name;
}
