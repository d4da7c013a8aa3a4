using UnityEngine;

/// <summary>
/// On the main camera: shakeCamera jitters its position for a while, then puts it back.
/// </summary>
public class CameraShakeScript : MonoBehaviour
{
	private float shakeTimeLeft;
	private float shakeAmount;
	private Vector3 restPosition;
	
	public void shakeCamera(float iTime, float iAmount)
	{
		// A shake during a shake keeps the first rest position.
		if (shakeTimeLeft <= 0f)
		{
			restPosition = transform.position;
		}
		shakeTimeLeft = iTime;
		shakeAmount = iAmount;
	}
	
	private void LateUpdate()
	{
		if (shakeTimeLeft <= 0f)
		{
			return;
		}
		shakeTimeLeft -= Time.deltaTime;
		transform.position = restPosition;
		if (shakeTimeLeft > 0f)
		{
			transform.position += new Vector3(Random.Range(-shakeAmount, shakeAmount), Random.Range(-shakeAmount, shakeAmount), 0f);
		}
	}
}
