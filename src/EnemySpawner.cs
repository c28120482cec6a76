/*
 * Hides a group of enemies high above their places until the player enters this trigger.
 * SpawnEnemies drops them back, calls their Spawn methods and plays spawn effects, then the
 * spawner removes itself.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class EnemySpawner : MonoBehaviour
{
	public GameObject enemySpawnEffect;
	public GameObject[] enemiesToSpawn;
	public Vector3 spawnOffset = new Vector3(0, 500, 0);
	private AudioSource audioSource;
	private bool didSpawn = false;

	public virtual void Start()
	{
		this.audioSource = ((AudioSource)(this.GetComponent(typeof(AudioSource))));
		foreach (GameObject enemy in this.enemiesToSpawn)
		{
			// Each enemy is lifted by spawnOffset (500 units up by default) so it stays out of
			// play until spawned.
			enemy.transform.position = (enemy.transform.position + this.spawnOffset);
		}
	}

	public virtual void Update()
	{
	}

	/// <summary>
	/// Written as a coroutine so it can wait before destroying the spawner.
	/// </summary>
	public virtual IEnumerator OnTriggerEnter( Collider aCollider )
	{
		// didSpawn blocks repeat spawns during the five seconds before the spawner is destroyed.
		if (this.didSpawn)
		{
			yield break;
		}
		PlayerController thePlayer = ((PlayerController)(aCollider.gameObject.GetComponent(typeof(PlayerController))));
		if (thePlayer)
		{
			this.SpawnEnemies();
			this.didSpawn = true;
			yield return new WaitForSeconds(5);
			Destroy(this.gameObject);
		}
	}

	public virtual void SpawnEnemies()
	{
		this.audioSource.Play();
		foreach (GameObject enemy in this.enemiesToSpawn)
		{
			// Subtracting the same offset returns each enemy to its placed position.
			enemy.transform.position = (enemy.transform.position - this.spawnOffset);
			// SendMessage calls Spawn on every component of the enemy that defines it.
			enemy.SendMessage("Spawn");
			GameObject.Instantiate(this.enemySpawnEffect, enemy.transform.position, Quaternion.identity);
		}
	}
}
