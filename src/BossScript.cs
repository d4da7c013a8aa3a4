using System.Collections;
using UnityEngine;

/// <summary>
/// The boss: six BodyPart children (head, body, leftHand, rightHand, leftFoot, rightFoot), its HP,
/// wounds, expressions (sprite "Expression_<BossExpression>_0" on the head) and actions. At 0 HP it
/// dies once, then comes back with full HP after reviveTime.
/// </summary>
public class BossScript : MonoBehaviour
{
	private const int MAX_FAT_LEVEL = 5;
	
	public static BossDeathDelegate bossDeathDelegate;
	
	public BossID bossID;
	public BodyPart head;
	public BodyPart body;
	public BodyPart leftHand;
	public BodyPart rightHand;
	public BodyPart leftFoot;
	public BodyPart rightFoot;
	public Transform headTransform;
	public Transform bodyTransform;
	public float maxHP = 100f;
	public float currentHP;
	public GameObject woundPrefab;
	// Indexed by BossSound.
	public AudioClip[] bossSounds;
	public float expressionTime = 1.5f;
	public float reviveTime = 3f;
	public BossExpression currentExpression;
	
	private bool isDead;
	private BodyPart[] parts;
	private tk2dSprite headSprite;
	private Vector3 normalScale;
	private Vector3 bodyScale;
	private int fatLevel;
	
	private void Awake()
	{
		head = FindBodyPart(head, "head");
		body = FindBodyPart(body, "body");
		leftHand = FindBodyPart(leftHand, "leftHand");
		rightHand = FindBodyPart(rightHand, "rightHand");
		leftFoot = FindBodyPart(leftFoot, "leftFoot");
		rightFoot = FindBodyPart(rightFoot, "rightFoot");
		parts = new BodyPart[] { head, body, leftHand, rightHand, leftFoot, rightFoot };
		foreach (BodyPart part in parts)
		{
			part.bossScript = this;
		}
		headTransform = head.transform;
		bodyTransform = body.transform;
		headSprite = head.GetComponent<tk2dSprite>();
		normalScale = transform.localScale;
		bodyScale = body.transform.localScale;
	}
	
	private void Start()
	{
		currentHP = maxHP;
	}
	
	private BodyPart FindBodyPart(BodyPart iPart, string iName)
	{
		return iPart != null ? iPart : transform.Find(iName).GetComponent<BodyPart>();
	}
	
	public bool IsBossDead()
	{
		return isDead;
	}
	
	/// <summary>
	/// Lowers HP, pays the coins, wounds the part hit, knocks it off with iKnockoffVelocity and
	/// shows the hurt face; the hit that takes HP to 0 kills the boss.
	/// </summary>
	public void AttackBoss(float iDamage, float iCoins, WoundID iWoundID, WeaponID iWeaponID, BodyPart iBodyPart, float iKnockoffVelocity = 0f, bool iCanSetExpression = true)
	{
		if (isDead)
		{
			return;
		}
		currentHP = Mathf.Max(currentHP - iDamage, 0f);
		GameModel.instance.AddCoins(iCoins, IncomeType.None);
		if (iBodyPart != null && iWoundID != WoundID.None && woundPrefab != null)
		{
			AddWound(iBodyPart, iWoundID);
		}
		if (iBodyPart != null && iKnockoffVelocity > 0f)
		{
			iBodyPart.rigidbody.velocity += Vector3.up * iKnockoffVelocity;
		}
		if (currentHP <= 0f)
		{
			KillBoss(iKnockoffVelocity > 0f, iWeaponID, iBodyPart);
		}
		else if (iCanSetExpression)
		{
			SetBossExpression(BossExpression.Hurt);
		}
	}
	
	/// <summary>
	/// One wound a part: a new kind starts at level 0, the same kind rises a level while a sprite
	/// for it exists; either way its fade timer starts again.
	/// </summary>
	private void AddWound(BodyPart iBodyPart, WoundID iWoundID)
	{
		WoundScript wound = iBodyPart.GetComponentInChildren<WoundScript>();
		int level = 0;
		if (wound == null)
		{
			wound = (Instantiate(woundPrefab, iBodyPart.transform.position + Vector3.back * 0.01f, Quaternion.identity) as GameObject).GetComponent<WoundScript>();
			wound.transform.parent = iBodyPart.transform;
			wound.bodyPart = iBodyPart.bodyPartType;
		}
		else if (wound.woundID == iWoundID)
		{
			level = wound.CheckIfWoundHasMoreLevel() ? wound.woundLevel + 1 : wound.woundLevel;
		}
		wound.SetWoundImage(iWoundID, level);
	}
	
	private void KillBoss(bool iIsDramaticKill, WeaponID iWeaponID, BodyPart iBodyPart)
	{
		isDead = true;
		PlayAction(BossExpression.Dead, BossSound.Death, 0f);
		GameModel.instance.sessionKillCount++;
		AdsHandler adsHandler = GameModel.instance.adsHandler;
		adsHandler.StartCoroutine(adsHandler.ShowBossDeathAdsEnum());
		if (bossDeathDelegate != null)
		{
			bossDeathDelegate(iIsDramaticKill, bossID, iWeaponID, iBodyPart);
		}
		Invoke("ReviveBoss", reviveTime);
	}
	
	private void ReviveBoss()
	{
		isDead = false;
		currentHP = maxHP;
		ResetExpression();
	}
	
	public void SetBossExpression(BossExpression iExpression)
	{
		ShowExpression(iExpression, expressionTime);
	}
	
	public void SetBossExpressionWithSound(BossExpression iExpression, BossSound iSound)
	{
		PlayAction(iExpression, iSound, expressionTime);
	}
	
	/// <summary>
	/// Shows the expression for iTime seconds (0: until the next one) and plays the sound.
	/// </summary>
	private void PlayAction(BossExpression iExpression, BossSound iSound, float iTime)
	{
		if ((int)iSound < bossSounds.Length)
		{
			GHTool.PlaySound(bossSounds[(int)iSound]);
		}
		ShowExpression(iExpression, iTime);
	}
	
	private void ShowExpression(BossExpression iExpression, float iTime)
	{
		currentExpression = iExpression;
		headSprite.SetSprite("Expression_" + iExpression + "_0");
		CancelInvoke("ResetExpression");
		if (iTime > 0f)
		{
			Invoke("ResetExpression", iTime);
		}
	}
	
	private void ResetExpression()
	{
		ShowExpression(isDead ? BossExpression.Dead : BossExpression.Normal, 0f);
	}
	
	public void PlayBossCryAction()
	{
		PlayAction(BossExpression.Cry, BossSound.Cry, expressionTime);
	}
	
	/// <summary>
	/// iUntilStopped keeps the shock on until StopElectrifiedAction (the bolt held on the boss);
	/// otherwise it is a single jolt.
	/// </summary>
	public void PlayElectrifiedAction(bool iUntilStopped)
	{
		PlayAction(BossExpression.Electrified, BossSound.Electrified, iUntilStopped ? 0f : expressionTime);
	}
	
	public void StopElectrifiedAction()
	{
		if (currentExpression == BossExpression.Electrified)
		{
			ResetExpression();
		}
	}
	
	/// <summary>
	/// Called when the player cannot pay a coin slot: the boss asks for cash and the funding panel
	/// opens.
	/// </summary>
	public void PlayNeedCashAction()
	{
		PlayAction(BossExpression.NeedCash, BossSound.NeedCash, expressionTime);
		GHTool.CreateFundingPanel();
	}
	
	public void PlayHypnotisedAction(float iTime)
	{
		PlayAction(BossExpression.Hypnotised, BossSound.Hypnotised, iTime);
	}
	
	public void PlayChewingAction(int iTimes)
	{
		// Half a second a chew.
		PlayAction(BossExpression.Chewing, BossSound.Chewing, iTimes * 0.5f);
	}
	
	public void PlayDance1Action()
	{
		PlayAction(BossExpression.Dance1, BossSound.Dance1, expressionTime);
	}
	
	public void PlayDazzledAction()
	{
		PlayAction(BossExpression.Dazzled, BossSound.Dazzled, expressionTime);
	}
	
	public void PlayOuchAction()
	{
		PlayAction(BossExpression.Ouch, BossSound.Ouch, expressionTime);
	}
	
	public void PlaySandInEyesAction()
	{
		PlayAction(BossExpression.SandInEyes, BossSound.SandInEyes, expressionTime);
	}
	
	public void LockBoss(bool iLock)
	{
		foreach (BodyPart part in parts)
		{
			part.rigidbody.isKinematic = iLock;
		}
	}
	
	public void UnlockBoss()
	{
		LockBoss(false);
	}
	
	public void changeBossColour(Color iColor, float iTime)
	{
		StartCoroutine(ChangeBossColourEnum(iColor, iTime));
	}
	
	private IEnumerator ChangeBossColourEnum(Color iColor, float iTime)
	{
		// Each step covers its share of what is left, so the tint is linear and ends on iColor.
		for (float timeLeft = iTime; timeLeft > 0f; timeLeft -= Time.deltaTime)
		{
			changeBossColourTowards(iColor, Time.deltaTime / timeLeft);
			yield return null;
		}
		changeBossColourTowards(iColor, 1f);
	}
	
	public void changeBossColourTowards(Color iColor, float iAmount)
	{
		foreach (BodyPart part in parts)
		{
			tk2dSprite sprite = part.GetComponent<tk2dSprite>();
			sprite.color = Color.Lerp(sprite.color, iColor, iAmount);
		}
	}
	
	/// <summary>
	/// Squashes the boss to 30% of its height for iTime seconds.
	/// </summary>
	public void FlattenBoss(float iTime)
	{
		CancelInvoke("UnflattenBoss");
		transform.localScale = new Vector3(normalScale.x, normalScale.y * 0.3f, normalScale.z);
		Invoke("UnflattenBoss", iTime);
	}
	
	private void UnflattenBoss()
	{
		transform.localScale = normalScale;
	}
	
	/// <summary>
	/// Each bite swells the body by a tenth; with iChance percent the boss pukes, and a boss that
	/// is fat MAX_FAT_LEVEL times over bursts back to size, blowing its parts apart.
	/// </summary>
	public void MakeBossFatWithChanceToPukeAndExplode(int iChance)
	{
		fatLevel++;
		body.transform.localScale = bodyScale * (1f + 0.1f * fatLevel);
		if (Random.Range(0, 100) >= iChance)
		{
			return;
		}
		PlayAction(BossExpression.Puke, BossSound.Puke, expressionTime);
		if (fatLevel >= MAX_FAT_LEVEL)
		{
			fatLevel = 0;
			body.transform.localScale = bodyScale;
			foreach (BodyPart part in parts)
			{
				part.rigidbody.AddExplosionForce(500f, body.transform.position, 3f);
			}
		}
	}
	
	/// <summary>
	/// Severs the part of that type with iVelocity; Head names the head slot, whose part type may
	/// be Face.
	/// </summary>
	public void SeverBossLimb(BodyPartType iType, Vector3 iVelocity, bool iFlag)
	{
		BodyPart part = iType == BodyPartType.Head ? head : System.Array.Find(parts, bodyPart => bodyPart.bodyPartType == iType);
		SeverBossLimb(part.gameObject);
		part.rigidbody.velocity = iVelocity;
	}
	
	/// <summary>
	/// The limb leaves the boss: unparented, its joint removed, and no longer hurting the boss.
	/// </summary>
	public void SeverBossLimb(GameObject iLimb)
	{
		iLimb.GetComponent<BodyPart>().bossScript = null;
		iLimb.transform.parent = null;
		Joint joint = iLimb.GetComponent<Joint>();
		if (joint != null)
		{
			Destroy(joint);
		}
	}
	
	public delegate void BossDeathDelegate(bool iIsDramaticKill, BossID iBossID, WeaponID iWeaponID, BodyPart iBodyPart);
}
