/*
 * Ends a level when a player enters this trigger: it saves a new best star count under the current
 * level name, then starts the player's win coroutine.
 */
using UnityEngine;

[System.Serializable]
public class LevelEnder : MonoBehaviour
{

	// Use this for initialization
	virtual public void Start ()
	{
	
	}
	
	// Update is called once per frame
	virtual public void Update ()
	{
	
	}
	
	virtual public void OnTriggerEnter (Collider aCollider)
	{
		PlayerController controller = (PlayerController) aCollider.gameObject.GetComponent (typeof(PlayerController));
		if (controller) {
			// A level with no saved value reads as 0, so the first finish with any stars is
			// stored.
			if (controller.StarCount () > PlayerPrefs.GetInt(GameManager.Singleton().LevelName()))
				PlayerPrefs.SetInt(GameManager.Singleton().LevelName(), controller.StarCount ());
			controller.StartCoroutine (controller.Win ());
		}
	}
}
