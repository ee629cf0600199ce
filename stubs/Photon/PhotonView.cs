// Stand-in for PUN classic's PhotonView and the script-side types: Photon.MonoBehaviour, Photon.PunBehaviour
// (its callbacks as no-op virtuals), PunRPC, IPunObservable, PhotonStream, PhotonMessageInfo, GetPhotonView.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }

    public class PunBehaviour : MonoBehaviour
    {
        public virtual void OnConnectedToMaster() { }
        public virtual void OnJoinedLobby() { }
        public virtual void OnReceivedRoomListUpdate() { }
        public virtual void OnCreatedRoom() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
        public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient) { }
        public virtual void OnPhotonCustomRoomPropertiesChanged(Hashtable propertiesThatChanged) { }
        public virtual void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps) { }
        public virtual void OnConnectionFail(DisconnectCause cause) { }
        public virtual void OnDisconnectedFromPhoton() { }
    }
}

/// <summary>A networked object's identity. Its id is kept in the serialized field viewIdField (a scene or
/// prefab file may set it); ids are owner * 1000 + n, and owner 0 means a scene object of the master.</summary>
public class PhotonView : Photon.MonoBehaviour
{
    [SerializeField] internal int viewIdField;
    int replayedId;

    public int viewID
    {
        get => viewIdField;
        set
        {
            if (value == viewIdField) return;
            viewIdField = value;
            if (awoken) Registered();
        }
    }

    public int ownerId => viewIdField / 1000;
    public PhotonPlayer owner => PhotonPlayer.Find(ownerId);
    public bool isMine => ownerId == PhotonNetwork.player.ID || owner == null && PhotonNetwork.isMasterClient;

    public static PhotonView Find(int viewID) => PhotonNetwork.views.FindLast(v => v.viewID == viewID && v != null);

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        bool here = target == PhotonTargets.All || target == PhotonTargets.AllBuffered || target == PhotonTargets.AllViaServer
            || target == PhotonTargets.AllBufferedViaServer || target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient;
        bool buffer = target == PhotonTargets.AllBuffered || target == PhotonTargets.AllBufferedViaServer;
        PhotonNetwork.Rpc(this, methodName, here, buffer, parameters);
    }

    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters) =>
        PhotonNetwork.Rpc(this, methodName, targetPlayer == PhotonNetwork.player, false, parameters);

    void Awake()
    {
        PhotonNetwork.views.Add(this);
        Registered();
    }

    // Buffered RPCs sent earlier to this id run again on a view that takes the id.
    void Registered()
    {
        if (viewIdField == 0 || replayedId == viewIdField) return;
        replayedId = viewIdField;
        PhotonNetwork.Replay(this);
    }

    void OnDestroy()
    {
        PhotonNetwork.views.Remove(this);
        if (PhotonView.Find(viewIdField) == null) PhotonNetwork.allocated.Remove(viewIdField);
    }
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public interface IPunObservable
{
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}

public class PhotonStream
{
    readonly List<object> data = new List<object>();
    int read;

    /// <summary>
    /// Here a stream only holds what this client writes into it. PUN's carries the written values
    /// to the other clients, which read them back with ReceiveNext.
    /// </summary>
    public PhotonStream(bool write) { isWriting = write; }

    public bool isWriting { get; }
    public void SendNext(object obj) => data.Add(obj);
    public object ReceiveNext() => data[read++];
}

/// <summary>
/// Unlike PUN's, it carries no timestamp of when the message was sent.
/// </summary>
public struct PhotonMessageInfo
{
    public readonly PhotonPlayer sender;
    public readonly PhotonView photonView;

    public PhotonMessageInfo(PhotonPlayer player, PhotonView view)
    {
        sender = player;
        photonView = view;
    }
}

public static class Extensions
{
    public static PhotonView GetPhotonView(this GameObject go) => go.GetComponent<PhotonView>();
}
