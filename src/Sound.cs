using UnityEngine;

/// <summary>
/// Shared sound clips, assigned by the scene.
/// </summary>
public class Sound
{
	public static AudioClip soundButtonClick;
	public static AudioClip soundImpact16;
}
