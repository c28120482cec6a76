/*
 * Drives a flying bomber once Spawn activates it. Update pins z to 0, refreshes the last known
 * target position at think intervals, plays the attack animation, drops bombs on a timer and turns
 * the model toward the target. Update also sets shouldMoveTowardTarget, which FixedUpdate reads to
 * set the rigidbody velocity. TakeDamage lowers health and calls Die, which notifies any door and
 * destroys the enemy.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang;

[Serializable]
[RequireComponent(typeof(FlyingEnemyAnimations))]
[RequireComponent(typeof(EnemyTargeting))]
public class FlyingEnemyController : MonoBehaviour
{
	public float speed = 10;
	public float timeBetweenThinks = 0.5f;
	public float timeBetweenBombs = 3f;
	public float desiredHeightAboveTarget = 20f;
	public float maxXDistFromTarget = 10f;
	public GameObject enemyModel;
	public int defaultHealth = 2;
	public float delayUntilActive = 0.5f;
	public bool canMove = true;
	public AudioClip bombingSound;
	public AudioClip damagedSound;
	public Transform bombingTransform;
	public GameObject bombSpawnEffect;
	public GameObject bombObject;
	public GameObject deathEffect;
	/// <summary>
	/// Stays false until Spawn's delay ends; while false, Update and TakeDamage do nothing.
	/// </summary>
	public bool isActive = false;
	private AudioSource audioSrc;
	private EnemyTargeting targeting;
	private FlyingEnemyAnimations enemyAnims;
	private int currentHealth;
	private Vector3 lastKnownTargetPosition;
	/// <summary>
	/// Timers start far in the past, so the first think and bomb can happen at once.
	/// </summary>
	private float lastThinkTime = -1000;
	private float lastBombTime = -1000;
	private bool didPlayAttackAnim = false;
	private float currentXMoveDir = 1f;
	private bool shouldMoveTowardTarget;

	public virtual void Start()
	{
		this.currentHealth = this.defaultHealth;
		this.targeting = ((EnemyTargeting)(this.GetComponent(typeof(EnemyTargeting))));
		this.enemyAnims = ((FlyingEnemyAnimations)(this.GetComponent(typeof(FlyingEnemyAnimations))));
		this.audioSrc = ((AudioSource)(this.GetComponent(typeof(AudioSource))));
	}

	public virtual IEnumerator Spawn()
	{
		yield return new WaitForSeconds(this.delayUntilActive);
		this.isActive = true;
	}

	public virtual void Update()
	{
		// Reset every frame, so FixedUpdate moves the enemy only after a frame that set it. On
		// other steps the velocity is left as it was.
		this.shouldMoveTowardTarget = false;
		if (!this.isActive)
		{
			return;
		}
		Vector3 tempPos = transform.position;
		tempPos.z = 0;
		transform.position = tempPos;
		// The move goal is refreshed only every timeBetweenThinks seconds, so movement lags the
		// target.
		if ((Time.time - this.lastThinkTime) > this.timeBetweenThinks)
		{
			this.lastThinkTime = Time.time;
			if (this.targeting.targetObject)
			{
				this.lastKnownTargetPosition = this.targeting.targetObject.transform.position;
			}
		}
		if (this.targeting.targetObject)
		{
			// The attack animation leads the bomb by one second: with timeBetweenBombs 3, it
			// starts 2 s after the last bomb.
			if (!this.didPlayAttackAnim && (Time.time - this.lastBombTime) > (this.timeBetweenBombs - 1))
			{
				this.enemyAnims.PlayAttackAnim();
				this.didPlayAttackAnim = true;
			}
			if ((Time.time - this.lastBombTime) > this.timeBetweenBombs)
			{
				this.lastBombTime = Time.time;
				this.didPlayAttackAnim = false;
				this.audioSrc.clip = this.bombingSound;
				this.audioSrc.Play();
				GameObject.Instantiate(this.bombSpawnEffect, this.bombingTransform.position, this.bombingTransform.rotation);
				GameObject.Instantiate(this.bombObject, this.bombingTransform.position, this.bombingTransform.rotation);
			}
			// After each bomb, the enemy holds off moving for timeBetweenThinks seconds.
			if ((Time.time - this.lastBombTime) > this.timeBetweenThinks)
			{
				this.shouldMoveTowardTarget = true;
			}
			Vector3 dirToTarget = (this.targeting.targetObject.transform.position - this.transform.position);
			// The aim's vertical part is clamped to -5 before normalising, which limits how far
			// down the model tilts.
			if (dirToTarget.y < -5)
			{
				dirToTarget.y = -5;
			}
			dirToTarget = dirToTarget.normalized;
			// z is set after normalising, so the look direction always has a -1 depth part.
			dirToTarget.z = -1;
			this.enemyModel.transform.rotation = Quaternion.Slerp(this.enemyModel.transform.rotation, Quaternion.LookRotation(dirToTarget, Vector3.up), (Time.deltaTime * 10f));
		}
	}

	public virtual void FixedUpdate()
	{
		if (this.shouldMoveTowardTarget)
		{
			this.MoveTowardLastKnownTargetPosition();
		}
	}

	/// <summary>
	/// Sets velocity only: a fixed horizontal speed plus a vertical correction toward
	/// desiredHeightAboveTarget above the last known target position.
	/// </summary>
	private void MoveTowardLastKnownTargetPosition()
	{
		if (!this.canMove)
		{
			this.rigidbody.velocity = Vector3.zero;
		}
		else
		{
			Vector3 targetOffset = (this.lastKnownTargetPosition - this.transform.position);
			// The horizontal direction flips only once the target is more than maxXDistFromTarget
			// away on the other side. With a limit of 10, an offset of 12 while moving left turns
			// the enemy right; an offset of 5 keeps its course.
			if (Mathf.Abs(targetOffset.x) > this.maxXDistFromTarget)
			{
				if (targetOffset.x > 0 && this.currentXMoveDir < 0)
				{
					this.currentXMoveDir = 1;
				}
				else
				{
					if (targetOffset.x < 0 && this.currentXMoveDir > 0)
					{
						this.currentXMoveDir = -1;
					}
				}
			}
			Vector3 moveDir = new Vector3((this.currentXMoveDir * this.speed), 0, 0);
				if ((targetOffset.y != -(this.desiredHeightAboveTarget)))
				{
				bool isNearDesiredHeight = false;
				// The flag is set when the enemy is above the target and within 1 unit of the
				// desired height; vertical movement is then skipped.
				if (targetOffset.y < 0)
				{
					if (Mathf.Abs((Mathf.Abs(targetOffset.y) - Mathf.Abs(this.desiredHeightAboveTarget))) < 1)
					{
						isNearDesiredHeight = true;
					}
				}
				if (!isNearDesiredHeight)
					{
						float yMoveDir = 0;
						// Climbs when less than the desired height above the target and descends
						// otherwise. Example: desired 20, offset -15 gives a climb at full speed.
						if (targetOffset.y > -(this.desiredHeightAboveTarget))
						{
							yMoveDir = 1;
						}
						else
						{
							yMoveDir = -1;
						}
						float yMove = (yMoveDir * this.speed);
						// If speed exceeds the remaining gap to the desired height, the move uses the
						// gap itself.
						if (Mathf.Abs(yMove) > Mathf.Abs(targetOffset.y + this.desiredHeightAboveTarget))
						{
							yMove = targetOffset.y + this.desiredHeightAboveTarget;
						}
						moveDir.y = yMove;
					}
				}
			this.rigidbody.velocity = moveDir;
		}
	}

	public virtual void TakeDamage( int aDamage )
	{
		// Hits before activation are ignored.
		if (!this.isActive)
		{
			return;
		}
		this.audioSrc.clip = this.damagedSound;
		this.audioSrc.Play();
		// With the default health of 2 and damage 1, the first hit plays the damage animation and
		// the second calls Die.
		this.currentHealth -= aDamage;
		if ((this.currentHealth > 0))
		{
			this.enemyAnims.StartCoroutine(this.enemyAnims.TookDamage());
		}
		else
		{
			this.Die();
		}
	}

	public virtual void Die()
	{
		GameObject.Instantiate(this.deathEffect, this.transform.position, this.transform.rotation);
		// Only enemies carrying an EnemyDeathNotifier count toward a door.
		EnemyDeathNotifier deathNote = ((EnemyDeathNotifier)(this.GetComponent(typeof(EnemyDeathNotifier))));
		if (deathNote)
		{
			deathNote.SendDeathNote();
		}
		Destroy(this.gameObject);
	}
}
