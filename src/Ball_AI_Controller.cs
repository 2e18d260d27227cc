/*
 * Throws the opponent's ball without input: after 1 second it disables BallScript, keeps the body
 * kinematic and eases the ball toward positions picked at random from objects tagged
 * AI_Ball_LerpPos, and 3 seconds later it throws it once through BallScript.ReleaseTheBall. The
 * state actions in Update stop once AI_Multiplayer.instance.gameover is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ball_AI_Controller : MonoBehaviour
{
    BallScript Ball_Control;
    BallSound BS;
    public enum Ai_States
    {
        Neutral,
        Grabing,
        Releasing,
    }

    public Ai_States aiState;

    public bool Released;

    public GameObject[] Poses;

    public float MoveSpeed;
    public Vector3 TargetPos;

    public Vector3 BallPos_1;
    public Vector3 BallPos_2;
    bool posSet;

    // Start is called before the first frame update
    void Start()
    {
        BS = GetComponent<BallSound>();
        Poses = GameObject.FindGameObjectsWithTag("AI_Ball_LerpPos");
        aiState = Ai_States.Neutral;
        Ball_Control = GetComponent<BallScript>();

        StartCoroutine(GrabBall_AI());
    }

    // Update is called once per frame
    void Update()
    {
        if (!(AI_Multiplayer.instance.gameover))
        {
            switch (aiState)
            {
                    case Ai_States.Neutral:

                    break;
                    case Ai_States.Grabing:

                    Ball_Control.enabled = false;
                    GetComponent<Rigidbody>().isKinematic = true;

                    //Lerp position towards a randomly chosen pose
                    MoveRandom();

                    break;
                    case Ai_States.Releasing:

                    // Released limits the throw to one; ReleaseTheBall turns physics back on.
                    if (!Released)
                    {
                        Released = true;
                        Ball_Control.ReleaseTheBall();
                        BS.PlayReleaseSound();
                    }

                    
                    break;
            }
        }
        // Started every frame, but the posSet flag lets a new target be picked at most once per
        // second.
        StartCoroutine(SetTargetPos());
    }

    void MoveRandom()
    {
        // Each frame covers a share of the remaining gap equal to Time.deltaTime * MoveSpeed; with
        // MoveSpeed 2 at 60 frames per second that is about 3.3 percent.
        transform.position = Vector3.Lerp(transform.position, TargetPos, Time.deltaTime * MoveSpeed);
    }

    IEnumerator GrabBall_AI()
    {
        yield return new WaitForSeconds(1);
        aiState = Ai_States.Grabing;

        StartCoroutine(ReleaseBall_AI());
    }

    IEnumerator ReleaseBall_AI()
    {
        yield return new WaitForSeconds(3);
        aiState = Ai_States.Releasing;

    }

    IEnumerator SetTargetPos()
    {
        if (!(posSet))
        {
            posSet = true;
            TargetPos = GetRandomPosition();
            yield return new WaitForSeconds(1);
            posSet = false;
        }

    }

    Vector3 GetRandomPosition()
    {
        // With no tagged objects Poses is empty and this index throws.
        Vector3 RandomPos = Poses[Random.Range(0, Poses.Length)].transform.position;
        return RandomPos;
    }
}
