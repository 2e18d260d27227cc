/*
 * Turns the attached AudioSource on only while the saved Sound_Volume equals 1, checking every
 * frame so a menu toggle takes effect at once.
 */
using UnityEngine;

public class BGM : MonoBehaviour {

    AudioSource AC;
	void Start () {
        AC = GetComponent<AudioSource>();
	}
	
	void Update () {
		if(PlayerPrefs.GetInt("Sound_Volume")==1)
        {
            AC.enabled = true;
        }
        else
        {
            AC.enabled = false;
        }
	}
}
