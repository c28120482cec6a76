/*
 * Forwards Unity's frame and physics callbacks to the GameManager singleton, a plain class that
 * cannot receive them itself, and registers itself there on Start.
 */
using UnityEngine;

[System.Serializable]
public class GameManagerUpdateHook : MonoBehaviour {
    public virtual void Start() {
        GameManager.Singleton().gameManagerUpdateHook = this;
    }

    public virtual void Update() {
        GameManager.Singleton().Update();
    }

    public virtual void LateUpdate() {
        GameManager.Singleton().LateUpdate();
    }

    public virtual void FixedUpdate() {
        GameManager.Singleton().FixedUpdate();
    }

}
