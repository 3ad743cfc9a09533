/*
 * Fades an animation rig's weight linearly from its current value to a target over the duration,
 * then sets the target exactly so the last frame cannot fall short of it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Animations.Rigging;

public static class RigUtility
{
	public static IEnumerator UpdateHeadRig(Rig head, float weight = 0f, float duration = 1f)
	{
		float timer = 0f;
		float initialWeight = head.weight;
		while (timer < duration)
		{
			timer += Time.deltaTime;
			float newWeight = Mathf.Lerp(initialWeight, weight, timer / duration);
			head.weight = newWeight;
			yield return null;
		}
		head.weight = weight;
	}
}
