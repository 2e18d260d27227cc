/*
 * Plays a rolling sound when a released ball touches a surface tagged "Lane", and a one-shot
 * release clip on request, each only while Sound_Volume is 1. The collision handler decides which
 * "released" flag to trust from the controller component the ball carries.
 */
using UnityEngine;

public class BallSound : MonoBehaviour {

    AudioSource AC;
    public AudioClip ReleaseSound;
	void Start () {
        AC = GetComponent<AudioSource>();
	}
	
	void Update () {
	}
    void OnCollisionEnter(Collision col)
    {
        // Branches are tried in order: BallScript without an AI controller, then any AI
        // controller, then the multiplayer script, so the multiplayer branch runs only when
        // neither BallScript nor Ball_AI_Controller is present.
        if(GetComponent<BallScript>()&&!GetComponent<Ball_AI_Controller>())
        {
            if(col.collider.gameObject.tag=="Lane"&& GetComponent<BallScript>().ballstate == BallScript.BallState.Release)
            {
                if(PlayerPrefs.GetInt("Sound_Volume")==1)
                {
                    AC.Play();
                }
                
                Debug.Log(" Rolling Sound On");
            }
        }
        else if(GetComponent<Ball_AI_Controller>())
        {
            if(col.collider.gameObject.tag=="Lane" && GetComponent<Ball_AI_Controller>().Released)
            {
                if (PlayerPrefs.GetInt("Sound_Volume") == 1)
                {
                    AC.Play();
                }
                
                Debug.Log(" Rolling Sound On AI");
            }
        }

        else if(GetComponent<BallScript_Multiplayer>())
        {
            if(col.collider.gameObject.tag == "Lane"&& GetComponent<BallScript_Multiplayer>().BallThrown)
            {
                if (PlayerPrefs.GetInt("Sound_Volume") == 1)
                {
                    AC.Play();
                }
                
                Debug.Log(" Rolling Sound On");
            }
        }
    }
    /// <summary>
    /// PlayOneShot layers the release clip over whatever the source is playing instead of replacing
    /// it.
    /// </summary>
    public void PlayReleaseSound()
    {
        if (PlayerPrefs.GetInt("Sound_Volume") == 1)//On
        {
            AC.PlayOneShot(ReleaseSound);
        }
    }
}
