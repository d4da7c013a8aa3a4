/*
 * Counts hard hits by a guitar on boss body parts and swaps its sprite through stages 1 to 3. A
 * hit that reaches hitsToDamageGuitar at stage 3 sends extra damage and shatters the guitar. With
 * hitsToDamageGuitar 2, hits two and four advance the stage and hit six breaks it.
 */
using UnityEngine;

public class AcousticGuitarWeaponScript : SwordActionMeleeWeaponScript {
	public tk2dSprite guitarImage;
	public int hitsToDamageGuitar;
	public AudioClip breakSound;
	public GameObject[] guitarPiecePrefabs;
	public float minBreakoffSpeed;
	public float maxBreakoffSpeed;
	public float minSpin;
	public float maxSpin;
	int hitCount;
	int guitarState = 1;
	
	protected override void OnCollisionEnter( Collision iCollision )
	{
		float sqrSpeed = rigidbody.velocity.sqrMagnitude;
		
		if ( !hasCollidedBoss && iCollision.gameObject.tag == GHConst.TAG_BODY_PART && sqrSpeed >= hitBossVelocitySquare ) {
			hitCount++;
			if (hitCount >= hitsToDamageGuitar) {
				if (guitarState == 3) {
					// Uses a coin multiplier of 2 and a damage multiplier of 4; the base handler
					// below still runs on this breaking hit.
					SendBossDamage(iCollision, 2f, 4f);
					BreakGuitar();
				} else {
					guitarState++;
					hitCount = 0;
					if (guitarImage != null) {
						guitarImage.SetSprite("AcousticGuitar" + guitarState);
					}
				}
			}
		}
		
		base.OnCollisionEnter(iCollision);
	}
	
	void BreakGuitar() {
		GHTool.PlaySound(breakSound);
		
		if (guitarPiecePrefabs.Length > 0) {
			foreach (GameObject prefab in guitarPiecePrefabs) {
				GameObject newGO = Instantiate(prefab, transform.position, Quaternion.Euler(0, 0, Random.Range(0f, 360f))) as GameObject;
				if (newGO.rigidbody != null) {
					// Pieces fly in a random direction within the XY plane.
					newGO.rigidbody.velocity = Quaternion.Euler(0, 0, Random.Range(0f, 360f)) * Vector3.right * Random.Range(minBreakoffSpeed, maxBreakoffSpeed);
					// Spin magnitude is drawn from minSpin..maxSpin, and its sign flips at random.
					newGO.rigidbody.angularVelocity = new Vector3(0, 0, Random.Range(minSpin, maxSpin)) * (Random.value > .5f ? 1 : -1);
				}
			}
		}
		DestroyWeapon();
	}
}
