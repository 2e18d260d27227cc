/*
 * Spawns this client's own networked ball when the scene starts: the master client gets player 1's
 * prefab at player 1's spawn point, the other client player 2's. The prefab fields hold resource
 * names passed to PhotonNetwork.Instantiate, which creates the ball on every client in the room.
 */
using UnityEngine;
using UnityEngine.UI;

public class MP_BallSpawner : MonoBehaviour {

    public Transform Player_1_BallTransForm, Player_2_BallTransform;
    public string BallPrefabPlayer_1;
    public string BallPrefabPlayer_2;

	void Start () {

        if(PhotonNetwork.isMasterClient)
        {
            PhotonNetwork.Instantiate(BallPrefabPlayer_1, Player_1_BallTransForm.position, Player_1_BallTransForm.rotation, 0);
        }
        else
        {
            PhotonNetwork.Instantiate(BallPrefabPlayer_2, Player_2_BallTransform.position, Player_2_BallTransform.rotation, 0);
        }

	}
	
	
}
