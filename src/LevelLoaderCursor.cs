/*
 * Moves this cursor object to the mouse's world position every frame. In the physics step it finds
 * the nearest LevelLoaderClickable within a radius of 1, highlights it and unhighlights the one
 * hovered before. A left click while something is hovered loads that entry's level, so Update only
 * reads the hovered entry that FixedUpdate sets.
 */
using UnityEngine;

[System.Serializable]
public class LevelLoaderCursor : MonoBehaviour
{

	LevelLoaderClickable currentHoveredClickable;


	// Use this for initialization
	virtual public void Start ()
	{
	}
	
	// Update is called once per frame
	virtual public void Update ()
	{
		Vector3 mousePos = Input.mousePosition;
		// Using the camera's negated z as the depth puts the cursor on the z = 0 plane when the
		// camera looks along +z.
		mousePos.z = -Camera.main.transform.position.z;
		transform.position = Camera.main.ScreenToWorldPoint (mousePos);
		
		if (currentHoveredClickable && Input.GetMouseButtonDown (0)) {
			currentHoveredClickable.LoadLevel ();
		}
	}
	
	//Called by physics at a fixed timestep (not the same as update)
	//Use this for physics calls
	virtual public void FixedUpdate ()
	{
		Collider[] colliders = Physics.OverlapSphere (transform.position, 1);
		LevelLoaderClickable closest = null;
		float closestDist = 0;
		
		foreach (Collider collider in colliders) {
			LevelLoaderClickable clickable = (LevelLoaderClickable) collider.GetComponent (typeof(LevelLoaderClickable));
			// The first clickable found sets the starting minimum, and a later one replaces it
			// only when strictly closer.
			if (clickable)
			if (closest)
			{
				float dist = Vector3.Distance (transform.position, clickable.transform.position);
				if (dist < closestDist) {
					closest = clickable;
					closestDist = dist;
				}
			}
			else{
				closest = clickable;
				closestDist = Vector3.Distance (transform.position, closest.transform.position);
			}
		}
		
		//If the hovered clickable has changed
		if (currentHoveredClickable && closest != currentHoveredClickable)
			((Highlightable) currentHoveredClickable.GetComponent (typeof(Highlightable))).Unhighlight ();
		if (closest)
			((Highlightable) closest.GetComponent (typeof(Highlightable))).Highlight ();
		
		currentHoveredClickable = closest;
	}
}
