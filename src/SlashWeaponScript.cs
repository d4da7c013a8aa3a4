using UnityEngine;

/// <summary>
/// A weapon moved by a held touch: while the touch lasts it is slashing and DoSlash follows the
/// finger; a body part it crosses while slashing is hurt, at most once per explosionCoolDown.
/// </summary>
public class SlashWeaponScript : WeaponScript
{
	public float explosionCoolDown = 0.3f;
	public bool canOnlySlashBoss = true;
	
	protected Vector2 dragOffset;
	protected bool isSlashing;
	protected float explosionCoolDownTimer;
	
	protected override void Update()
	{
		base.Update();
		explosionCoolDownTimer -= Time.deltaTime;
	}
	
	public override void WeaponAction( GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, TouchType iTouchType )
	{
		isSlashing = iTouchType != TouchType.OnEnded;
		if ( isSlashing )
		{
			DoSlash( iTouchedGO, iBeganPos, iEndedPos );
		}
	}
	
	public virtual void DoSlash( GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos )
	{
		Vector3 pos = iEndedPos + (Vector3)dragOffset;
		pos.z = theTransform.position.z;
		theTransform.position = pos;
	}
	
	protected virtual void OnTriggerEnter( Collider iCollider )
	{
		if ( isSlashing && explosionCoolDownTimer <= 0f && iCollider.gameObject.tag == GHConst.TAG_BODY_PART )
		{
			explosionCoolDownTimer = explosionCoolDown;
			SendBossDamage( iCollider );
			DoExplosion( GetExplosionPrefabOnBoss(), explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, iCollider.transform.position );
		}
	}
}
