/*
 * Moves the object by goalOffset at moveSpeed once a Button triggers it, landing on the goal and
 * staying there.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class TriggeredMover : MonoBehaviour
{
	public Vector3 goalOffset;
	public float moveSpeed;

	public virtual IEnumerator TriggerMover()
	{
		Vector3 goalPos = (this.transform.position + this.goalOffset);
		while (true)
		{
			Vector3 moveDir = (goalPos - this.transform.position);
			Vector3 moveDirForFrame = ((moveDir.normalized * this.moveSpeed) * Time.deltaTime);
			// When one frame's step would reach or pass the goal, the object lands exactly on it and
			// stops.
			if ((this.moveSpeed * Time.deltaTime) >= moveDir.magnitude)
			{
				this.transform.position = goalPos;
				yield break;
			}
			this.transform.position = (this.transform.position + moveDirForFrame);
			yield return null;
		}
	}
}
