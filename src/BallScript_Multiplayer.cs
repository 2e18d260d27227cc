/*
 * Drives a networked bowling ball that only one client can drag and throw. Start decides who
 * controls it: the Player_1 ball answers the mouse only on the Photon master client, and the
 * Player_2 ball only on the other client. While the ball is dragged, Update moves it to where the
 * cursor ray meets the scene, and releasing the mouse throws it once with Force. Activate and
 * DeActivate run on every client through RPCs. They place the ball at fixed spots and switch its
 * collider and physics, and DeActivate also clears the throw flags so the ball can be grabbed
 * again.
 */
using UnityEngine;

public class BallScript_Multiplayer : MonoBehaviour
{
    Rigidbody RB;
    /// <summary>
    /// Applied once per throw in the ball's own local axes, so the throw direction follows the
    /// ball's rotation.
    /// </summary>
    public Vector3 Force;

    BallSound BS;

    public enum BallState
    {
        atEase,
        Grab,
        Release,
    }


    public BallState ballstate;


    public enum WhoesBall
    {
        Player_1,
        Player_2,
    }
   public WhoesBall whoesBall;

    Vector3 Ballposition;
    Vector3 MousePosition;

    Vector3 mouseFarClip, mouseNearClip;
    Vector3 mousePosFar, mousePosNear;

    /// <summary>
    /// True after ResetBall and false once thrown, so the ball stops following the cursor after
    /// release until the next DeActivate.
    /// </summary>
    bool CanGrab;
    bool IsControllable;

    public bool BallThrown;

    // Start is called before the first frame update
    void Start()
    {
        BS = GetComponent<BallSound>();

        RB = GetComponent<Rigidbody>();

        DeActivateBall();

        ballstate = BallState.atEase;


        if (whoesBall == WhoesBall.Player_1)
        {
            if (PhotonNetwork.isMasterClient)
            {
                IsControllable = true;
            }
            else
            {
                IsControllable = false;
            }
        }
        else if(whoesBall == WhoesBall.Player_2)
        {
            if (!PhotonNetwork.isMasterClient)
            {
                IsControllable = true;
            }
            else
            {
                IsControllable = false;
            }
        }
        ResetBall();
        DeActivateBall();
    }

    // Update is called once per frame
    void Update()
    {
        if (ballstate == BallState.Grab && CanGrab)
        {

            GrabeTheBall();


        }

    }


    void GrabeTheBall()
    {
        // The same cursor pixel at the near and far clip distances gives two world points, and the
        // ray between them runs from the camera through the cursor into the scene.
        mouseFarClip = new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.farClipPlane);
        mouseNearClip = new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.nearClipPlane);


        mousePosFar = Camera.main.ScreenToWorldPoint(mouseFarClip);
        mousePosNear = Camera.main.ScreenToWorldPoint(mouseNearClip);

        Debug.DrawRay(mousePosNear, mousePosFar - mousePosNear, Color.red);

        Ray r = new Ray(mousePosNear, mousePosFar - mousePosNear);

        RaycastHit hit;


        // The ray only reaches 8 units from the near point; on a miss the ball keeps its position
        // but still becomes kinematic.
        if (Physics.Raycast(r, out hit, 8f))
        {

            transform.position = new Vector3(hit.point.x, 0.4f, hit.point.z);
        }

        RB.isKinematic = true;
    }

    public void ReleaseTheBall()
    {
        if (!BallThrown)
        {
            // Sound plays only when the stored setting is exactly 1; an unset key reads as 0 and
            // stays silent.
            if (PlayerPrefs.GetInt("Sound_Volume") == 1)
            {
                BS.PlayReleaseSound();
            }

            BallThrown = true;

            CanGrab = false;
            RB.isKinematic = false;

            // Kinematic is cleared first, since force added to a kinematic body has no effect.
            RB.AddRelativeForce(Force);
        }
    }

    void OnMouseDrag()
    {
      if(IsControllable)  ballstate = BallState.Grab;
    }

    void OnMouseUp()
    {
        if (IsControllable)
        {
            ballstate = BallState.Release;
            ReleaseTheBall();
        }

    }

    void ResetBall()
    {
        CanGrab = true;
        BallThrown = false;
    }


    public void ActivateBall()
    {
        // PhotonTargets.All includes the sender, so the caller's own copy is moved as well.
        GetComponent<PhotonView>().RPC("Activate", PhotonTargets.All);
    }

    public void DeActivateBall()
    {
        GetComponent<PhotonView>().RPC("DeActivate", PhotonTargets.All);
    }


    [PunRPC]
    void Activate()
    {
        transform.position = new Vector3(-3.98f, 0.513f, -0.34f);

        transform.eulerAngles = Vector3.zero;
        GetComponent<SphereCollider>().enabled = true;
        GetComponent<Rigidbody>().isKinematic = false;
    }

    [PunRPC]
    void DeActivate()
    {
        ResetBall();

        GetComponent<Rigidbody>().isKinematic = true;
        GetComponent<SphereCollider>().enabled = false;

        if (whoesBall == WhoesBall.Player_1)
        {
            transform.position = new Vector3(-8.15f, 0.87f, 0.154f);
            transform.eulerAngles = Vector3.zero;
        }
        else if(whoesBall == WhoesBall.Player_2)
        {
            transform.position = new Vector3(-8.15f, 0.87f, -0.72f);
            transform.eulerAngles = Vector3.zero;
        }

    }
}
