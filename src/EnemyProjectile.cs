/*
 * A bomb that turns into an explosion on its first solid contact.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class EnemyProjectile : MonoBehaviour
{
	public GameObject explosionObject;

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
	}

	public virtual void OnCollisionEnter( Collision aCollision )
	{
		// Trigger colliders are ignored; the explosion appears at the first contact point and the
		// bomb is removed.
		if (!aCollision.collider.isTrigger)
		{
			GameObject.Instantiate(this.explosionObject, aCollision.contacts[0].point, Quaternion.identity);
			Destroy(this.gameObject);
		}
	}
}
