/*
 * Sets up a flying enemy's layered animations. Flight loops on layer 3; the two health poses share
 * layer 2 and hold their last frame. The controller calls TookDamage and PlayAttackAnim.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class FlyingEnemyAnimations : MonoBehaviour
{
	public string flightAnimName;
	public string attackAnimName;
	public string damagedAnimName;
	public string health2AnimName;
	public string health1AnimName;
	public GameObject enemyModel;
	public Transform flightTransform;
	public Transform healthTransform1;
	public Transform healthTransform2;
	private Animation enemyAnim;

	public virtual void Start()
	{
		this.enemyAnim = ((Animation)(this.enemyModel.GetComponent(typeof(Animation))));
		// Mixing transforms restrict each clip to the bones below the given transforms, so flight
		// and health poses can play at once.
		this.enemyAnim[this.flightAnimName].AddMixingTransform(this.flightTransform);
		this.enemyAnim[this.flightAnimName].wrapMode = WrapMode.Loop;
		this.enemyAnim[this.flightAnimName].layer = 3;
		this.enemyAnim[this.health2AnimName].AddMixingTransform(this.healthTransform1);
		this.enemyAnim[this.health2AnimName].AddMixingTransform(this.healthTransform2);
		this.enemyAnim[this.health1AnimName].AddMixingTransform(this.healthTransform1);
		this.enemyAnim[this.health1AnimName].AddMixingTransform(this.healthTransform2);
		this.enemyAnim[this.health2AnimName].layer = 2;
		this.enemyAnim[this.health1AnimName].layer = 2;
		// ClampForever keeps the health pose on its final frame after it finishes.
		this.enemyAnim[this.health2AnimName].wrapMode = WrapMode.ClampForever;
		this.enemyAnim[this.health1AnimName].wrapMode = WrapMode.ClampForever;
		// Both clips can play together because they sit on different layers.
		this.enemyAnim.Play(this.health2AnimName);
		this.enemyAnim.Play(this.flightAnimName);
	}

	public virtual void Update()
	{
	}

	public virtual IEnumerator TookDamage()
	{
		// After the damage crossfade, the pose switches to health1 once 0.3 s have passed.
		this.enemyAnim.CrossFade(this.damagedAnimName, 0.1f);
		yield return new WaitForSeconds(0.3f);
		this.enemyAnim.Play(this.health1AnimName);
	}

	public virtual void PlayAttackAnim()
	{
		this.enemyAnim.CrossFade(this.attackAnimName, 0.1f);
	}
}
