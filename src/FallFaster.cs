/*
 * Adds a constant extra downward force to this object's rigidbody every physics step.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class FallFaster : MonoBehaviour
{
	public float extraGravity = 10;
	private Vector3 downForce;

	public virtual void Start()
	{
		this.downForce = (Vector3.down * this.extraGravity);
	}

	public virtual void FixedUpdate()
	{
		// Objects without a rigidbody are left alone.
		if (this.rigidbody)
		{
			this.rigidbody.AddForce(this.downForce);
		}
	}
}
