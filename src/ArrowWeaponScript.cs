using UnityEngine;

/// <summary>
/// An arrow: the rules for sticking into what it hits, which its subclasses apply, and the
/// rotation it had at start, which it takes back once stuck.
/// </summary>
public class ArrowWeaponScript : WeaponScript
{
	public bool willAttachToBoss = true;
	public bool willAttachToWall = true;
	public bool canCollideWall = true;
	public bool destroyColliderAfterStabbed = true;
	public bool destroyAfterExplosion;
	
	protected bool hasAttached;
	protected bool hasStabbedBoss;
	protected Quaternion initialRotation;
	
	protected override void Start()
	{
		base.Start();
		initialRotation = theTransform.rotation;
	}
}
