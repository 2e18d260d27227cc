/*
 * Shows a multiplayer avatar on the attached Image, using the Avatar_ID custom property each
 * Photon player publishes on joining the room. IsPlayer_1 selects which of the two players this
 * image represents.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePlayAvatar_MP : MonoBehaviour {
    public Sprite[] Avatars;
    public bool IsPlayer_1;
    public bool IsAI;
    Image img;
    int SelectedAvatar_P1;
    int SelectedAvatar_P2;
	void Start () {
       SetMP_Avatars();
	}

    void SetMP_Avatars()
    {
        img = GetComponent<Image>();

        //set Player 1 avatar for yourself
        if (PhotonNetwork.isMasterClient)
        {
            // Saved IDs are one-based, so an Avatar_ID of 3 picks Avatars[2]; master and
            // non-master take player 1 from opposite playerList entries, and both entries must
            // exist.
            SelectedAvatar_P1 = (int)PhotonNetwork.playerList[1].CustomProperties["Avatar_ID"] - 1;
            SelectedAvatar_P2 = (int)PhotonNetwork.playerList[0].CustomProperties["Avatar_ID"] - 1;
        }
        else
        {
            SelectedAvatar_P1 = (int)PhotonNetwork.playerList[0].CustomProperties["Avatar_ID"] - 1;
            SelectedAvatar_P2 = (int)PhotonNetwork.playerList[1].CustomProperties["Avatar_ID"] - 1;

        }
        if (IsPlayer_1)
        {
            
                img.sprite = Avatars[SelectedAvatar_P1];

        }
        else
        {
           
            img.sprite = Avatars[SelectedAvatar_P2];

        }
    }
}
