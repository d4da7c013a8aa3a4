/*
 * A sleigh that strikes the boss or a wall through trigger entries and destroys itself on its
 * first effective hit. enableWavingSanta swaps the sitting model for the waving one. It then
 * starts two coroutines that start each other, rocking the arm to +wavingAngle and -wavingAngle by
 * turns. A boss hit counts on the first entry. A wall entry only starts a timer, and only wall
 * entries after wallCollisionTimer seconds count. A counted hit picks the matching explosion and
 * sound, spawns the first remain if any, shakes the camera and destroys the weapon.
 */
using UnityEngine;
using System.Collections;

public class SantaSleighWeaponScript : WeaponScript {
	public 	GameObject 	sittingSanta;
	public GameObject	wavingSanta;
	public	GameObject	wavingSantaArm;
	public float 	waveTime = 0.2f;
	public float	wavingAngle = 15f;
	public float	wallCollisionTimer = 0.4f;
	public AudioClip	santaSound;
	
	private		bool	hasHitBoss = false;
	private		bool	hasHitWall = false;
	private 	bool	collideOnWall = false;
	private		bool	timerStarted = false;
	
	
	public virtual void enableWavingSanta() {
		if(santaSound != null){
			GHTool.PlaySound(santaSound, this.gameObject.transform.position);
		}
		if (sittingSanta != null && wavingSanta != null) {
			sittingSanta.SetActive(false);
			wavingSanta.SetActive(true);
			// WaveRight and WaveLeft each start the other, so the arm keeps waving for as long as
			// the object exists.
			StartCoroutine("WaveRight", waveTime); // Waiting flipped because of invert of image of santa by WeaponManager
		}
	}
	
	private IEnumerator WaveRight(float sleep) {
		if (wavingSantaArm != null)
		{
			// Each swing waits first. With waveTime 0.2, the arm turns to +15 over 0.2 seconds,
			// then about 0.2 seconds later turns toward -15.
			yield return new WaitForSeconds (sleep);
			
			Vector3 wavingSantaArmAngle = new Vector3(0, 0, wavingAngle);
			Quaternion LocRot = Quaternion.identity;
			LocRot.eulerAngles = wavingSantaArmAngle;
			GHTool.RotateTo(wavingSantaArm, LocRot.eulerAngles, waveTime);
			StartCoroutine("WaveLeft", waveTime);
		}
	}
			
	private IEnumerator WaveLeft(float sleep) {
		if (wavingSantaArm != null)
		{
			yield return new WaitForSeconds (sleep);
			
			Vector3 wavingSantaArmAngle = new Vector3(0, 0, -wavingAngle);
			Quaternion LocRot = Quaternion.identity;
			LocRot.eulerAngles = wavingSantaArmAngle;
			GHTool.RotateTo(wavingSantaArm, LocRot.eulerAngles, waveTime);
			StartCoroutine("WaveRight", waveTime);
		}
	}
		
    public void OnTriggerEnter( Collider iCollider )
    {	
        GameObject explosionPS = null;
		bool collideOccurred = false;
		// hasHitBoss limits this to one boss hit.
		if ( iCollider.gameObject.tag == GHConst.TAG_BODY_PART && !hasHitBoss )
		{
			explosionPS = GetExplosionPrefabOnBoss();
			GHTool.PlaySound(collideBossSounds, this.gameObject.transform.position);
			SendBossDamage(iCollider);
			collideOccurred = true;
			hasHitBoss = true;
		}
        else if ( iCollider.gameObject.tag == GHConst.TAG_WALL && !hasHitWall )
        { 
			// With wallCollisionTimer 0.4, a wall entry at t=0 is ignored and only starts the
			// timer. A new entry at t≥0.4 explodes, because trigger enter fires only on fresh
			// entries.
			if(!collideOnWall && !timerStarted) {
				timerStarted = true;
				StartCoroutine(StartWallCollideTimer());
            }
			if(collideOnWall) {
				explosionPS = GetExplosionPrefabOnWall();
				GHTool.PlaySound(collideWallSounds, this.gameObject.transform.position);
				collideOccurred = true;
				hasHitWall = true;
			}
        }
		
		if ( collideOccurred )
		{
			DoExplosion(explosionPS, explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, this.gameObject.transform.position);
			if ( remainPrefabs.Length > 0 ) 
			{
				// Remains are placed at the struck collider's position, not at the sleigh's.
				CreateRemains(iCollider.gameObject, iCollider.transform.position, remainPrefabs[0]);
			}
            PlayScene.instance.mainCameraScript.shakeCamera(0.115f,0.015f);
            DestroyWeapon();
		}
    }
	
	protected IEnumerator StartWallCollideTimer() {
		yield return new WaitForSeconds(wallCollisionTimer);
		collideOnWall = true;
	}
	
}
