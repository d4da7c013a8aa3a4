using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Runs GHTool's tweens on its GameObject, one coroutine each, every one ending exactly on its
/// target.
/// </summary>
public class GHTween : MonoBehaviour
{
	public void Play(Func<Vector3> iGet, Action<Vector3> iSet, Func<Vector3, Vector3> iTarget, float iTime, float iDelay, bool iSpring)
	{
		StartCoroutine(Run(iGet, iSet, iTarget, iTime, iDelay, iSpring));
	}

	IEnumerator Run(Func<Vector3> iGet, Action<Vector3> iSet, Func<Vector3, Vector3> iTarget, float iTime, float iDelay, bool iSpring)
	{
		if (iDelay > 0)
			yield return new WaitForSeconds(iDelay);
		Vector3 from = iGet();
		Vector3 to = iTarget(from);
		for (float time = 0; time < iTime; time += Time.deltaTime)
		{
			float k = time / iTime;
			// The spring easing overshoots the target and settles on it.
			if (iSpring)
				k = (float)((Math.Sin(k * Math.PI * (0.2f + 2.5f * k * k * k)) * Math.Pow(1f - k, 2.2f) + k) * (1f + 1.2f * (1f - k)));
			iSet(from + (to - from) * k);
			yield return null;
		}
		iSet(to);
	}
}
