/*
 * Spawns CheerSoundPrefab when Sound_Volume is 1, and removes its own object when
 * DestroyAnimatingText is called.
 */
using UnityEngine;

public class AnimatingText : MonoBehaviour
{

    public GameObject CheerSoundPrefab;
    // Start is called before the first frame update
    void Start()
    {
        if(PlayerPrefs.GetInt("Sound_Volume")==1)
        {
            if (CheerSoundPrefab)
            {
                Instantiate(CheerSoundPrefab);
            }
        }

    }

    public void DestroyAnimatingText()
    {
        Destroy(gameObject);
    }
}
