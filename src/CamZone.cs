/*
 * Holds zoom, zoom speed and x/y offset values that CamController reads on entering.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class CamZone : MonoBehaviour
{
	public float zoom = 1f;
	public float zoomSpeed = 1f;
	public Vector2 xyOffset = new Vector2(0, 0);

	public virtual void Update()
	{
	}
}
