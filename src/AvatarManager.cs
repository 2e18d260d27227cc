using UnityEngine;
using UnityEngine.UI;

public class AvatarManager : MonoBehaviour
{
    public Sprite[] avatars;
    public GameObject SelectAvatar_Panel;
    
    Image img;
    public Text PlayerNameText;
    int SelectedAvatar;
    // Start is called before the first frame update
    void Start()
    {
        PlayerNameText.text = PlayerPrefs.GetString("PlayerNickName");

        if (!PlayerPrefs.HasKey("SelectedAvatar"))
        {
            PlayerPrefs.SetInt("SelectedAvatar", Random.Range(1, avatars.Length + 1));
        }

        img = GetComponent<Image>();
        // Simulate the Update void with InvokeRepeating so it doesn't need to be in the update all the time
        InvokeRepeating("DisplayAvatar", 0, 0.5f);
    }

    void DisplayAvatar()
    {
        SelectedAvatar = PlayerPrefs.GetInt("SelectedAvatar") - 1;
        img.sprite = avatars[SelectedAvatar];
    }

    public void SelectNewAvatar()
    {
        SelectAvatar_Panel.SetActive(true);
    }

}
