using UnityEngine;

/// <summary>
/// One part of the boss (a child object tagged "BodyPart"); hits on it reach bossScript.
/// </summary>
public class BodyPart : MonoBehaviour
{
	public BossScript bossScript;
	public BodyPartType bodyPartType;
}
