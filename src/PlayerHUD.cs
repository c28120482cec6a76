/*
 * Draws the immediate-mode GUI every OnGUI call. During play it shows a bottom row with one health
 * pip per maxHealth, filled up to Health(), and three star slots. When PlayerController sets
 * displayDeathScreen or displayWinScreen, a full-screen panel replaces the row with the message,
 * big stars on a win, and Retry and Level Select buttons that call GameManager. The win text takes
 * precedence if both flags are set.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(PlayerController))]
public class PlayerHUD : MonoBehaviour {
	// Public configuration vars.
	public bool shouldRender = true;
	public Texture healthLabelGraphic;
	public Texture fullHealthPipGraphic;
	public Texture emptyHealthPipGraphic;
	public Texture fullStarGraphic;
	public Texture emptyStarGraphic;
	public Texture fullBigStarGraphic;
	public Texture emptyBigStarGraphic;
	public Texture spacerGraphic;
	public GUISkin hudSkin;
	public bool displayDeathScreen;
	public bool displayWinScreen;
	public string deathMessage = "You died.";
	
	// Local vars.
	private PlayerController player;
	
	public virtual void  Start() {
		player = (PlayerController)GetComponent( typeof(PlayerController) );
	}
	
	public virtual void  OnGUI (){
		// IF we shouldn't render the GUI, just skip all the logic.
		if( !shouldRender ) {
			return;
		}
		
		// Each Begin below must be matched by its End in the same branch, or GUILayout throws.
		if( !displayDeathScreen && !displayWinScreen ) {
		    GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));
		    GUILayout.BeginVertical();
			// Flexible space above pushes the row to the screen's bottom edge.
			GUILayout.FlexibleSpace();
			GUILayout.BeginHorizontal();
			
			GUILayout.Box(healthLabelGraphic, GUIStyle.none, GUILayout.ExpandHeight(true));
			
			for( int i = 0; i < player.maxHealth; i++) {
				// Fills the first Health() pips; for example, maxHealth 4 and health 2 give full,
				// full, empty, empty, and health at or below zero shows all empty.
				if( i <= player.Health() - 1 ) {
					GUILayout.Box(fullHealthPipGraphic, GUIStyle.none);
				} else {
					GUILayout.Box(emptyHealthPipGraphic, GUIStyle.none);
				}
			}

			// Pushes the stars to the right edge.
			GUILayout.FlexibleSpace();
			
			// Always three slots; star counts above 3 show all full.
			for( int i = 0; i < 3; i++) {
				if( i <= player.StarCount() - 1 ) {
					GUILayout.Box(fullStarGraphic, GUIStyle.none);
				} else {
					GUILayout.Box(emptyStarGraphic, GUIStyle.none);
				}
			}
 
			GUILayout.EndHorizontal();
			GUILayout.EndVertical();
			GUILayout.EndArea();
		} else {
			// The skin applies only to the overlay screens, and the full-screen box draws its
			// background behind the panel.
			GUI.skin = hudSkin;
		    GUI.Box(new Rect(0, 0, Screen.width, Screen.height), " ");
			
		    // Begin the death screen or level complete screen.
		    GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));
		    GUILayout.BeginVertical();
			if( displayWinScreen ) {
			    GUILayout.Box("Level complete!");
			} else if( displayDeathScreen ) {
				GUILayout.Box(deathMessage);
			}
			GUILayout.FlexibleSpace();
			
			// Display the stars if we beat the level.
			if( displayWinScreen ) {
				GUILayout.BeginHorizontal( GUILayout.ExpandWidth(false) );
				GUILayout.FlexibleSpace();
				
				for( int i = 0; i < 3; i++) {
					if( i <= player.StarCount() - 1 ) {
						GUILayout.Box(fullBigStarGraphic, GUIStyle.none);
					} else {
						GUILayout.Box(emptyBigStarGraphic, GUIStyle.none);
					}
				}
				
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
			}
			
			GUILayout.FlexibleSpace();
			
			// Begin buttons lower in the screen.
			GUILayout.BeginHorizontal( GUILayout.ExpandWidth(false) );
			GUILayout.FlexibleSpace();
				if( GUILayout.Button("Retry") ) {
					// Both buttons hand control to GameManager; Level Select passes a scene name.
					GameManager.Singleton().ReloadLevel();
				}
				if( GUILayout.Button("Level Select") ) {
					GameManager.Singleton().LoadLevel("levelPicker");
				}
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			
			GUILayout.FlexibleSpace();
			
			GUILayout.EndVertical();
			GUILayout.EndArea();
		}
	}
}
