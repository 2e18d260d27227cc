/*
 * Caches the GameManagerMultiplayer on the same object at start; its Photon serialization callback
 * and Update have empty bodies.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoringSync : MonoBehaviour {

    GameManagerMultiplayer GMM;

	void Start () {
        GMM = GetComponent<GameManagerMultiplayer>();
		
	}

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
    }
	
	
	void Update () {
    }
}
