/*
 * When a ball enters the pin area, destroys the ball two seconds later and tells the round manager
 * the throw is over: GameManagerMultiplayer in build index 3, otherwise GameManager.
 */
using UnityEngine;

public class PinsBox : MonoBehaviour {

    void OnTriggerEnter (Collider col)
    {
        if(col.gameObject.tag == "Ball")
        {
            if (Application.loadedLevel == 3)//multiplayer level
            {
                Destroy(col.gameObject,2);
                GameManagerMultiplayer.instance.RoundPlayed();
            }
            else
            {
                Destroy(col.gameObject, 2);
                GameManager.instance.RoundPlayed();
            }
        }
}

    
}
