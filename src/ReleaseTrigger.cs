/*
 * Releases any ball that enters this trigger by calling ReleaseTheBall on its single-player or
 * multiplayer ball script, and on both if both are present.
 */
using UnityEngine;

public class ReleaseTrigger : MonoBehaviour {

    void OnTriggerEnter(Collider coll)
    {
        if (coll.GetComponent<BallScript>())
        {
            coll.GetComponent<BallScript>().ReleaseTheBall();
        }
        if (coll.GetComponent<BallScript_Multiplayer>())
        {
            coll.GetComponent<BallScript_Multiplayer>().ReleaseTheBall();
        }

    }
}
