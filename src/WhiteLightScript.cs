/*
 * Fades a tinted overlay, parented to the main camera, to a target alpha either at once or as a
 * linear animation that can start after a delay. The SetAlpha overloads record the start value,
 * target, colour and timing; Update then interpolates alpha each frame and writes it to the
 * material through doAlpha. While alpha is above zero the overlay sits at startZ and the FPS
 * camera is switched on; at zero it is moved to z 100. On the Spaceship stage every SetAlpha call
 * returns without changing anything.
 */
using UnityEngine;

public class WhiteLightScript : MonoBehaviour {

	private Camera fpsCamera;
	/// <summary>
	/// A negative value means no fade is pending; Update only animates while this is 0 or more.
	/// </summary>
	float startAnimTime = -1;
	
	private Color TimesColor = Color.white;
	protected Material mat;
	protected Color color;
	protected float alpha;
	private float desiredAlpha;
	private float startingAlpha;
	private float animTime;
	protected Transform theTransform;
	/// <summary>
	/// Z used while the overlay is visible: -2 from SetPositionFront, -0.475 from SetPositionBack.
	/// </summary>
	private float startZ = -2;
	
	// Use this for initialization
	void Start () {
		
		theTransform = transform;
		fpsCamera = PlayScene.instance.FPSCamera;
		transform.parent = PlayScene.instance.mainCamera.transform;

		mat = renderer.material;
		
		color = mat.color;
		doAlpha(alpha);
	}
	
	private float clampAlpha(float ialpha){
		if (ialpha < 0){
			return 0;
		}
		else if (ialpha > 1){
			return 1;
		}
		else{
			return ialpha;
		}
	}
	
	public void SetPositionFront(){
		startZ = -2;
	}
	
	public void SetPositionBack(){
		startZ = -0.475f;
	}
	
	public void SetAlpha(float ialpha){
		SetAlpha(ialpha, Color.white);
	}
	
	public void SetAlpha(float ialpha, float ianimTime){
		SetAlpha(ialpha, ianimTime, Color.white);
	}
	
	public void SetAlpha(float ialpha, float ianimTime, float idelay){
		SetAlpha(ialpha, ianimTime, idelay, Color.white);
	}
	
	
	public void SetAlpha(float ialpha, Color iColor){
		if(PlayScene.instance.GetCurrentStageID() == StageID.Spaceship)
			return;
		TimesColor = iColor;
		ialpha = clampAlpha(ialpha);
		startingAlpha = alpha;
		alpha = ialpha;
		doAlpha(alpha);
		if (alpha > 0 && fpsCamera.enabled == false){
			fpsCamera.enabled = true;
		}
	}
	
	public void SetAlpha(float ialpha, float ianimTime, Color iColor){
		if(PlayScene.instance.GetCurrentStageID() == StageID.Spaceship)
			return;
		TimesColor = iColor;
		ialpha = clampAlpha(ialpha);
		startingAlpha = alpha;
		// Timed overloads only store the target here; alpha itself changes later in Update.
		desiredAlpha = ialpha;
		startAnimTime = Time.time;
		animTime = ianimTime;
	}
	
	public void SetAlpha(float ialpha, float ianimTime, float idelay, Color iColor){
		if(PlayScene.instance.GetCurrentStageID() == StageID.Spaceship)
			return;
		TimesColor = iColor;
		ialpha = clampAlpha(ialpha);
		startingAlpha = alpha;
		desiredAlpha = ialpha;
		// The delay pushes the start time forward, so Update waits until Time.time reaches it.
		startAnimTime = Time.time +idelay;
		animTime = ianimTime;
	}
	
	
	
	// Update is called once per frame
	void Update () {
		
		if (alpha > 0){
			theTransform.position =  new Vector3(theTransform.position.x, theTransform.position.y, startZ);
		}else{
			// A fully transparent overlay is moved away to z 100.
			theTransform.position =  new Vector3(theTransform.position.x, theTransform.position.y, 100);
		}
		
		if (alpha > 0 && fpsCamera.enabled == false){
			fpsCamera.enabled = true;
		}	
		
		if (startAnimTime >= 0 && Time.time >= startAnimTime){
			
			if (Time.time < (startAnimTime + animTime)){
				// Linear blend, e.g. from 0 to 1 over 2 seconds: 0.5 seconds in gives 0 + 1 × 0.5
				// / 2 = 0.25.
				alpha = startingAlpha + ((desiredAlpha - startingAlpha) * ((Time.time - startAnimTime) / animTime));
				doAlpha(alpha);
			}else{
				alpha = desiredAlpha;
				doAlpha(alpha);
				startAnimTime = -1;
			}
		}
		
	}

	private void doAlpha(float ialpha){
		// The alpha is set explicitly and only the RGB comes from the tint colour.
		renderer.material.color = new Color(1f * TimesColor.r, 1f * TimesColor.g, 1f * TimesColor.b, ialpha);
	}

}
