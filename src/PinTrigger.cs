/*
 * Counts a pin as down the first time its trigger touches an object tagged "Ground". It reports
 * one pin to GameManager, or to AI_Multiplayer when no GameManager exists, plays a hit sound and
 * destroys the pin's parent two seconds later. Droped stops a pin from being counted twice.
 */
using UnityEngine;

public class PinTrigger : MonoBehaviour {
	GameObject ParentGameobject;
	bool Droped;
    public PinsSound PS;

	void Start () {
		Droped = false;
		ParentGameobject = transform.parent.gameObject;
	}
	
	void Update () {
	}

    void OnTriggerEnter(Collider col)
    {
        if(col.gameObject.tag=="Ground"&&!Droped)
        {
            Droped = true;
            if(GameManager.instance != null)
            {
                GameManager.instance.DownPins(1);
                PS.PlayHitSound();
            }
            else
            {
                AI_Multiplayer.instance.DownPins(1);
                PS.PlayHitSound();
            }
            
            Destroy(ParentGameobject,2);
        }
    }
}
