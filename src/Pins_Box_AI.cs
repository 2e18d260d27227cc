/*
 * In the AI match, a ball entering the pin area ends the round in AI_Multiplayer at once and is
 * destroyed one second later. The check in the coroutine skips the destroy if the collider is
 * already gone by then.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pins_Box_AI : MonoBehaviour {

    void OnTriggerEnter(Collider col)
    {
        if(col.gameObject.tag=="Ball")
        {
            AI_Multiplayer.instance.RoundPlayed();
            StartCoroutine(DactivateBall(col));
        }
    }
    IEnumerator DactivateBall(Collider col)
    {
        yield return new WaitForSeconds(1);
        if(col)
        {
            Destroy(col.gameObject);
        }
        
    }
}
