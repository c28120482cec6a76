/*
 * Kills the player and any kitten that touches it. Trigger entry and solid contact run the same
 * checks, so it works however its collider is set up, and objects with neither component are
 * ignored.
 */
using UnityEngine;

[System.Serializable]
public class Lava : MonoBehaviour {

    public virtual void OnTriggerEnter(Collider aCollider) {
        PlayerController thePlayerController = (PlayerController)aCollider.gameObject.GetComponent(typeof(PlayerController));
        if (thePlayerController) {
            thePlayerController.DieFromLava();
        }

        Kitten theKitten = (Kitten)aCollider.gameObject.GetComponent(typeof(Kitten));
        if (theKitten) {
            theKitten.Die();
        }
    }

    public virtual void OnCollisionEnter(Collision aCollision) {
        PlayerController thePlayerController = (PlayerController)aCollision.gameObject.GetComponent(typeof(PlayerController));
        if (thePlayerController) {
            thePlayerController.DieFromLava();
        }

        Kitten theKitten = (Kitten)aCollision.gameObject.GetComponent(typeof(Kitten));
        if (theKitten) {
            theKitten.Die();
        }
    }
}
