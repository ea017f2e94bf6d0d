/*
 * Destroys its game object once it is below y = -20, checking every five seconds from Awake. The
 * first check comes only after the first wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PositionControl : MonoBehaviour
{
	private Transform selfTransform;
	YieldInstruction yi = new WaitForSeconds(5);

	private void Awake()
	{
		selfTransform = transform;
		StartCoroutine(CheckPosition());
	}

	IEnumerator CheckPosition()
	{
		do
		{
			yield return yi;
		}
		while (selfTransform.position.y > -20);

		Destroy(gameObject);
	}
}
