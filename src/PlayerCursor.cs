/*
 * Keeps the cursor object on the player's aim point each frame, and on each physics step picks one
 * grabbable kitten to highlight, which PlayerController grabs on click. A kitten under the cursor
 * wins if it is within kittenGrabRadius of the chest; otherwise the nearest grabbable kitten
 * around the chest is used. The player's aim-radius hint is faded in when the cursor rests on an
 * out-of-reach kitten, and faded out otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PlayerCursor : MonoBehaviour {
	
	public PlayerController player;
	
	public float detectionRadius = 0.1f;  // How big the cursor's collision detection radius is.
	public float kittenGrabRadius = 10f;  // How big the radius is for grabbing kittens from a distance.
	public bool isHoldingKitten = false;
	
	// Local vars.
	private Kitten nearestKitten; // The one we are closest to.	

	// Use this for initialization
	public virtual void Start (){
	
	}
	
	// Update is called once per frame
	public virtual void Update (){
		// Update our location.
		transform.position = player.lookPos;
	}
	
	public virtual void FixedUpdate (){
		// Find the closest kitten to us, highlighting it if we don't have another one.

		// If we are already holding a kitten, we don't need to highlight anything.
		if( !player.CanGrabKitten() ) {
			// While a kitten is held, no search runs, and nearestKitten keeps its last value.
			player.StartCoroutine(player.FadeOutAimRadius());
			return;
		}

		// Find the closest to our cursor position.
	    Kitten closestKitten = FindClosestKitten( transform.position, detectionRadius );

		// IF that succeeded and the kitten is within a foolproof distance of the player, just use that one.
		if( closestKitten && Vector3.Distance( closestKitten.transform.position, player.ChestPos() ) <= kittenGrabRadius ) {
			player.StartCoroutine(player.FadeOutAimRadius());
		} else {
			if (closestKitten) {
				// The cursor is on a kitten, but it is too far from the chest, so the reach hint
				// is shown.
				player.FadeInAimRadius();
			} else {
				player.StartCoroutine(player.FadeOutAimRadius());
			}
			// IF that failed, since with close range kittens we want to grab only the easiest, just grab the closest to us.
			closestKitten = FindClosestKitten( player.ChestPos() , kittenGrabRadius );
		}
		
		// If we got a kitten, highlight it.
		// IF that one wasn't the same as our current nearest kitten kitten, remove it's highlighting.
		if( nearestKitten ) {  // Remove the highlight on nearestKitten since its no longer nearest.
			// Unhighlights only on a change, so the same kitten isn't toggled every step.
			if( !closestKitten || nearestKitten != closestKitten ) {
				nearestKitten.Unhighlight();
			}
		}
		
		nearestKitten = closestKitten;
		
		if( nearestKitten ) {
			nearestKitten.Highlight();
		}
	}
	
	public Kitten NearestKitten (){
		return nearestKitten;
	}
	
	// Returns Kitten... the closest one (or null if none are within the radius).
	// Note:  If there are multiple kittens of the same infimum distance, returns the first one found.
	private Kitten FindClosestKitten( Vector3 aSearchPos, float aSearchRadius ) {
		// Every collider in the sphere is scanned. Non-kittens and kittens that aren't grabbable
		// are skipped, the strict < keeps the earliest on ties, and null is returned when none
		// qualify.
		List<Collider> nearby = new List<Collider>(Physics.OverlapSphere( aSearchPos, aSearchRadius ));
		
		Kitten minKitten = null;
		
		float minDist = 0f;
		
		// Find the closest kitten to our cursor!
		foreach( Collider obj in nearby ) {
			Kitten kittenTemp = obj.GetComponent(typeof(Kitten)) as Kitten;
			
			// IF this one is a valid kitten, figure out if it's closer.
			if( kittenTemp && kittenTemp.IsGrabbable() ) {  // ...is a kitten that can be grabbed right now.
				// IF a closest one already exists, see if this one is closer.
				if( minKitten ) {
					float dist = Vector3.Distance( aSearchPos, kittenTemp.transform.position );
					
					// IF infimum comparison is better...
					if( dist < minDist ) {
						minKitten = kittenTemp;
						minDist = dist;
					}
				} 
				
				// ELSE we need to set the closest one.
				else {
					minKitten = kittenTemp;
					minDist = Vector3.Distance( aSearchPos, minKitten.transform.position );
				}
			}
		}
		
		return minKitten;
	}
}
