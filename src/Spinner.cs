/*
 * Turns its object every frame by rotVector degrees per second about its local axes.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class Spinner : MonoBehaviour {
	public Vector3 rotVector = new Vector3(0, 360, 0);

	public virtual void  Update (){
		transform.Rotate(rotVector * Time.deltaTime);
	}
}
