/*
 * Only holds references to one player's score board texts: the name, the grand total, and for each
 * round three frame texts and a round total.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerScoreTable : MonoBehaviour {
    [System.Serializable]
	public struct RoundUI
	{
        public Text Frame_1_Text;
        public Text Frame_2_Text;
        public Text Frame_3_text;
        public Text RoundTotalText;
    }
    public Text PlayerNameText;
    public Text GrandTotalScore;
	public RoundUI[] Table;

}
