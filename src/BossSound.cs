/// <summary>
/// Indexes BossScript.bossSounds; PlayAction plays nothing for a value past that array's end.
/// </summary>
public enum BossSound
{
	ShortLaugh1,
	Ah,
	Death,
	Cry,
	Electrified,
	NeedCash,
	Hypnotised,
	Chewing,
	Dance1,
	Dazzled,
	Ouch,
	SandInEyes,
	Puke
}
