/*
 * Moves the object back and forth between its start position and start plus goalOffset, pausing at
 * each end.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class BackAndForthMover : MonoBehaviour
{
	public Vector3 goalOffset;
	public float moveSpeed;
	public float pauseLength;
	private Vector3 currentPos;
	private Vector3 goalPos;
	private Vector3 lastPos;
	private float pauseStartTime;

	public virtual void Start()
	{
		this.lastPos = this.transform.position;
		this.goalPos = (this.goalOffset + this.lastPos);
		// Setting the pause start far in the past lets the first move begin at once.
		this.pauseStartTime = -1000;
	}

	public virtual void Update()
	{
		Vector3 currentPos = this.transform.position;
		// Exact equality is reached because the overshoot check below snaps the position onto the
		// goal.
		if (currentPos == this.goalPos)
		{
			// The two end points are swapped here and the pause timer restarts.
			Vector3 tempPos = this.goalPos;
			this.goalPos = this.lastPos;
			this.lastPos = tempPos;
			this.pauseStartTime = Time.time;
		}
		if ((Time.time - this.pauseStartTime) >= this.pauseLength)
		{
			Vector3 moveDir = (this.goalPos - currentPos);
			Vector3 moveDirForFrame = ((moveDir.normalized * this.moveSpeed) * Time.deltaTime);
			// When one frame's step would pass the goal, the object lands exactly on it instead.
			if (moveDirForFrame.magnitude > moveDir.magnitude)
			{
				currentPos = this.goalPos;
			}
			else
			{
				currentPos = (currentPos + moveDirForFrame);
			}
			this.transform.position = currentPos;
		}
	}
}
