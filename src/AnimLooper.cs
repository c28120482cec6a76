/*
 * Makes this object's Animation component loop its clips.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class AnimLooper : MonoBehaviour
{
	public virtual void Start()
	{
		this.animation.wrapMode = WrapMode.Loop;
	}

	public virtual void Update()
	{
	}
}
