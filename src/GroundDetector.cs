/*
 * Each physics step, sets onGround when any collider with a Ground component overlaps a sphere of
 * detectionRadius around this object. If squishKittens is on, it also squishes each such collider
 * that carries a Kitten.
 */
using UnityEngine;

[System.Serializable]
public class GroundDetector : MonoBehaviour {
    public float detectionRadius = 0.1f;
    public bool onGround = false;
    public bool squishKittens = true;

    public virtual void FixedUpdate() {
        var theColliders = Physics.OverlapSphere(transform.position, detectionRadius);
        onGround = false;
        foreach (var theCollider in theColliders) {
            if (theCollider.GetComponent(typeof(Ground))) {
                onGround = true;
                if (squishKittens) {
                    Kitten theKitten = (Kitten)theCollider.GetComponent(typeof(Kitten));
                    if (theKitten) {
                        theKitten.SquishFromGroundDetector(this);
                    }
                }
            }
        }
    }

}
