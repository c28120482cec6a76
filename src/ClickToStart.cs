/*
 * Makes the title cursor follow the mouse and, on left click, loads a level through GameManager.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class ClickToStart : MonoBehaviour
{
	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		Vector3 mousePos = Input.mousePosition;
		// The depth is set to the camera's distance so the converted point lies on the z = 0
		// plane.
		mousePos.z = -Camera.main.transform.position.z;
		this.transform.position = Camera.main.ScreenToWorldPoint(mousePos);
		if (Input.GetMouseButtonDown(0))
		{
			// PlayerPrefs.GetInt returns 0 for a missing key, so the first level loads until that
			// key holds a nonzero value.
			if ((PlayerPrefs.GetInt("level1") == 0))
			{
				GameManager.Singleton().LoadLevel("level1");
			}
			else
			{
				GameManager.Singleton().LoadLevel("levelPicker");
			}
		}
	}
}
