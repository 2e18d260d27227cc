/*
 * Saves the clicked avatar's ID in PlayerPrefs as SelectedAvatar, then hides the object two levels
 * up, which closes the picker.
 */
using UnityEngine;
using UnityEngine.UI;

public class AvatarButton : MonoBehaviour {
    public int Avater_ID;
    Button btn;
	void Start () {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Select_Avatar);
	}
	
    void Select_Avatar()
    {
        PlayerPrefs.SetInt("SelectedAvatar", Avater_ID);
        transform.parent.parent.gameObject.SetActive(false);
    }
}
