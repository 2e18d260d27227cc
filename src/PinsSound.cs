using UnityEngine;

public class PinsSound : MonoBehaviour {

    AudioSource AC;
	void Start () {
        AC = GetComponent<AudioSource>();
	}

    /// <summary>
    /// The pin's AudioSource plays its hit clip, only when the sound setting is exactly 1.
    /// </summary>
    public void PlayHitSound()
    {
        if (PlayerPrefs.GetInt("Sound_Volume") == 1)
        {
            AC.Play();
        }
    }
}
