/*
 * Animates this object's local scale over boudTime: StartBound stops any running pass and starts a
 * coroutine that each frame sets x and y to boundCurve at elapsed/boudTime, then resets scale to
 * one.
 */
using UnityEngine;
using System.Collections;

public class CharacterBoudcontroll : MonoBehaviour {

	[SerializeField]
	private AnimationCurve boundCurve;

	[SerializeField]
	private float boudTime = 0.5f;

	private float countTime;

	private IEnumerator currentRoutine;

	public void StartBound()
	{
		countTime = 0;

		if( currentRoutine != null )
		{
			StopCoroutine(currentRoutine);
			currentRoutine = null;
		}

		currentRoutine = BoundRoutine();
		StartCoroutine(currentRoutine);
	}

	IEnumerator BoundRoutine()
	{
		while( countTime < boudTime)
		{
			countTime += Time.deltaTime;

			// Can exceed 1 on the last frame.
			float keyPos = countTime / boudTime;
			float scale = boundCurve.Evaluate(keyPos);

			Vector3 newScale = new Vector3(scale,scale,1);
			transform.localScale = newScale;
			yield return null;
		}

		transform.localScale = Vector3.one;

		currentRoutine = null;
	}
}
