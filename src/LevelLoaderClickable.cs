/*
 * Represents one entry on the level-select screen: at start it shows as many star renderers as the
 * best count saved under its level name, and LoadLevel hands that name to the game manager.
 */
using UnityEngine;

[System.Serializable]
public class LevelLoaderClickable : MonoBehaviour
{

	public string levelName;
	public Renderer[] starRenderers;

	// Use this for initialization
	virtual public void Start ()
	{
		foreach (Renderer starRenderer in starRenderers)
			starRenderer.enabled = false;
		int stars = PlayerPrefs.GetInt (levelName);
		// The clamp stops a saved count larger than the renderer list, for example 5 saved with 3
		// renderers, from indexing past the array.
		if (stars > starRenderers.Length)
			stars = starRenderers.Length;
		for (int i = 0; i < stars; i++)
			starRenderers [i].enabled = true;
	}
	
	// Update is called once per frame
	virtual public void Update ()
	{
	
	}

	virtual public void LoadLevel ()
	{
		GameManager.Singleton ().LoadLevel (levelName);
	}
}
