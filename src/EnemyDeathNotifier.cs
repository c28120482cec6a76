/*
 * Sits on an enemy and tells its linked door when the enemy dies.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class EnemyDeathNotifier : MonoBehaviour
{
	public EnemyCounterDoor notifiedDoor;

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
	}

	public virtual void SendDeathNote()
	{
		// Enemies with no linked door report nothing.
		if (notifiedDoor)
		{
			notifiedDoor.StartCoroutine(notifiedDoor.EnemyDied());
		}
	}
}
