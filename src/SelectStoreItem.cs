/*
 * Select button for one store ball: a click saves the item's BallNumber as Selected_Ball, and
 * every frame the button shows the selected sprite only while Selected_Ball matches that number.
 * GetComponentInParent searches this object and its parents, so the button must sit on or under a
 * StoreItem.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectStoreItem : MonoBehaviour {

    StoreItem storeitem;
    public Sprite SelectedSprite, UnSelectedSprite;
    public Button ThisButton;
    public Image ThisButtonImage;
    void Start () {
        storeitem = GetComponentInParent<StoreItem>();

        ThisButton.onClick.AddListener(Listner);
        
	}
	
	void Update () {

        if(PlayerPrefs.GetInt("Selected_Ball")==storeitem.BallNumber)
        {
            ThisButtonImage.sprite = SelectedSprite;
            
        }
        else
        {
            ThisButtonImage.sprite = UnSelectedSprite;
        }

    }

    void Listner()
    {
        PlayerPrefs.SetInt("Selected_Ball", storeitem.BallNumber);
        

    }

}
