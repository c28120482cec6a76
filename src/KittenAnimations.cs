/*
 * Plays a blink clip on the model's Animation at random intervals between minTimeBetweenBlinks and
 * maxTimeBetweenBlinks, and plays the damaged clip when TookDamage is called. Start sets the idle
 * clip to loop.
 */
using UnityEngine;

[System.Serializable]
public class KittenAnimations : MonoBehaviour {
    public string idleAnimName;
    public string blinkAnimName;
    public string damagedAnimName;
    public GameObject kittenModel;
    public float maxTimeBetweenBlinks = 10;
    public float minTimeBetweenBlinks = 1;
    private Animation kittenAnims;
    private float lastBlinkTime;
    private float timeToNextBlink = 1;
    public virtual void Start() {
        kittenAnims = (Animation)kittenModel.GetComponent(typeof(Animation));
        RefreshTimeToNextBlink();
        if (!kittenAnims) {
            Debug.Log("WARNING: no kitten anims found.");
        } else {
            kittenAnims[idleAnimName].wrapMode = WrapMode.Loop;
        }
    }

    public virtual void Update() {
        if (kittenAnims && Time.time - lastBlinkTime > timeToNextBlink) {
            kittenAnims.Play(blinkAnimName);
            lastBlinkTime = Time.time;
            RefreshTimeToNextBlink();
        }
    }

    public virtual void RefreshTimeToNextBlink() {
        // Reseeds Random from GameManager's shared counter before each draw, so each interval
        // depends on how many seeds have been handed out so far.
        Random.seed = GameManager.Singleton().RandomSeed();
        timeToNextBlink = Random.Range(minTimeBetweenBlinks, maxTimeBetweenBlinks);
    }

    public virtual void TookDamage() {
        if (kittenAnims)
            kittenAnims.Play(damagedAnimName);
    }
}
