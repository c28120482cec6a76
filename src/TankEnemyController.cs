/*
 * A ground enemy that thrown kittens hurt. TakeDamage lowers health and calls Die, which notifies
 * any door and destroys the tank.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class TankEnemyController : MonoBehaviour
{
	public int defaultHealth = 2;
	public GameObject deathEffect;
	private int currentHealth;

	public virtual void Start()
	{
		this.currentHealth = this.defaultHealth;
	}

	public virtual void TakeDamage( int aDamage )
	{
		this.currentHealth -= aDamage;
		if (this.currentHealth <= 0)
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
