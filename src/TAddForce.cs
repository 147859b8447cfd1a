/*
 * Applies one 2D impulse of force on the next physics step each time impluseNow is set, then
 * clears the flag.
 */
using UnityEngine;

public class TAddForce : MonoBehaviour
{
    public Vector2 force;
    public bool impluseNow = false;

	void Start () {
    }
	
    void FixedUpdate()
    {
        if(impluseNow)
        {
            impluseNow = false;
            GetComponent<Rigidbody2D>().AddForce(force, ForceMode2D.Impulse);
        }
    }
}
