/// <summary>
/// The kinds of boss part; SeverBossLimb treats Head as the head slot, whatever its part type.
/// </summary>
public enum BodyPartType
{
	Head,
	Face,
	BOSS_BODY,
	LeftHand,
	RightHand,
	LeftFoot,
	RightFoot
}
