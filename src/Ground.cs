/*
 * Marker component; kittens treat it as ground only when isStatic is set.
 */
using UnityEngine;

[System.Serializable]
public class Ground : MonoBehaviour {
    public bool isStatic = true;
    public virtual void Start() {

    }

    public virtual void Update() {

    }

}
