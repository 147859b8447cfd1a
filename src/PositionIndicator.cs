/*
 * Tracks whether this object was clicked or entered by any trigger collider, and hides the
 * position indicator when the Player enters.
 */
using UnityEngine;

public class PositionIndicator : MonoBehaviour {

    public bool hasTouched;
    public bool hasEntered;

    void Start() {

    }

    public void Reset() {
        hasTouched = hasEntered = false;
    }

    void OnMouseDown() {
        hasTouched = true;
    }


    void OnTriggerEnter(Collider other) {
        // Set for any collider, before the tag check.
        hasEntered = true;
        if (other.tag.Equals("Player")) {
            UIManager.Instance.HidePositionIndicator();
        }
    }
}
