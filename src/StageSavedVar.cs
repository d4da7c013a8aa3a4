/// <summary>
/// Keys of per-stage saved values; a collected weapon part stores 1.
/// </summary>
public enum StageSavedVar
{
	PlaygroundSeasawPartCollect,
	PlaygroundTestPylonFlicked,
	HallwayWeaponPart,
	HallwayLastGoodBundleVersion,
	ArcadePinBallMech
}
