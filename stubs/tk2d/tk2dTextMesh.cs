// Stand-in for 2D Toolkit's text mesh: Commit makes the set text the shown one (nothing is drawn).
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	public string text { get; set; }
	public bool kerning { get; set; }
	public string committedText;

	public void Commit()
	{
		committedText = text;
	}
}
