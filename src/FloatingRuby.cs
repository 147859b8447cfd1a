/*
 * Keeps an effect object alive for duration seconds, 3 by default, and then destroys it, with the
 * timer started in Start.
 */
using UnityEngine;
using System.Collections;
using Core;
using Talkative;
using LitJson;
using System.Collections.Generic;
using QuavaRix;
using QuavaRix.Blueprint;

public class FloatingRuby : MonoBehaviour
{
	public float duration = 3f;
	// Use this for initialization
	void Start ()
	{
		StartCoroutine("PlayFX");
	}

	void OnDestroy()
	{

	}

	IEnumerator PlayFX()
	{
		yield return new WaitForSeconds (duration);

		Destroy(this.gameObject);
	}
}
