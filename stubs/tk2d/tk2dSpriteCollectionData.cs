// Stand-in for 2D Toolkit's sprite collection: named sprite definitions, a sprite's id is its index.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
	// Index 0 is a placeholder, because callers read id 0 as "not found".
	public List<tk2dSpriteDefinition> spriteDefinitions = new List<tk2dSpriteDefinition> { new tk2dSpriteDefinition { name = "" } };

	public int GetSpriteIdByName(string iName)
	{
		return System.Math.Max(0, spriteDefinitions.FindIndex(d => d.name == iName));
	}
}
