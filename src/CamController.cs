/*
 * Keeps the camera at an offset from this object and eases that offset toward values set by
 * CamZone triggers. Entering a zone replaces the goal offset; Update lerps the current offset
 * toward it.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class CamController : MonoBehaviour
{
	public Camera cam;
	private Vector3 defaultOffset;
	private Vector3 goalOffset;
	private Vector3 currentOffset;
	private float zoomSpeed;

	public virtual void Start()
	{
		// Captures the scene's starting camera offset; every zone's values are applied relative to
		// it.
		this.defaultOffset = (this.cam.transform.position - this.transform.position);
		this.currentOffset = this.defaultOffset;
		this.goalOffset = this.currentOffset;
	}

	public virtual void OnTriggerEnter( Collider aCollider )
	{
		CamZone targetZone = ((CamZone)(aCollider.GetComponent(typeof(CamZone))));
		if (targetZone)
		{
			// zoom divides the depth distance: zoom 2 halves it, bringing the camera closer.
			this.goalOffset.z = (this.defaultOffset.z / targetZone.zoom);
			this.zoomSpeed = targetZone.zoomSpeed;
			this.goalOffset.x = (this.defaultOffset.x + targetZone.xyOffset.x);
			this.goalOffset.y = (this.defaultOffset.y + targetZone.xyOffset.y);
		}
	}

	public virtual void Update()
	{
		// Lerp only approaches the goal, so this branch keeps running until the float values match
		// exactly. The camera position is written only inside this branch.
		if (this.currentOffset != this.goalOffset)
		{
			this.currentOffset.z = Mathf.Lerp(this.currentOffset.z, this.goalOffset.z, (Time.deltaTime * this.zoomSpeed));
			this.currentOffset.x = Mathf.Lerp(this.currentOffset.x, this.goalOffset.x, (Time.deltaTime * this.zoomSpeed));
			this.currentOffset.y = Mathf.Lerp(this.currentOffset.y, this.goalOffset.y, (Time.deltaTime * this.zoomSpeed));
			this.cam.transform.position = (this.transform.position + this.currentOffset);
		}
	}
}
