/*
 * Detects a fallen pin in Photon matches: the first Ground contact reports one pin to
 * GameManagerMultiplayer and plays the hit sound on every client. Only the client that owns the
 * parent's PhotonView removes it, two seconds later, because PhotonNetwork.Destroy removes it for
 * everyone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PinTrigger_Multiplayer : MonoBehaviour
{
    GameObject ParentGameobject;
    bool Droped;
    public PinsSound PS;

    void Start()
    {
        Droped = false;
        ParentGameobject = transform.parent.gameObject;
    }

    void Update()
    {
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Ground" && !Droped)
        {
            Droped = true;

            GameManagerMultiplayer.instance.DownPins(1);
            if (ParentGameobject.GetComponent<PhotonView>().isMine)
            {
                StartCoroutine(DestroyPins());
            }
            PS.PlayHitSound();
        }
    }
    IEnumerator DestroyPins()
    {
        yield return new WaitForSeconds(2);
        PhotonNetwork.Destroy(ParentGameobject);

    }
}
