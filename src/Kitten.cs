/*
 * Drives one kitten, a rigidbody that freezes in place (turns kinematic) once it is grounded,
 * either by touching static Ground or through a chain of adjacent grounded kittens. GameManager's
 * tick calls UpdateGroundingAndAdjacentKittens on every kitten and then UpdateGroundedKittens, and
 * FixedUpdate acts on the result. Grabbing destroys the rigidbody and collider, glides the kitten
 * to the grabbing transform and parents it there. Throwing rebuilds physics from values cached in
 * Start and launches the kitten. A thrown kitten damages the enemies it hits. Damage tints and
 * briefly shocks the kitten, and at zero health destroys it and removes it from GameManager's
 * table.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(ModelSquisher))]
[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(Highlightable))]
public class Kitten : MonoBehaviour {
    public GameObject thrownEffect;
    public AudioClip[] catSounds;
    public float moveForce = 20;
    public float adjacentKittenSearchRadius = 1.5f;
    public float timeToStartClinging = 2f;
    public float delayTilThrowable = 0.2f;
    public float shockTimeOnHit = 2f;
    public Color[] damageColors;
    public int maxHealth = 2;
    public GameObject deathEffect;

	private KittenAnimations kittenAnims;
    private Highlightable highlightable;
    private ModelSquisher squisher;
    /// <summary>
    /// Cached in Start so ActivatePhysics can rebuild the rigidbody and collider that
    /// DeactivatePhysics destroys.
    /// </summary>
    private float originalMass;
    private float originalColliderRadius;
    private float originalDrag;
    private float originalAngularDrag;
    private bool isGrabbable = true;
    private bool isThrowable = true;
    /// <summary>
    /// The detector currently squishing this kitten. Update clears it once the kitten leaves the
    /// detector's reach, and until then other detectors are ignored.
    /// </summary>
    private GroundDetector squishingGroundDetector;
    private AudioSource audioSource;
    private bool isThrown;
    private bool isShocked;

    private int id;

    /// <summary>
    /// Holds the non-grabbed kittens within adjacentKittenSearchRadius, keyed by Id and rebuilt on
    /// every GameManager tick.
    /// </summary>
    private Hashtable adjacentKittensTable = new Hashtable();
    private Hashtable kittenHingesTable = new Hashtable();

    private Transform followedTransform;

    /// <summary>
    /// Only a neighbour sets this, during UpdateGroundedKittens, after
    /// UpdateGroundingAndAdjacentKittens has cleared it.
    /// </summary>
    private bool isOnGroundedKitten;
    private bool isOnGround;
    /// <summary>
    /// Grounded state from the previous tick, so that squishes fire only when a kitten first
    /// becomes grounded.
    /// </summary>
    private bool wasGrounded;
    private bool shouldCling;
    /// <summary>
    /// Clinging resumes timeToStartClinging seconds after this time; Start sets it too, so a new
    /// kitten also waits.
    /// </summary>
    private float stoppedClingingTime;

    private Transform grabbedByTransform;
    private bool isFlyingToGrabbedByTransform;
    private float flyToGrabStartTime = -1000;
    private Vector3 flyToGrabStartPos;

    private int health;

    private float unshockTime = -1000;

    public virtual void Start() {
        stoppedClingingTime = Time.time;
        audioSource = (AudioSource)GetComponent(typeof(AudioSource));
        health = maxHealth;
        kittenAnims = (KittenAnimations)GetComponent(typeof(KittenAnimations));
        highlightable = (Highlightable)GetComponent(typeof(Highlightable));
        squisher = (ModelSquisher)GetComponent(typeof(ModelSquisher));
        originalMass = rigidbody.mass;
        originalDrag = rigidbody.drag;
        originalAngularDrag = rigidbody.angularDrag;
        // Registers with GameManager, which keeps the kitten in its tick table until Die removes
        // it.
        id = GameManager.Singleton().AddKittenGetId(this);
        SphereCollider theCollider = (SphereCollider)GetComponent(typeof(SphereCollider));
        if (theCollider) {
            originalColliderRadius = theCollider.radius;
        }
    }

    public virtual void Update() {
        // The shock ends once unshockTime has passed; while shocked, FixedUpdate will not freeze
        // the kitten.
        if (isShocked && Time.time > unshockTime) {
            isShocked = false;
        }
        if (squishingGroundDetector) {
            float theDistanceToGroundDetector = Vector3.Distance(squishingGroundDetector.transform.position, this.transform.position);
            float theExpandedDetectionRadius = squishingGroundDetector.detectionRadius;
            if (this.collider) {
                SphereCollider theCollider = (SphereCollider)this.collider;
                // The release distance is the detector radius plus the scaled sphere radius: a
                // radius of 0.1, a sphere of 0.5 and a scale of 2 give 1.1.
                theExpandedDetectionRadius += theCollider.radius * this.transform.lossyScale.x;
            }
            // With no collider, as while the kitten is held, the squish is released at once.
            if (!this.collider || theDistanceToGroundDetector > theExpandedDetectionRadius) {
                squisher.StartUnsquish();
                squishingGroundDetector = null;
            }
        }

        if (isFlyingToGrabbedByTransform && grabbedByTransform) {
            float theTimeSinceFlyingStarted = Time.time - flyToGrabStartTime;
            // After delayTilThrowable seconds the glide ends by snapping to the grab point and
            // parenting to it, the same delay after which GrabbedByTransform makes the kitten
            // throwable.
            if (theTimeSinceFlyingStarted >= delayTilThrowable) {
                isFlyingToGrabbedByTransform = false;
                transform.position = grabbedByTransform.position;
                transform.parent = grabbedByTransform;
                transform.rotation = Quaternion.identity;
            } else {
                Vector3 theDifference = grabbedByTransform.position - flyToGrabStartPos;
                // Linear glide from the start point toward the current grab point: with
                // delayTilThrowable at 0.2, the kitten is halfway there at 0.1 s.
                Vector3 theGoalPos = theDifference * (theTimeSinceFlyingStarted / delayTilThrowable) + flyToGrabStartPos;
                transform.position = theGoalPos;
            }
        }

        // While held, rotation is reset every frame, and once the glide is over the position is
        // pinned to the grab point.
        if (grabbedByTransform) {
            transform.rotation = Quaternion.identity;
            if (!isFlyingToGrabbedByTransform) {
                transform.position = grabbedByTransform.position;
            }
        }
    }

    public virtual void FixedUpdate() {
        // There is no rigidbody while the kitten is held, because DeactivatePhysics destroyed it.
        if (!rigidbody) {
            return;
        }
        {
            // Keeps the kitten on the z = 0 play plane.
            var pos = transform.position; pos.z = 0; transform.position = pos; 
        }
        if (!shouldCling && Time.time - stoppedClingingTime > timeToStartClinging) {
            shouldCling = true;
        }

        // A following kitten never reaches the freezing branch below, so it stays dynamic. It is
        // pushed with a constant moveForce toward its target only while grounded and more than one
        // unit away.
        if (followedTransform) {
            shouldCling = true;
            if (IsGrounded()) {
                Vector3 theDifference = followedTransform.position - transform.position;
                if (theDifference.magnitude > 1) {
                    rigidbody.AddForce(moveForce * theDifference.normalized);
                }
            }
        } else if (!IsGrounded()) {
            // Once support is lost, a frozen kitten is released and nudged downward so it starts
            // to fall.
            if (rigidbody.isKinematic) {
                rigidbody.isKinematic = false;
                rigidbody.AddForce(Vector3.down * 10);
            }
        } else if (!isShocked && shouldCling && !rigidbody.isKinematic) {
            isGrabbable = true;
            rigidbody.isKinematic = true;
            PlayRandomCatSound();
            isThrown = false;
            ((ParticleEmitter)thrownEffect.GetComponent(typeof(ParticleEmitter))).emit = false;
        }
    }

    public virtual void Die() {
        Instantiate(deathEffect, transform.position, Quaternion.identity);
        // Removing the kitten from GameManager's table takes it out of the ticks and the
        // empty-herd check.
        GameManager.Singleton().RemoveKittenWithId(id);
        Destroy(gameObject);
    }

    public virtual void FollowTransform(Transform aTransform) {
        followedTransform = aTransform;
        if (rigidbody) {
            // Made dynamic so the follow force in FixedUpdate can move it.
            rigidbody.isKinematic = false;
        }
    }

    public virtual void StopClinging() {
        shouldCling = false;
        // Restarts the cling delay, then unfreezes the kitten with a small downward push so it
        // drops.
        stoppedClingingTime = Time.time;
        if (rigidbody) {
            rigidbody.isKinematic = false;
            rigidbody.AddForce(Vector3.down * 10);
        }
    }

    public virtual void StopFollowing() {
        followedTransform = null;
    }

    public virtual bool IsGrabbed() {
        return grabbedByTransform != null;
    }

    /// <summary>
    /// Must run as a coroutine. The kitten loses its physics, glides to the grab point and becomes
    /// throwable only after delayTilThrowable, which matches the length of the glide. The warning
    /// is logged but the grab still goes ahead.
    /// </summary>
    public virtual IEnumerator GrabbedByTransform(Transform aTransform) {
        if (!isGrabbable) {
            Debug.Log("WARNING! grabbed non-grabbable kitten!");
        }
        grabbedByTransform = aTransform;
        isGrabbable = false;
        isThrowable = false;
        DeactivatePhysics();
        Unhighlight();
        StartFlyingToGrabbedByTransform();
        yield return new WaitForSeconds(delayTilThrowable);
        isThrowable = true;
        squisher.StartUnsquish();
    }

    /// <summary>
    /// Coroutine; a kitten that is not yet throwable is left untouched. Physics is rebuilt before
    /// the rigidbody is used, since it was destroyed on grab, and the launch point is the grab
    /// point flattened to z = 0.
    /// </summary>
    public virtual IEnumerator ThrowWithMaxVelocity(Vector3 aVelocity) {
        if (!isThrowable) {
            Debug.Log("WARNING: tried to throw non-throwable kitten!");
            yield break; 
        }
        isThrown = true;
        ((ParticleEmitter)thrownEffect.GetComponent(typeof(ParticleEmitter))).emit = true;
        isGrabbable = false;
        transform.parent = null;
        var theCenteredZPos = grabbedByTransform.position; theCenteredZPos.z = 0;
        grabbedByTransform = null;
        transform.position = theCenteredZPos;
        ActivatePhysics();
        shouldCling = true;
        // The argument is divided by mass, so (10, 5, 0) on a mass of 2 gives a velocity of (5,
        // 2.5, 0) and heavier kittens fly slower.
        rigidbody.velocity = aVelocity / rigidbody.mass;
        rigidbody.isKinematic = false;
        // Spin about z is 40/mass, negative when the throw goes to the right and positive
        // otherwise.
        int theSpinDir = 1;
        if (aVelocity.x > 0) {
            theSpinDir = -1;
        }
        rigidbody.angularVelocity = new Vector3(0,0,40/rigidbody.mass) * theSpinDir;
        yield return new WaitForSeconds(1);
        isGrabbable = true;
    }

    public virtual void Highlight() {
        highlightable.Highlight();
    }

    public virtual void Unhighlight() {
        highlightable.Unhighlight();
    }

    public virtual bool IsGrabbable() {
        return isGrabbable;
    }

    public virtual bool IsThrowable() {
        return isThrowable;
    }

    public virtual int Id() {
        return id;
    }

    /// <summary>
    /// Grounded means resting directly on static Ground or being supported by a grounded neighbour.
    /// </summary>
    public virtual bool IsGrounded() {
        return isOnGround || isOnGroundedKitten;
    }

    public virtual bool WasGrounded() {
        return wasGrounded;
    }

    public virtual void UpdateGroundedKittens() {
        // Flood fill outward from a grounded kitten. Each ungrounded neighbour is marked before
        // the recursion, so it fails this check on any later visit and every kitten is entered at
        // most once per tick, even when the kittens form cycles.
        if (!IsGrounded()) {
            return;
        }

        foreach (DictionaryEntry pair in adjacentKittensTable) {
            Kitten theAdjacentKitten = (Kitten)pair.Value;
            if (!theAdjacentKitten.IsGrounded()) {
                theAdjacentKitten.isOnGroundedKitten = true;
                // Only a kitten that was ungrounded on the previous tick is squished, so kittens
                // already held in a chain are not squished again.
                if (!theAdjacentKitten.WasGrounded()) {
                    theAdjacentKitten.SquishFromObject(this.gameObject);
                }
                theAdjacentKitten.UpdateGroundedKittens();
            }
        }
    }

    public virtual void UpdateGroundingAndAdjacentKittens() {
        // Taken before the flags are cleared; UpdateGroundedKittens sets isOnGroundedKitten again
        // later in the same tick.
        wasGrounded = IsGrounded();
        isOnGround = false;
        isOnGroundedKitten = false;
        adjacentKittensTable.Clear();

        var theColliders = Physics.OverlapSphere(transform.position, adjacentKittenSearchRadius);
        foreach (Collider theCollider in theColliders) {
            Ground theGround = (Ground)theCollider.GetComponent(typeof(Ground));
            // Non-static Ground falls through to the kitten check and does not count as support.
            if (theGround  && theGround.isStatic) {
                isOnGround = true;
            } else {
                Kitten theKitten = (Kitten)theCollider.GetComponent(typeof(Kitten));
                // Grabbed kittens are skipped so that a held kitten cannot link others to the
                // ground.
                if (theKitten && theKitten != this && !theKitten.IsGrabbed()) {
                    adjacentKittensTable.Add(theKitten.Id(), theKitten);
                }
            }
        }

        // isOnGroundedKitten was just cleared, so this fires only on landing on static Ground. The
        // squish comes from the first overlapping collider, whichever that is.
        if (!wasGrounded && IsGrounded() && theColliders.Length > 0) {
            SquishFromObject(theColliders[0].gameObject);
        }
    }

    public virtual void SquishFromGroundDetector(GroundDetector aDetector) {
        if (squishingGroundDetector) {
            return;
        }
        PlayRandomCatSound();
        squishingGroundDetector = aDetector;
        Vector3 theDetectorPos = squishingGroundDetector.transform.position;
        // The squish origin is placed 10 units above the detector.
        theDetectorPos.y = theDetectorPos.y + 10;
        squisher.StartSquishFromPosition(theDetectorPos);
    }

    public virtual void SquishFromObject(GameObject aObject) {
        if (!followedTransform) {
            squisher.AutoSquishFromObject(aObject);
        }
    }

    public virtual void TakeDamage(int aDamage) {
        isThrown = false;
        ((ParticleEmitter)thrownEffect.GetComponent(typeof(ParticleEmitter))).emit = false;
        // With maxHealth at 2, one point of damage leaves 1 and picks damageColors[0]; reaching 0
        // or below kills the kitten instead.
        health -= aDamage;
        // The shock stops FixedUpdate from freezing the kitten for shockTimeOnHit seconds, and the
        // kitten is unfrozen so the hit can knock it loose.
        unshockTime = shockTimeOnHit + Time.time;
        isShocked = true;
        if (rigidbody) {
            rigidbody.isKinematic = false;
        }
        if (health > 0) {
            highlightable.SetNewBaseColor(damageColors[maxHealth - health - 1]);
            kittenAnims.TookDamage();
        } else {
            Die();
        }
    }

    public virtual void OnCollisionEnter(Collision aCollision) {
        // Every contact tries to play a sound, subject to GameManager's throttle.
        PlayRandomCatSound();
        if (!isThrown) {
            return;
        }

        int theDamage = 1;
        // Kittens with a mass above 1 deal 2 damage; others deal 1.
        if (rigidbody && rigidbody.mass > 1) {
            theDamage = 2;
        }
        // Hitting anything other than a kitten ends the thrown state, so a thrown kitten stays
        // dangerous after bouncing off other kittens. The damage for this same collision is still
        // applied below.
        if (!(Kitten)aCollision.gameObject.GetComponent(typeof(Kitten))) {
            isThrown = false;
            ((ParticleEmitter)thrownEffect.GetComponent(typeof(ParticleEmitter))).emit = false;
        }
        FlyingEnemyController theFlyingEnemy = (FlyingEnemyController)aCollision.gameObject.GetComponent(typeof(FlyingEnemyController));
        if (theFlyingEnemy) {
            theFlyingEnemy.TakeDamage(theDamage);
        }

        TankEnemyController theTankEnemy = (TankEnemyController)aCollision.gameObject.GetComponent(typeof(TankEnemyController));
        if (theTankEnemy) {
            theTankEnemy.TakeDamage(theDamage);
        }
    }

    public virtual void PlayRandomCatSound() {
        if (!GameManager.Singleton().CanPlayCatSound()) {
            return;
        }
        GameManager.Singleton().lastCatSoundTime = Time.time;
        // The int overload of Random.Range excludes its maximum, so the index runs from 0 to
        // Length - 1.
        int theMax = catSounds.Length - 1;
        Random.seed = GameManager.Singleton().RandomSeed();
        int theIndex = Random.Range(0, theMax + 1);
        if (theIndex > theMax) {
            theIndex = theMax;
        }
        audioSource.clip = catSounds[theIndex];
        audioSource.Play();
    }

    private void StartFlyingToGrabbedByTransform() {
        isFlyingToGrabbedByTransform = true;
        flyToGrabStartTime = Time.time;
        flyToGrabStartPos = transform.position;
    }


    private void DeactivatePhysics() {
        // Removing both components takes the held kitten out of the physics simulation;
        // FixedUpdate returns early while the rigidbody is absent.
        Rigidbody theRigidbody = (Rigidbody)this.GetComponent(typeof(Rigidbody));
        if (theRigidbody) {
            Destroy(theRigidbody);
        }
        SphereCollider theCollider = (SphereCollider)this.GetComponent(typeof(SphereCollider));
        if (theCollider) {
            Destroy(theCollider);
        }
    }

    private void ActivatePhysics() {
        // Does nothing when a rigidbody already exists, as for a kitten that was never grabbed.
        if (this.rigidbody) {
            return;
        }
        this.gameObject.AddComponent(typeof(Rigidbody));
        this.rigidbody.mass = originalMass;
        this.rigidbody.drag = originalDrag;
        this.rigidbody.angularDrag = originalAngularDrag;
        // Keeps motion in the play plane: no movement along z and rotation only about z.
        this.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;

        // The collider is re-added only when missing, using the radius cached in Start.
        if (this.collider) {
            return;
        }
        SphereCollider theCollider = (SphereCollider)this.gameObject.AddComponent(typeof(SphereCollider));
        theCollider.radius = originalColliderRadius;
    }

}
