/*
 * Sets the attached Image to the player's saved avatar, converting the one-based SelectedAvatar to
 * an index, or to a random avatar when IsAI is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePlayAvatar_SP : MonoBehaviour {
    public Sprite[] Avatars;
    public bool IsAI;
    Image img;
    int SelectedAvatar;
	void Start () {
        img = GetComponent<Image>();

        if (!IsAI)
        {
            SelectedAvatar = PlayerPrefs.GetInt("SelectedAvatar") - 1;
            img.sprite = Avatars[SelectedAvatar];
        }
        else
        {
            // The int overload of Random.Range excludes the upper bound, so any index from 0 to
            // Avatars.Length - 1 can come up.
            SelectedAvatar = Random.Range(0, Avatars.Length);
            img.sprite = Avatars[SelectedAvatar];
        }

	}
	
}
