/*
 * In Photon matches, a ball entering the pin area while IsEnabled is set ends the round in
 * GameManagerMultiplayer. One second later its BallScript_Multiplayer is told to deactivate, so
 * every ball reaching here must carry that component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Pins_Box_Multiplayer : MonoBehaviour {
    public PhotonView pw;
    public bool IsEnabled;

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Ball" && IsEnabled)
        {
            GameManagerMultiplayer.instance.RoundPlayed();
            StartCoroutine(DactivateBall(col));
        }
    }
    IEnumerator DactivateBall(Collider col)
    {
        yield return new WaitForSeconds(1);
        col.GetComponent<BallScript_Multiplayer>().DeActivateBall();
        
    }
}
