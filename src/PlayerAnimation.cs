/*
 * Drives the player model's legacy Animation component in layers: legs (run, idle, jump, fall) on
 * 3, arms on 4, face on 5, spine look poses on 2 and death on 6. Each set except death is limited
 * by mixing transforms to its own bones. Update picks the leg animation from the isFalling and
 * isRunning flags and does nothing while a jump plays. The Did methods are hooks that other code
 * calls on jumps, landings, grabs, throws and death, and SetLookDegreesAngle blends the three look
 * poses by weight.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PlayerAnimation : MonoBehaviour
{

	public GameObject playerModel;
	public Transform faceTransform;
	Animation playerAnim;

	public bool isRunning = false;
	bool isJumping = false;
	public bool isFalling = false;

	
	public string faceIdleAnimName;
	public string faceRunAnimName;
	public string lookUpAnimName;
	public string lookForwardAnimName;
	public string lookDownAnimName;
	public string armEmptyIdleAnimName;
	public string armCarryIdleAnimName;
	public string armThrowAnimName;
	public string runAnimName;
	public string idleAnimName;
	public string jumpAnimName;
	public string fallAnimName;
	public string deadAnimName;

	virtual public void Start ()
	{
		playerAnim = (Animation)playerModel.GetComponent (typeof(Animation));		
		playerAnim.Stop ();

		playerAnim [runAnimName].wrapMode = WrapMode.Loop;
		playerAnim [runAnimName].speed = playerAnim [runAnimName].speed * 2;

		playerAnim [idleAnimName].wrapMode = WrapMode.Loop;

		// ClampForever holds the last jump frame until a crossfade replaces it.
		playerAnim [jumpAnimName].wrapMode = WrapMode.ClampForever;

		playerAnim [fallAnimName].wrapMode = WrapMode.Loop;

		foreach (string anim in new string[]{runAnimName,idleAnimName,jumpAnimName,fallAnimName}) {
			playerAnim [anim].blendMode = AnimationBlendMode.Blend;
			playerAnim [anim].layer = 3;
			// Each hip bone and its children are mixed in, so leg animations leave the arms and
			// face free for higher layers.
			playerAnim [anim].AddMixingTransform (playerModel.transform.Find ("Armature/root/hip-L"));
			playerAnim [anim].AddMixingTransform (playerModel.transform.Find ("Armature/root/hip-R"));
		}



		foreach (string anim in new string[]{armEmptyIdleAnimName,armCarryIdleAnimName,armThrowAnimName}) {
			playerAnim [anim].layer = 4;
			playerAnim [anim].blendMode = AnimationBlendMode.Blend;
			playerAnim [anim].AddMixingTransform (playerModel.transform.Find ("Armature/root/spine/spine_001/spine_002/head/shoulder-R"));
			playerAnim [anim].AddMixingTransform (playerModel.transform.Find ("Armature/root/spine/spine_001/spine_002/head/shoulder-L"));
			playerAnim [anim].wrapMode = WrapMode.Loop;
		}

		// This overrides the Loop set just above, so the throw plays one time.
		playerAnim [armThrowAnimName].wrapMode = WrapMode.Once;
		
		playerAnim [faceIdleAnimName].layer = 5;
		playerAnim [faceIdleAnimName].wrapMode = WrapMode.Loop;
		playerAnim [faceIdleAnimName].AddMixingTransform (faceTransform);
		playerAnim [faceRunAnimName].layer = 5;
		playerAnim [faceRunAnimName].wrapMode = WrapMode.Loop;
		playerAnim [faceRunAnimName].AddMixingTransform (faceTransform);

		foreach (string anim in new string[]{lookUpAnimName,lookForwardAnimName,lookDownAnimName}) {
			playerAnim [anim].layer = 2;
			playerAnim [anim].blendMode = AnimationBlendMode.Blend;
			playerAnim [anim].wrapMode = WrapMode.ClampForever;
			// Passing false limits each look pose to exactly these spine and head bones, not the
			// shoulders and arms below them.
			playerAnim [anim].AddMixingTransform (playerModel.transform.Find ("Armature/root/spine"), false);
			playerAnim [anim].AddMixingTransform (playerModel.transform.Find ("Armature/root/spine/spine_001"), false);
			playerAnim [anim].AddMixingTransform (playerModel.transform.Find ("Armature/root/spine/spine_001/spine_002"), false);
			playerAnim [anim].AddMixingTransform (playerModel.transform.Find ("Armature/root/spine/spine_001/spine_002/head"), false);
		}


		// With no mixing transforms and the highest layer, this animation takes precedence on
		// every bone when it plays.
		playerAnim [deadAnimName].layer = 6;
		

		playerAnim.Play (armEmptyIdleAnimName);
		playerAnim.Play (faceIdleAnimName);
	}
	
	// Update is called once per frame
	virtual public void Update ()
	{

		
		// isJumping is cleared only by DidLand, so the jump and fall crossfades are not overridden
		// until then.
		if (isJumping)
			return;
		
		if (isFalling) {
			if (!playerAnim.IsPlaying (fallAnimName))
				playerAnim.CrossFade (fallAnimName, 0.1f);
		} else if (isRunning) {
			// Run starts with Play rather than a crossfade, and the face switches to its run
			// animation only when the run begins.
			if (playerAnim.IsPlaying (idleAnimName)) 
				playerAnim.Stop (idleAnimName);
			if (!playerAnim.IsPlaying (runAnimName)) {

					playerAnim.Play (runAnimName);
					playerAnim.Stop (faceIdleAnimName);
					playerAnim.Play (faceRunAnimName);
			}
		} else {
			if (!playerAnim.IsPlaying (idleAnimName)) {
				playerAnim.CrossFade (idleAnimName, 0.1f);
				playerAnim.Stop (faceRunAnimName);
				playerAnim.Play (faceIdleAnimName);
			}
		}
	}
	

	virtual public void FadeInAnim (string aAnimName, float aFadeTime)
	{
		isRunning = false;
		playerAnim.CrossFade (aAnimName, aFadeTime);
	}

	virtual public void SetLookDegreesAngle (float aAngle)
	{

		// This wraps the angle into 0..360: -90 becomes 270 and 450 becomes 90.
		for (; aAngle>360; aAngle-=360){}
		for (; aAngle<0; aAngle+=360){}

		float up = 0; float forward = 0; float down = 0;
		// Weights always sum to 1. At 270, t is 0 and down is 1. At 225, forward and down are each
		// 0.5. At 180 or 360, forward is 1. Angles below 180 mirror this with up peaking at 90.
		if (aAngle >= 180) {
			float t = Mathf.Abs (aAngle - 270);
			if (t > 0)
				forward = t / 90;
			down = 1 - forward;
		} else {
			float t = Mathf.Abs (aAngle - 90);
			if (t > 0)
				forward = t / 90;
			up = 1 - forward;
		}
		playerAnim [lookForwardAnimName].weight = forward;
		playerAnim [lookUpAnimName].weight = up;
		playerAnim [lookDownAnimName].weight = down;
		playerAnim [lookForwardAnimName].enabled = true;
		playerAnim [lookUpAnimName].enabled = true;
		playerAnim [lookDownAnimName].enabled = true;
	}

		virtual public IEnumerator DidJump ()
	{
		isJumping = true;
		//Play jump anim
		playerAnim.CrossFade (jumpAnimName, 0.2f);
		// If DidLand clears isJumping during these 0.2 seconds, the fall crossfade is skipped.
		yield return new WaitForSeconds (0.2f);
		if (isJumping)
			playerAnim.CrossFade (fallAnimName, 0.2f);
	}

	virtual public void DidLand ()
	{
		isJumping = false;
		isFalling = false;
	}

	virtual public void DidGrab ()
	{
		if (!playerAnim.IsPlaying (armCarryIdleAnimName))
			playerAnim.CrossFade (armCarryIdleAnimName, 0.1f);

	}
	
	virtual public void DidThrow ()
	{
		playerAnim.Play (armThrowAnimName);
		playerAnim.Stop (armCarryIdleAnimName);
		// The empty-arm idle is queued to start after the throw finishes.
		playerAnim.CrossFadeQueued (armEmptyIdleAnimName);
	}

	virtual public void DidDie ()
	{
		// Stopping with no name halts every layer, including the face and arms; the death
		// animation then plays over every bone.
		playerAnim.Stop ();
		playerAnim.Play (deadAnimName);
	}
}
