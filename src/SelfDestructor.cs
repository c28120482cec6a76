/*
 * Destroys its object lifeSeconds after Start. With shouldShrink, it scales the object down
 * linearly over the last shrinkTime seconds, which is capped at lifeSeconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class SelfDestructor : MonoBehaviour {
	public float lifeSeconds = 1f;
	public float shrinkTime = 0.5f;
	public bool shouldShrink = false;
	private float spawnTime;
	private Vector3 originalScale;

	public virtual void  Start (){
		spawnTime = Time.time;

		originalScale = transform.localScale;

		if (shrinkTime > lifeSeconds) {
			shrinkTime = lifeSeconds;
		}
		
		StartCoroutine(SelfDestruct());
	}
	
	public virtual void  Update (){
		if (shouldShrink) {
			float timeAlive = Time.time - spawnTime;
			float timeUntilShrink = lifeSeconds - shrinkTime;
			if (timeAlive > timeUntilShrink) {
				float timeIntoShrink = timeAlive - timeUntilShrink;
				// For example, life 1, shrink 0.5 and age 0.75 give perc 1 - 0.25/0.5 = 0.5; the
				// 0.01 floor keeps the scale from reaching zero.
				float perc = 1 - (timeIntoShrink/shrinkTime);
				perc = Mathf.Max(0.01f, perc);
				Vector3 shrinkScale = originalScale * perc;
				transform.localScale = shrinkScale;
			}
		}
	}
	
	public virtual IEnumerator SelfDestruct (){
		yield return new WaitForSeconds(lifeSeconds);
		
		Destroy(gameObject);
	}
}
