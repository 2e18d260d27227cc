/*
 * When a ball enters this trigger, moves the main camera to a second viewpoint and opens the frame
 * animation, then after three seconds eases it back to the first viewpoint and resets the round.
 * The build index decides which manager resets: 2 is single-player, 3 is Photon multiplayer and
 * any other is the AI match.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MoveCameraTrigger : MonoBehaviour {
    public Transform CamPosition_1, CamPosition_2;
    public Animator FrameAnimator;
    enum CamStats { defaultPos,MoveFrword,MoveBack };
    CamStats States;
    /// <summary>
    /// Set while a camera sequence runs so repeated ball contacts are ignored until ResetCamera
    /// clears it.
    /// </summary>
    bool CamMovd;
	void Start () {
        States = CamStats.defaultPos;
	}
	
	void Update () {
	    switch(States)
        {
            case CamStats.defaultPos:
                break;

            case CamStats.MoveFrword:
                // Lerping by deltaTime times 10 covers a share of the remaining distance each
                // frame, easing toward the target, while the rotation snaps at once.
                Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, CamPosition_2.position, Time.deltaTime*10);
                Camera.main.transform.rotation = CamPosition_2.rotation;
                break;

            case CamStats.MoveBack:
                // Returns more slowly, at factor 4; the state stays MoveBack until the next
                // trigger, so the camera keeps being pulled to position 1 every frame.
                Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, CamPosition_1.position, Time.deltaTime*4);
                Camera.main.transform.rotation = CamPosition_1.rotation;
                break;
               
        }	
	}
    void OnTriggerEnter(Collider coll)
    {

        if(coll.tag=="Ball"&&!CamMovd)
        {
            CamMovd = true;
            MoveCamera();
        }
    }


    void MoveCamera()
    {
        StartCoroutine(ResetCamera());
        States = CamStats.MoveFrword;
    }

    IEnumerator ResetCamera()
    {
        // Sets the frame animator's Open flag before the three-second wait.
        FrameAnimator.SetBool("Open", true);
        yield return new WaitForSeconds(3);
        CamMovd = false;

        States = CamStats.MoveBack;
        if (Application.loadedLevel == 2)
        {
            GameManager.instance.ResetRound();
        }
       else if(Application.loadedLevel == 3)
        {
            GameManagerMultiplayer.instance.ResetRound();
        }
       else
        {
            AI_Multiplayer.instance.ResetRound();
        }
    }

}
