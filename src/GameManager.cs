/*
 * Plain singleton that holds every registered kitten in a Hashtable keyed by ids it hands out, and
 * every 0.1 seconds of game time runs two passes over them: each kitten first rescans its
 * surroundings, then grounded kittens spread their grounded state to their neighbours. It gets
 * Unity callbacks only through GameManagerUpdateHook, so nothing ticks until a hook exists in the
 * scene. It also throttles cat sounds, counts squishes per tick and supplies an incrementing seed
 * for Random.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GameManager {
	
    /// <summary>
    /// Created when the class loads, so Singleton never returns null.
    /// </summary>
    private static GameManager instance = new GameManager();

    public static GameManager Singleton() {
		return instance;
	}
	
    public GameManagerUpdateHook gameManagerUpdateHook;
    public PlayerController player;

    /// <summary>
    /// Starts far in the past so the first cat sound is not held back by the throttle.
    /// </summary>
    public float lastCatSoundTime = -1000;
    private int currentKittenId;
    private Hashtable kittens = new Hashtable();

    private float timeForNextKittenUpdate;
    private float timeBetweenKittenUpdates = 0.1f;

    private int randomSeed;
    private string levelName;
    private int currentSquishCount;
    public virtual void Update() {
        if (Time.time >= timeForNextKittenUpdate) {
            // Adding a fixed step instead of restarting from Time.time means a late frame runs
            // only one tick, and the schedule catches up over later frames.
            timeForNextKittenUpdate += timeBetweenKittenUpdates;
            currentSquishCount = 0;
            // The passes must run in this order, because the second reads the adjacency tables and
            // static-ground flags that the first has just rebuilt for every kitten.
            foreach (DictionaryEntry pair in kittens) {
                Kitten kitten = (Kitten)pair.Value;
                kitten.UpdateGroundingAndAdjacentKittens();
            }

            foreach (DictionaryEntry pair in kittens) {
                Kitten kitten = (Kitten)pair.Value;
                kitten.UpdateGroundedKittens();
            }

            // This is checked on each tick, so while the table stays empty the coroutine is
            // started again every 0.1 seconds.
            if (kittens.Count == 0 && player) {
                player.StartCoroutine(player.LostAllKittens());
            }
        }
    }

    public virtual void LateUpdate() {

    }

    public virtual void FixedUpdate() {

    }

    public virtual void ReloadLevel() {
        if (!string.IsNullOrEmpty(levelName)) {
            LoadLevel(levelName);
        } else {
            Debug.Log("WARNING: attempted to reload level without a stored level name.");
        }
    }

    public virtual void LoadLevel(string aLevelName) {
        // Ids restart at zero and the table is emptied before the scene loads, so kittens in the
        // new scene register afresh.
        currentKittenId = 0;
        kittens.Clear();
        levelName = aLevelName;
        Application.LoadLevel(aLevelName);
    }

    public virtual string LevelName() {
        return levelName;
    }

    public virtual Hashtable KittensTable() {
        return this.kittens;
    }

    public virtual int AddKittenGetId(Kitten aKitten) {
        int theId = currentKittenId;
        currentKittenId++;
        this.kittens.Add(theId, aKitten);
        return theId;
    }

    public virtual void RemoveKittenWithId(int aKittenId) {
        this.kittens.Remove(aKittenId);
    }

    public virtual bool CanAddSquish() {
        // Allows at most five squishes per tick, because Update resets the count.
        return currentSquishCount < 5;
    }

    public virtual void AddSquish() {
        currentSquishCount++;
    }

    public virtual int RandomSeed() {
        // Pre-increment, so successive calls return 1, 2, 3 and so on.
        randomSeed++;
        return randomSeed;
    }

    public virtual bool CanPlayCatSound() {
        // The quiet interval shrinks as the herd grows. With 6 kittens a sound needs 0.5 s since
        // the last one, or 1 s while the player is calling them. With no kittens the division
        // gives infinity, so no sound plays.
        float theTime = Time.time - this.lastCatSoundTime;
        float theKittenCount = this.kittens.Count;
        if (!player.IsCallingKittens()) {
            return theTime > 3 / theKittenCount;
        } else {
            return theTime > 6 / theKittenCount;
        }
    }
}
