/*
 * On spawn, plays its sound and damages every player-team object near the explosion.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class EnemyExplosion : MonoBehaviour
{
	public float explosionRadius = 2;
	public int damage = 1;
	private AudioSource audioSource;

	public virtual void Start()
	{
		this.audioSource = ((AudioSource)(this.GetComponent(typeof(AudioSource))));
		this.audioSource.Play();
		// Gathers all colliders within explosionRadius around the blast centre.
		Collider[] colliders = Physics.OverlapSphere(transform.position, this.explosionRadius);
		foreach (Collider collider in colliders)
		{
			// Damage is applied per collider, so an object with two colliders in range is hit
			// twice.
			PlayerTeamDamageable damageTarget = ((PlayerTeamDamageable)(collider.gameObject.GetComponent(typeof(PlayerTeamDamageable))));
			if (damageTarget)
			{
				damageTarget.PlayerTeamTakeDamage(this.damage);
			}
		}
	}

	public virtual void Update()
	{
	}
}
