/*
 * After a two-second wait, hands this object's rigidbody to physics and enables the assigned ball
 * controller only on the client whose PhotonView is its own.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnableScripts : MonoBehaviour
{

    public BallScript_Multiplayer BallController;
    Rigidbody RB;



    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(SetThings());
    }

    IEnumerator SetThings()
    {
        yield return new WaitForSeconds(2);

        RB = GetComponent<Rigidbody>();
        RB.isKinematic = false;
        if (GetComponent<PhotonView>().isMine)
        {


            BallController.enabled = true;

        }

    }




}
