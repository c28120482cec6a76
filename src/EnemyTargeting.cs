/*
 * Periodically scans nearby colliders for the player and stores the result in targetObject for the
 * enemy controller to read.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class EnemyTargeting : MonoBehaviour
{
	public float secsBetweenTargetSearches = 0.5f;
	public float targetSearchRadius = 30f;
	public GameObject targetObject = null;
	/// <summary>
	/// A start time far in the past makes the first search run on the first frame.
	/// </summary>
	private float lastTargetSearchTime = -1000;

	public virtual void Update()
	{
		// A search runs only while there is no target and secsBetweenTargetSearches has passed
		// since the last one.
		if (!targetObject && (Time.time - lastTargetSearchTime) > this.secsBetweenTargetSearches)
		{
			this.lastTargetSearchTime = Time.time;
			Collider[] searchedObjects = Physics.OverlapSphere(transform.position, this.targetSearchRadius);
			// If several colliders belong to player objects, the last one found wins.
			foreach (Collider searchedCol in searchedObjects)
			{
				PlayerController possiblePlayer = ((PlayerController)(searchedCol.gameObject.GetComponent(typeof(PlayerController))));
				if (possiblePlayer)
				{
					// Once a target is set, searching stops until that object is destroyed.
					this.targetObject = searchedCol.gameObject;
				}
			}
		}
	}
}
