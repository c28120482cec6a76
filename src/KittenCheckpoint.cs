/*
 * Trigger zone that counts distinct kittens reaching it, whether they arrive on their own or are
 * carried by the player. It shows the tally as count/max, grows a marker object as the count
 * rises, and awards one star once enough kittens are counted. Ids are stored so a kitten that
 * enters again is not counted twice.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class KittenCheckpoint : MonoBehaviour {
    public int maxKittens = 10;
    public TextMesh kittenCountText;
    public GameObject scaleOnCountObject;
    public float maxScale = 2;
    public float starLimit = 0.5f;
    public Renderer starRenderer;
    private AudioSource audioSrc;
    private Vector3 originalScale;
    private Hashtable countedKittenIds = new Hashtable();
    private int kittenCount;
    private bool gaveStar;

    public virtual void Start() {
        audioSrc = (AudioSource)GetComponent(typeof(AudioSource));
        originalScale = scaleOnCountObject.transform.localScale;
        starRenderer.enabled = false;
        // Shows 0/max and the original scale before any kitten arrives.
        UpdateForKittenCount();
    }

    public virtual void Update() {

    }

    public virtual void OnTriggerEnter(Collider aCollider) {
        Kitten theKitten = (Kitten)aCollider.gameObject.GetComponent(typeof(Kitten));
        if (!theKitten) {
            PlayerController thePlayer = (PlayerController)aCollider.gameObject.GetComponent(typeof(PlayerController));
            // A held kitten has had its collider destroyed, so it is counted through the player
            // carrying it.
            if (thePlayer) {
                theKitten = thePlayer.GrabbedKitten();
            }
        }
        if (theKitten && !countedKittenIds.ContainsKey(theKitten.Id())) {
            countedKittenIds.Add(theKitten.Id(), theKitten.Id());
            kittenCount++;
            audioSrc.Play();
            UpdateForKittenCount();
            // With maxKittens at 10 and starLimit at 0.5, the star comes with the fifth kitten,
            // and only once.
            if (!gaveStar && kittenCount >= starLimit * maxKittens) {
                gaveStar = true;
                GameManager.Singleton().player.GiveStar();
                starRenderer.enabled = true;
            }
        }
    }

    public virtual void UpdateForKittenCount() {
        string theText = "" + kittenCount + "/" + maxKittens;
        kittenCountText.text = theText;
        float theCounted = kittenCount;
        float theMax = maxKittens;
        float thePercent = theCounted / theMax;
        if (thePercent > 1) {
            thePercent = 1;
        }
        // Scales linearly from 1 at zero kittens up to maxScale at maxKittens and stays capped
        // there: with maxScale at 2 and 3 of 10 counted, the object is 1.3 times its original
        // size.
        float theScale = 1 + (maxScale - 1) * thePercent;
        scaleOnCountObject.transform.localScale = theScale * originalScale;
    }
}
