/// <summary>
/// The earth spell is not thrown: its manager calls doPunch, which strikes the boss head through
/// the base damage path, with the boss sound and explosion.
/// </summary>
public class EarthSpellWeaponScript : WeaponScript
{
	public void doPunch()
	{
		BodyPart head = PlayScene.instance.GetBoss().head;
		SendBossDamage( head );
		GHTool.PlaySound( collideBossSounds, head.transform.position );
		DoExplosion( GetExplosionPrefabOnBoss(), explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, head.transform.position );
	}
}
