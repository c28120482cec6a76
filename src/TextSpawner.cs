/*
 * Shows a floating word above its object: DisplayText instantiates textObject, a prefab with a
 * TextMesh and a SelfDestructor, at textOffset and sets its text.
 */
using System;
using UnityEngine;

[Serializable]
public class TextSpawner : MonoBehaviour {
	public GameObject textObject;
	public Vector3 textOffset = new Vector3(0, 2, 0);

	public virtual void DisplayText (string aText){
		GameObject theText = (GameObject)Instantiate(textObject, transform.position + textOffset, Quaternion.identity);
		((TextMesh)theText.GetComponent(typeof(TextMesh))).text = aText;
	}
}
