/*
 * Handles the main menu: loads the single-player scene (build index 2) or the AI scene (index 4),
 * enables the Photon manager object to start matchmaking, and shows the settings, store and
 * nickname panels. It also creates and flips the Sound_Volume preference that the audio scripts
 * read, where 1 means sound on.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuManager : MonoBehaviour {

    public GameObject MultiplayerPanel;
    public GameObject SettingsPanel;
    public GameObject SetPlayerNickNamePanel;
    public InputField PlayerNameField;
    public GameObject PhotonManagerGameObject;
    public GameObject Store_Panel;


    public Text AudioButtonText;

	void Start () {

		// Shows an interstitial ad and hides the banner each time the menu scene starts.
		AdsManager.instance.ShowInterstitial ();
		AdsManager.instance.HideBanner ();

        if (!PlayerPrefs.HasKey("PlayerNickName"))
        {
            // On first launch no nickname is saved, so the player is asked for one; PhotonManager
            // later uses it as the network nickname.
            SetPlayerNickNamePanel.SetActive(true);
        }

        if (!PlayerPrefs.HasKey("Sound_Volume"))
        {
            PlayerPrefs.SetInt("Sound_Volume", 1);//ON
        }

        // The label names the action a press will take, not the current state: with sound on (1)
        // it reads "Sound : OFF".
        if(PlayerPrefs.GetInt("Sound_Volume")==0)
        {
            AudioButtonText.text = "Sound : ON";
        }
        else
        {
            AudioButtonText.text = "Sound : OFF";
        }
    }
	
    /*single player button*/
    public void PlayeSinglePlayer()
    {
        
        Application.LoadLevel(2); //single player scene
    }

    /*multiplayer button*/
    public void PlayMultiplayer()
    {
        // Enabling the object runs PhotonManager.OnEnable, which begins a new connection.
        PhotonManagerGameObject.SetActive(true);

    }
    public void CancelConnection()
    {
        // PhotonManager disconnects and deactivates its own object, so the next PlayMultiplayer
        // call triggers OnEnable again.
        PhotonManagerGameObject.GetComponent<PhotonManager>().CancelConnection();

    }

    /*settings button*/
    public void Settings()
    {
        SettingsPanel.SetActive(true);
    }


    /*Name Field Click*/
    public void SetPlayerName()
    {
        PlayerPrefs.SetString("PlayerNickName", PlayerNameField.text);
        SetPlayerNickNamePanel.SetActive(false);
    }

    public void PlayWithAI()
    {
        Application.LoadLevel(4);
    }

    public void StorePanel(bool x)
    {
        if(x)
        {
            Store_Panel.SetActive(true);
        }
        else
        {
            Store_Panel.SetActive(false);
        }
    }
    public void RunChartBoostAds()
    {
    }
    public void AudioOnOff()
    {
        // Flips Sound_Volume between 0 and 1 and changes the label to the opposite action; any
        // other saved value is left unchanged.
        if (PlayerPrefs.GetInt("Sound_Volume") == 0)
        {
            PlayerPrefs.SetInt("Sound_Volume", 1);
            AudioButtonText.text = "Sound : OFF";
        }
        else if(PlayerPrefs.GetInt("Sound_Volume") == 1)
        {
            PlayerPrefs.SetInt("Sound_Volume", 0);
            AudioButtonText.text = "Sound : ON";
        }
    }
}
