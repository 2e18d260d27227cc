// Stand-in for Photon PUN classic's PhotonView and Photon.MonoBehaviour: network identity, ownership and RPCs of a GameObject.
using UnityEngine;

public class PhotonView : MonoBehaviour
{
    /// <summary>
    /// Scene views get it from the scene (below 1000, the same on every side); network-instantiated
    /// objects get owner actor * 1000 + a counter.
    /// </summary>
    public int viewID;

    /// <summary>
    /// 0 for a scene view, which belongs to the master client.
    /// </summary>
    internal int ownerActor;

    public PhotonPlayer owner
    {
        get
        {
            return PhotonNetwork.FindPlayer(ownerActor != 0 ? ownerActor : PhotonNetwork.MasterActor);
        }
    }

    public bool isMine
    {
        get
        {
            if (PhotonNetwork.room == null)
            {
                return false;
            }
            return ownerActor != 0 ? ownerActor == PhotonNetwork.player.ID : PhotonNetwork.isMasterClient;
        }
    }

    /// <summary>
    /// Calls the [PunRPC] method of that name on this object's behaviours on the target sides:
    /// with All at once here and through the server on the others, with Others only there.
    /// </summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        PhotonNetwork.SendRpc(this, methodName, target, parameters ?? new object[0]);
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView
        {
            get
            {
                return GetComponent<PhotonView>();
            }
        }
    }
}
