// Stand-in for 2D Toolkit's sprite base class: a frame of a sprite collection, with color and scale (nothing is drawn).
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData collection;
	public int spriteId { get; set; }
	public Color color { get; set; } = new Color(1, 1, 1, 1);
	public Vector3 scale { get; set; } = new Vector3(1, 1, 1);

	// The host has no art: a sprite without a collection gets an empty one, on an object of its own as
	// the collection asset is, so a prefab's copies share it and it outlives them.
	public tk2dSpriteCollectionData Collection
	{
		get
		{
			if (collection == null)
			{
				GameObject asset = new GameObject("SpriteCollection");
				asset.SetActive(false);
				collection = asset.AddComponent<tk2dSpriteCollectionData>();
			}
			return collection;
		}
	}

	public tk2dSpriteDefinition CurrentSprite
	{
		get { return Collection.spriteDefinitions[spriteId]; }
	}

	public int GetSpriteIdByName(string iName)
	{
		return Collection.GetSpriteIdByName(iName);
	}

	// A name the collection lacks is added to it, as the host has no art to look it up in.
	public bool SetSprite(string iSpriteName)
	{
		int id = GetSpriteIdByName(iSpriteName);
		if (id == 0)
		{
			id = Collection.spriteDefinitions.Count;
			Collection.spriteDefinitions.Add(new tk2dSpriteDefinition { name = iSpriteName });
		}
		spriteId = id;
		return true;
	}

	public void SetSprite(tk2dSpriteCollectionData iCollection, int iSpriteId)
	{
		collection = iCollection;
		spriteId = iSpriteId;
	}

	// Local bounds of a unit quad scaled by the sprite's scale.
	public Bounds GetBounds()
	{
		return new Bounds(Vector3.zero, scale);
	}
}
