/*
 * Drives the hero each frame. Horizontal and jump input move a CharacterController with a vertical
 * speed the code integrates itself. The mouse is projected onto the play plane to aim, turn the
 * model and set the throw direction, and click and key input grabs, throws, calls or releases
 * kittens. Start caches the sibling components and registers with the GameManager singleton.
 * PlayerCursor reads lookPos and CanGrabKitten, and AimPreviewArc gets KittenTossVelocity every
 * frame. Once isDead is set by Die, LostAllKittens, DieFromLava or Win, Update stops reading
 * input, and a delayed coroutine flags PlayerHUD to show the death or win screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
[RequireComponent(typeof(CharacterController))]
[RequireComponent(typeof(PlayerAnimation))]
[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(TextSpawner))]
[RequireComponent(typeof(PlayerHUD))]
[RequireComponent(typeof(AimPreviewArc))]
public class PlayerController : MonoBehaviour
{
	public AudioClip throwSound;
	public AudioClip grabSound;
	public AudioClip hurtSound;
	public AudioClip jumpSound;
	public AudioClip starSound;

	public float fallSpeed = 5;
	public float movementSpeed = 5;
	public float dashMultiplier = 10;
	public float rotationSpeed = 1;

	public Vector3 lookDir = new Vector3(-1, -1, 0);
	/// <summary>
	/// World-space aim point recomputed each frame by HandleLookInput; PlayerCursor moves onto it
	/// and KittenTossVelocity aims at it.
	/// </summary>
	public Vector3 lookPos = Vector3.zero;

	public float jumpSpeed = 2;
	public float dashDuration = 0.5f;

	public Fader aimRadiusFader;

	public float chestHeight = 1.0f;
	public float kittenTossForce = 50f;  // How many force to use on our kitten when throwing.

	public int maxHealth = 4;

	public Transform kittenGrabbingTransform;
	public Transform kittenTossTransform;      // Where the kittens will end up after the toss.

	public GameObject playerModel;

	public PlayerCursor playerCursor;

	public GroundDetector groundDetector;

    public GameObject deathEffect;
    public GameObject damageEffect;

	private TextSpawner textSpawner;
	private AudioSource audioSrc;
	private CharacterController charController;
	private PlayerAnimation playerAnims;
	private PlayerHUD hud;
	private AimPreviewArc aimPreview;

	/// <summary>
	/// Vertical speed kept by hand: HandleMoveInput sets it to jumpSpeed on a jump, then eases it
	/// toward -fallSpeed while airborne.
	/// </summary>
	private float airYSpeed = 0;
	private Vector3 lastMoveDir = new Vector3(1, 0, 0);

	/// <summary>
	/// The kitten currently held; null means the hands are free, which CanGrabKitten and
	/// PlayerCursor rely on.
	/// </summary>
	private Kitten grabbedKitten;
	private bool isCallingKittens;

	/// <summary>
	/// Set by every death path and by Win; it freezes input and makes TakeDamage and later Die
	/// calls return early.
	/// </summary>
	private bool isDead;
	/// <summary>
	/// When true, Update returns before even the sinking motion, leaving the shrunken lava body in
	/// place.
	/// </summary>
	private bool didLava;
	private bool didWin;
	/// <summary>
	/// Starts far in the past so the first jump passes the 0.2 s gap check.
	/// </summary>
	private float lastJumpPlay = -1000;

	private int health;

	/// <summary>
	/// Starts far in the past so the first FadeInAimRadius call passes its 5 s throttle.
	/// </summary>
	private float lastAimHintFadeInTime = -1000;

	private int starCount;
	
	public virtual void  Start (){
		health = maxHealth;
		
		// Get all the components we need.
		charController = (CharacterController)GetComponent( typeof( CharacterController ) );
		playerAnims = (PlayerAnimation)GetComponent( typeof( PlayerAnimation ) );
		textSpawner = (TextSpawner)GetComponent( typeof( TextSpawner ) );
		audioSrc = (AudioSource)GetComponent( typeof( AudioSource ) );
		hud = (PlayerHUD)GetComponent( typeof( PlayerHUD ) );
		aimPreview = (AimPreviewArc)GetComponent( typeof( AimPreviewArc ) );

		// The preview arc starts at the hold point, so the previewed path begins where a thrown
		// kitten does.
		aimPreview.startingTransform = kittenGrabbingTransform;

		// Other code reaches the player through this singleton field.
		GameManager.Singleton().player = this;
	}
	
	public virtual void  Update (){
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();
		}

		if (isDead) {
			if (didLava) {
				return;
			}

			if (!didWin) {
				// Sink down into the deathness.
				playerModel.transform.rotation = Quaternion.Slerp(playerModel.transform.rotation, Quaternion.LookRotation(Vector3.down, Vector3.right), Time.deltaTime * 7);
			}

			// Dead or winning players keep being pulled down at fallSpeed, so they settle onto the
			// ground without any input.
			charController.Move(new Vector3(0, -Time.deltaTime * fallSpeed, 0));

			return;
		}

		HandleMoveInput();
		HandleLookInput();
		HandleOtherInput();

		// Runs after HandleLookInput, so the preview uses this frame's lookPos.
		aimPreview.UpdateForThrowVelocity(KittenTossVelocity());

		// Pins the body to z = 0, which keeps play on a 2D plane even when collisions push it off
		// in depth.
		Vector3 pos = transform.position;
		pos.z = 0;
		transform.position = pos;
	}
	
	private void  HandleMoveInput (){
		float horzDir = Input.GetAxisRaw("Horizontal");
		// Normalizing makes any non-zero axis value give full movementSpeed; for example, an axis
		// value of 0.3 still moves at 5 units/s by default.
		Vector3 moveDir = transform.TransformDirection(new Vector3(horzDir, 0, 0));
		moveDir = moveDir.normalized;
		Vector3 moveVec = new Vector3(0, 0, 0);
		if (moveDir.magnitude > 0){
			lastMoveDir = moveDir;
			moveVec = moveDir * movementSpeed;
		}
		// The airYSpeed > 0 test lifts the body on the frame after a jump, while the controller
		// still reports grounded. Lerp with t = deltaTime*4 bends the speed toward -fallSpeed; for
		// example, 2 with fallSpeed 5 and dt 0.02 gives 2 + (-7 × 0.08) = 1.44.
		if (!charController.isGrounded || airYSpeed > 0){
			moveVec.y += airYSpeed;
			airYSpeed = Mathf.Lerp(airYSpeed, -fallSpeed, Time.deltaTime * 4);
		} else {
			playerAnims.DidLand();
		}
		// Jumps use GroundDetector, not the controller's isGrounded. Holding Space or up
		// re-triggers the jump on every grounded frame.
		if (IsGrounded()){
			if (Input.GetKey(KeyCode.Space) || Input.GetAxisRaw("Vertical") > 0){
				if (Time.time - lastJumpPlay > 0.2f) {
					lastJumpPlay = Time.time;
					audioSrc.clip = jumpSound;
					audioSrc.Play();
				}
				airYSpeed = jumpSpeed;
				playerAnims.StartCoroutine(playerAnims.DidJump());
			}
		} else {
			playerAnims.isFalling = true;
		}
		// Speeds above are per second; scaling once here turns them into this frame's
		// displacement.
		moveVec *= Time.deltaTime;
		charController.Move(moveVec);
		if (Mathf.Abs(horzDir) > 0.01f){
			playerAnims.isRunning = true;
		} else {
			playerAnims.isRunning = false;
		}
	}
	
	private void  HandleLookInput (){
		Vector3 p = transform.position;
		p.y += chestHeight;
		Vector3 mousepos = Input.mousePosition;
		// With the camera at negative z, this is its distance to the z = 0 plane, so
		// ScreenToWorldPoint lands the cursor on the play plane.
		mousepos.z = -Camera.main.transform.position.z;
		lookPos = Camera.main.ScreenToWorldPoint(mousepos);
		float diffX = lookPos.x - p.x;
		float diffY = lookPos.y - p.y;
		
		// Radians from chest to cursor in (-π, π], converted to degrees; for example, a cursor
		// straight above the chest gives 90.
		float th = Mathf.Atan2(diffY, diffX);   // Angle.
		float degreesTh = th * Mathf.Rad2Deg;  // Degrees.
		// Set Blend in animation.
		playerAnims.SetLookDegreesAngle(degreesTh);
		
		float rotSpeedDamper = 10;
		
		Vector3 lookdir = new Vector3();
		// The model only faces two diagonal headings, left or right of the chest; Slerp with
		// deltaTime*10 eases the turn.
		if (lookPos.x > p.x){
			lookdir = new Vector3(1, 0, -1);
		}
		else{
			lookdir = new Vector3(-1, 0, -1);
		}
		playerModel.transform.rotation = Quaternion.Slerp(playerModel.transform.rotation, Quaternion.LookRotation(lookdir, Vector3.up), Time.deltaTime * rotSpeedDamper);
		
		lookPos.z = 0;
	}

	private void  HandleOtherInput (){
		// Handle kitten grabbing.
		if( Input.GetKeyDown(KeyCode.Mouse0) ) {
			// The left button toggles between grabbing: taking the kitten PlayerCursor
			// highlighted, if any, when the hands are empty, and throwing the held one.
			if( !grabbedKitten ) {
				Kitten kitten = playerCursor.NearestKitten();
				if( kitten ) {
					GrabKitten( kitten );
				}
			} else {
				ThrowKitten(KittenTossVelocity());
			}
		}

		// Start/Stop run only on a change between last frame's flag and this one, since each of
		// them loops over every kitten.
		bool wasCallingKittens = isCallingKittens;
		if( Input.GetKeyDown( "q" ) || Input.GetKeyDown(KeyCode.LeftShift) || Input.GetKeyDown(KeyCode.RightShift)) {
			// Text shows once on key-down, while the held state below is read every frame.
			textSpawner.DisplayText( "Follow!" );
		}
		if( Input.GetKey( "q" ) || Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) {
			isCallingKittens = true;
		} else {
			isCallingKittens = false;
		}
		if( !wasCallingKittens && isCallingKittens ) {
			StartCallingKittens();
		} else if( wasCallingKittens && !isCallingKittens ) {
			StopCallingKittens();
		}

		if( Input.GetKeyDown( "e" ) || Input.GetKeyDown(KeyCode.LeftControl)|| Input.GetKeyDown(KeyCode.RightControl)){
			textSpawner.DisplayText( "Let go!" );
			StopKittensClinging();
		}
	}
	
	private void  GrabKitten ( Kitten aKitten  ){
		if( !aKitten ) {
			Debug.Log( "WARNING!  NULL KITTEN DETECTED." );
			return;
		}
			
		// Make sure we aren't already grabbing a kitten.
		if( grabbedKitten ) {
			Debug.Log( "WARNING! TRIED TO GRAB A SECOND KITTEN." );
			return;
		}
		
		// Our new grabbed kitten!
		grabbedKitten = aKitten;
		// The coroutine runs on the kitten, so it lives as long as the kitten does, not the
		// player.
		grabbedKitten.StartCoroutine( grabbedKitten.GrabbedByTransform( kittenGrabbingTransform ) );
		
		aimPreview.ActivateForKitten( grabbedKitten );
		
		playerAnims.DidGrab();

		// One AudioSource plays every sound, so a new clip cuts off the one playing.
		audioSrc.clip = grabSound;
		audioSrc.Play();
	}
	
	// The velocity we will give a thrown kitten.
	// Returns Vector3.
	private Vector3 KittenTossVelocity() {
		// The normal vector from the player to where the stuff is.
		Vector3 pos = kittenGrabbingTransform.position;
		// The target is raised 2 units above the cursor, and only the direction is kept, so the
		// speed is always kittenTossForce. For example, hold (0,1) and cursor (3,-1) give target
		// (3,1), direction (1,0) and velocity (50,0).
		pos.z = 0;
		Vector3 dispVec = lookPos;
		dispVec.y += 2;
		dispVec.z = 0;
		Vector3 normVec = dispVec - pos;
		normVec.z = 0;
		normVec = normVec.normalized;
		
		// Use the normal value to figure our desired velocity.
		Vector3 vel = normVec * kittenTossForce;
		
		return vel;
	}

	
	// Throw kitten normal.
	private void  ThrowKitten ( Vector3 aVelocity  ){
		if( !grabbedKitten ) {
			Debug.Log( "WARNING! TRIED TO THROW A NULL KITTEN." );
			return;
		}
		
		// Don't throw to close to the player!
		if( !grabbedKitten.IsThrowable() ) {
			return;
		}
			
		// Throw our velocity.
		grabbedKitten.StartCoroutine( grabbedKitten.ThrowWithMaxVelocity( aVelocity ) );
		// Cleared so the next click grabs again and PlayerCursor resumes highlighting.
		grabbedKitten = null;
		
		playerAnims.DidThrow();
		audioSrc.clip = throwSound;
		audioSrc.Play();

		aimPreview.Deactivate();
	}

	public IEnumerator LostAllKittens() {
		// The guard lets only the first death sequence run. isDead is set at once so Update
		// freezes, and the HUD appears after the 1.5 s animation wait.
		if (isDead) {
			yield break;
		}
		isDead = true;

		textSpawner.DisplayText( "my bebbehs!" );
		playerAnims.DidDie();
		yield return new WaitForSeconds(1.5f);

		hud.deathMessage = "You lost your kittens.";
		hud.displayDeathScreen = true;
	}

	public void DieFromLava() {
		// Set before Die, so Update skips even the sinking while the body is shrunk to a tenth.
		didLava = true;

		transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);

		Instantiate(deathEffect, transform.position, Quaternion.identity);
		StartCoroutine(Die());
	}
	
	public IEnumerator Die () {
		if (isDead) {
			yield break;
		}
		isDead = true;

		playerAnims.DidDie();

		yield return new WaitForSeconds(1.5f);

		hud.deathMessage = "You died.";
		hud.displayDeathScreen = true;
	}

	public bool IsGrounded() {
		return groundDetector.onGround;
	}

	public IEnumerator Win() {
		// Sets isDead unconditionally, so after a win TakeDamage and Die return early. didWin
		// skips the tip-over rotation but not the sinking.
		didWin = true;
		isDead = true;

		playerAnims.isRunning = false;
		playerAnims.DidLand();

		yield return new WaitForSeconds(1);

		hud.displayWinScreen = true;
	}

	public Vector3 ChestPos() {
		Vector3 pos = transform.position;
		pos.y += chestHeight;
		return pos;
	}

	public void FadeInAimRadius() {
		float timeSinceLastHintFadeIn = Time.time - lastAimHintFadeInTime;
		// Fade-ins are throttled to one per 5 s. The timestamp is stored before the null check, so
		// the throttle holds even without a fader.
		if (timeSinceLastHintFadeIn <= 5) {
			// Hint faded in recently.
			// Don't fade in again.
			return;
		}

		lastAimHintFadeInTime = Time.time;

		if (aimRadiusFader) {
			aimRadiusFader.FadeIn();
		}
	}

	public IEnumerator FadeOutAimRadius() {
		// Keeps the hint visible at least 1 s after its last fade-in; for example, a fade-in 0.3 s
		// ago waits 0.7 s first.
		float theTimeSinceFadeIn = Time.time - lastAimHintFadeInTime;
		if (theTimeSinceFadeIn < 1) {
			yield return new WaitForSeconds(1 - theTimeSinceFadeIn);
		}

		if (aimRadiusFader) {
			aimRadiusFader.FadeOut();
		}
	}

	public bool CanGrabKitten() {
		return grabbedKitten == null;
	}

	public void StartCallingKittens() {
		// Expects isCallingKittens to be set before the call, as HandleOtherInput does; otherwise
		// it only logs and carries on.
		if( !isCallingKittens ) {
			Debug.Log( "WARNING!  !isCallingKittens in StartCallingKittens()." );
		}

		foreach( DictionaryEntry entry in GameManager.Singleton().KittensTable() ) {
			// Table values are cast to Kitten; null or destroyed entries are skipped.
			Kitten kitten = (Kitten)entry.Value;
			if( kitten ) {
				kitten.FollowTransform( transform );
			}
		}
	}

	public void StopCallingKittens() {
		// Expects the flag to be cleared before the call.
		if( isCallingKittens ) {
			Debug.Log( "WARNING!  isCallingKittens in StopCallingKittens()." );
		}

		foreach( DictionaryEntry entry in GameManager.Singleton().KittensTable() ) {
			Kitten kitten = (Kitten)entry.Value;
			if( kitten ) {
				kitten.StopFollowing();
			}
		}
	}

	public void StopKittensClinging() {
		foreach( DictionaryEntry entry in GameManager.Singleton().KittensTable() ) {
			Kitten kitten = (Kitten)entry.Value;
			if( kitten ) {
				kitten.StopClinging();
			}
		}
	}

	public void TakeDamage(int aDamage) {
		if (isDead) {
			return;
		}

		// Health may go below zero; reaching zero or less starts Die once. For example, four
		// 1-point hits from the default 4 kill. PlayerTeamDamageable also reaches this method by
		// message.
		health -= aDamage;

		audioSrc.clip = hurtSound;
		audioSrc.Play();

		Vector3 damagePos = transform.position;
		damagePos.y += chestHeight;
		Instantiate(damageEffect, damagePos, transform.rotation);

		textSpawner.DisplayText("ouch!");

		if (health <= 0) {
			StartCoroutine(Die());
		}
	}

	public void GiveStar() {
		// No upper bound; the HUD draws only the first three.
		starCount++;
		audioSrc.clip = starSound;
		audioSrc.Play();
	}

	public int StarCount() {
		return starCount;
	}

	public Kitten GrabbedKitten() {
		return grabbedKitten;
	}

	public int Health() {
		return health;
	}

	public bool IsCallingKittens() {
		return isCallingKittens;
	}
}
