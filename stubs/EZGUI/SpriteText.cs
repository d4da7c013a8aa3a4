// Stand-in for EZ GUI's text label: text, character size and font (nothing is drawn).
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	public string text;
	public float characterSize = 1;
	public TextAsset font;

	public string Text
	{
		get { return text; }
		set { text = value; }
	}

	// Width of the text laid out at one character size per character.
	public float TotalWidth
	{
		get { return text.Length * characterSize; }
	}

	public void SetCharacterSize(float iSize)
	{
		characterSize = iSize;
	}

	public void SetFont(TextAsset iFontDef, Material iFontMaterial)
	{
		font = iFontDef;
	}
}
