/*
 * Drives the in-game panels: pause, restart and return to menu, the single-player game-over panel,
 * and win, lose and draw panels for Photon matches and AI matches. Photon panels read totals from
 * GameManagerMultiplayer, AI panels from AI_Multiplayer. If the other Photon player leaves, a
 * notice is shown and the game returns to the main menu three seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelManager : MonoBehaviour {

    //Game Over Pannel
    public GameObject GameOverPanel;
    public GameObject PausePanel;
    public Text PlayerScoreText;

    public GameObject PlayerLeftPanel;
    public Text PlayerLeftText;
    /// <summary>
    /// The only state PauseGame reads to decide whether to freeze or resume.
    /// </summary>
    bool Paused;

    //Multiplayer Pannels
    public GameObject YouWinPanel_MP;
    public GameObject YOuLosePanel_MP;
    public GameObject DrawPanel_MP;

    public Text ScoreDetails_YouWin_MP;
    public Text ScoreDetails_YouLose_MP;
    public Text ScoreDetails_DrawPanel;

    void Start()
    {
       Paused = false;
    }
	public void Restart()
    {
		// Time.timeScale is global and is not reset by loading a scene, so it is restored first;
		// restarting from the pause panel would otherwise load a frozen game.
		Time.timeScale = 1f;
        Application.LoadLevel(Application.loadedLevel);
   }
    public void MainMenu()
    {
		// Unfreezes time for the same reason as Restart, so the menu does not open paused.
		Time.timeScale = 1f;
		Application.LoadLevel(1);//main menu index 1
    }
    public void ShowGameOverPanel(int PlayerScore)
    {
        GameOverPanel.SetActive(true);
        // A score of 120 shows as "Your Score :" on one line and 120 on the next.
        PlayerScoreText.text = "Your Score : \n" + PlayerScore;
    }
	/// <summary>
	/// Works as a toggle: each call flips Paused and either shows the panel and sets timeScale to 0
	/// or hides it and sets timeScale back to 1.
	/// </summary>
	public void PauseGame()
	{
		if (Paused) {
			Paused = false;
			Time.timeScale = 1;
            PausePanel.SetActive(false);
		} 
        else
        {
			Paused = true;
            PausePanel.SetActive(true);
            Time.timeScale = 0;
		}
	}


    public void You_Win_MP()
    {
        YouWinPanel_MP.SetActive(true);

		// The master client's total is Player_1_TotalScore and the other client's is
		// Player_2_TotalScore, so each side lists its own name and total first; otherPlayers[0]
		// requires the opponent to still be in the room.
		if (PhotonNetwork.player.IsMasterClient) {  
			string Scores = ("Scores\n "+PhotonNetwork.player.NickName + " : " + GameManagerMultiplayer.instance.Player_1_TotalScore + "\n " + PhotonNetwork.otherPlayers[0].NickName  + " : " + GameManagerMultiplayer.instance.Player_2_TotalScore);


			ScoreDetails_YouWin_MP.text = Scores;
		} else {
			string Scores = ("Scores\n "+PhotonNetwork.player.NickName + " : " + GameManagerMultiplayer.instance.Player_2_TotalScore + "\n " + PhotonNetwork.otherPlayers[0].NickName  + " : " + GameManagerMultiplayer.instance.Player_1_TotalScore);


			ScoreDetails_YouWin_MP.text = Scores;
		}
        
    }
    public void You_Lose_MP()
    {
        // Same score text as You_Win_MP, shown on the lose panel.
        YOuLosePanel_MP.SetActive(true);

		if (PhotonNetwork.player.IsMasterClient) {  
			string Scores = ("Scores\n "+PhotonNetwork.player.NickName + " : " + GameManagerMultiplayer.instance.Player_1_TotalScore + "\n " + PhotonNetwork.otherPlayers[0].NickName  + " : " + GameManagerMultiplayer.instance.Player_2_TotalScore);


			ScoreDetails_YouLose_MP.text = Scores;
		} else {
			string Scores = ("Scores\n "+PhotonNetwork.player.NickName + " : " + GameManagerMultiplayer.instance.Player_2_TotalScore + "\n " + PhotonNetwork.otherPlayers[0].NickName  + " : " + GameManagerMultiplayer.instance.Player_1_TotalScore);


			ScoreDetails_YouLose_MP.text = Scores;
		}
    }
	public void Draw_MP()
	{
		// Same score text as You_Win_MP, shown on the draw panel.
		DrawPanel_MP.SetActive(true);

		if (PhotonNetwork.player.IsMasterClient) {  
			string Scores = ("Scores\n "+PhotonNetwork.player.NickName + " : " + GameManagerMultiplayer.instance.Player_1_TotalScore + "\n " + PhotonNetwork.otherPlayers[0].NickName  + " : " + GameManagerMultiplayer.instance.Player_2_TotalScore);


			ScoreDetails_DrawPanel.text = Scores;
		} else {
			string Scores = ("Scores\n "+PhotonNetwork.player.NickName + " : " + GameManagerMultiplayer.instance.Player_2_TotalScore + "\n " + PhotonNetwork.otherPlayers[0].NickName  + " : " + GameManagerMultiplayer.instance.Player_1_TotalScore);


			ScoreDetails_DrawPanel.text = Scores;
		}
	}

    //Player V/S AI Panels

    public void YouWinPanel_AI()
    {
        // Reuses the multiplayer win panel and its text, listing the player's total and then the
        // AI opponent's name and total.
        YouWinPanel_MP.SetActive(true);

      
            string scores = "Your score : " + AI_Multiplayer.instance.Player_1_TotalScore + "\n" + AI_Multiplayer.instance.SelectedOpponentName + " Score : " + AI_Multiplayer.instance.AI_TotalScore;
            ScoreDetails_YouWin_MP.text = scores;
    }
    public void YouLosePanel_AI()
    {
        // Same AI score text as YouWinPanel_AI, on the lose panel.
        YOuLosePanel_MP.SetActive(true);

        
            string scores = "Your score : " + AI_Multiplayer.instance.Player_1_TotalScore + "\n" + AI_Multiplayer.instance.SelectedOpponentName + " Score : " + AI_Multiplayer.instance.AI_TotalScore;
            ScoreDetails_YouLose_MP.text = scores;
    }
    public void Draw_AI()
    {
        // Same AI score text as YouWinPanel_AI, on the draw panel.
        DrawPanel_MP.SetActive(true);

       
            string scores = "Your score : " + AI_Multiplayer.instance.Player_1_TotalScore + "\n" + AI_Multiplayer.instance.SelectedOpponentName + " Score : " + AI_Multiplayer.instance.AI_TotalScore;
            ScoreDetails_DrawPanel.text = scores;
    }

    public void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        // Photon calls this when another player leaves the room; the message names the player who
        // left before the return is scheduled.
        string text = "Plaer Left \n "+"\n"+ player.NickName + " Left the game \n You will be re directed to main menu";
        PlayerLeftPanel.SetActive(true);
        
        PlayerLeftText.text = text;
        StartCoroutine(GotoMainMenu());

    }
    IEnumerator GotoMainMenu()
    {
        // WaitForSeconds uses scaled time, so with timeScale at 0 from a pause this wait does not
        // finish until time resumes.
        yield return new WaitForSeconds(3);
        PhotonNetwork.Disconnect();
        // Disconnects from Photon before loading build index 1, so the menu opens with no live
        // session.
        Application.LoadLevel(1);//Main Menu
    }

}
