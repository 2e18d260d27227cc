/*
 * Keeps one store ball's unlock state in PlayerPrefs under its Item_ID, where 1 means unlocked.
 * Items marked IsUnlocked are unlocked at start, and ball 1 becomes the selection if none is
 * saved. Each frame the select button is shown once the item is unlocked, and the purchase button
 * otherwise.
 */
using UnityEngine;

public class StoreItem : MonoBehaviour {

    public string Item_ID;
    public int BallNumber;
    public GameObject PurchaseButton;
    public GameObject SelectButton;
    public bool IsUnlocked;
    
	void Start () {
        if(IsUnlocked)
        {
            PlayerPrefs.SetInt(Item_ID, 1);
        }
        if(!PlayerPrefs.HasKey("Selected_Ball"))
        {
            PlayerPrefs.SetInt("Selected_Ball", 1);
        }
	}
	
	void Update () {
	    // GetInt returns 0 for a missing key; a saved value other than 0 or 1 leaves both buttons
	    // as they were.
	    if(PlayerPrefs.GetInt(Item_ID)==1)
        {
            PurchaseButton.SetActive(false);
            SelectButton.SetActive(true);
        }
        else if(PlayerPrefs.GetInt(Item_ID) == 0 || !PlayerPrefs.HasKey(Item_ID))
        {
            PurchaseButton.SetActive(true);
            SelectButton.SetActive(false);
        }
	}
}
