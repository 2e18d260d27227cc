/*
 * Lets the player drag a ball with the mouse and throw it with a fixed relative force on release,
 * while a ball marked IsAi skips all mouse handling and is thrown by Ball_AI_Controller calling
 * ReleaseTheBall. OnMouseDrag sets the Grab state, Update then moves the ball under the cursor
 * while CanGrab holds, and OnMouseUp releases it.
 */
using UnityEngine;

public class BallScript : MonoBehaviour
{
    public enum BallState
    {
        atEase,
        Grab,
        Release,
    }

    Rigidbody RB;
    BallSound BS;
    public Vector3 Force;
    public bool IsAi;
    public BallState ballstate;

    Transform child;

    bool isroaling;
    // Variables
    Vector3 Ballposition;
    private Vector3 MousePosition;
    Vector3 mouseFarClip;
    Vector3 mouseNearClip;
    Vector3 mousePosFar;
    Vector3 mousePosNear;
    bool CanGrab;
    bool BallThrown;
    // Start is called before the first frame update
    void Start()
    {
        child = transform.GetChild(0);
        BS = GetComponent<BallSound>();
        RB = GetComponent<Rigidbody>();
        ballstate = BallState.atEase;
        ResetBall();
    }

    // Update is called once per frame
    void Update()
    {
        if (!IsAi)
        {
            if (ballstate == BallState.Grab && CanGrab)
            {
                GrabeTheBall();
            }
        }

        //Roll the Ball
        if(isroaling)
        {
            // Only the child mesh turns, at 300 degrees per second about its X axis; the
            // Rigidbody's own rotation is left as it is.
            child.Rotate(300 * Time.deltaTime, 0, 0);
        }

    }
    void GrabeTheBall()
    {
        // Builds a ray from the cursor's point on the camera's near plane through its point on the
        // far plane.
        mouseFarClip = new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.farClipPlane);
        mouseNearClip = new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.nearClipPlane);
        mousePosFar = Camera.main.ScreenToWorldPoint(mouseFarClip);
        mousePosNear = Camera.main.ScreenToWorldPoint(mouseNearClip);
        Debug.DrawRay(mousePosNear, mousePosFar - mousePosNear, Color.red);
        Ray mouseray = new Ray(mousePosNear, mousePosFar - mousePosNear);
        RaycastHit HitPos;
        // Hits closer than 8 units move the ball to the hit point at a fixed height of 0.4; the
        // body is kinematic while held so physics does not move it.
        if (Physics.Raycast(mouseray, out HitPos, 8))
        {
            transform.position = new Vector3(HitPos.point.x, 0.4f, HitPos.point.z);
        }
        RB.isKinematic = true;

    }
    public void ReleaseTheBall()
    {
        // BallThrown makes the throw happen once per ball, and clearing CanGrab stops later drags
        // from moving it.
        if (!(BallThrown))
        {
            BallThrown = true;
            CanGrab = false;
            RB.isKinematic = false;
            RB.AddRelativeForce(Force);
            BS.PlayReleaseSound();
            isroaling = true;
        }
    }

    private void OnMouseDrag()
    {
        if (!IsAi)
            ballstate = BallState.Grab;
    }
    private void OnMouseUp()
    {
        if (!IsAi)
        {
            ballstate = BallState.Release;
            ReleaseTheBall();
        }

    }
    void ResetBall()
    {
        // Start calls this, so the ball begins at this fixed position whatever position it was
        // instantiated at.
        transform.position = new Vector3(-3.98f, 0.513f, -0.34f);
        CanGrab = true;
        BallThrown = false;
    }
}
