// Not part of PUN: the in-process Photon server's side for a host or test, doing what other clients would do
// (players joining or leaving the current room, rooms made by others, events they raise).
using System;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>What other clients do on the in-process Photon server. Their callbacks arrive a frame later.</summary>
public static class PhotonServer
{
    /// <summary>A remote player (not master) with that name and custom properties joins the current room;
    /// scripts get OnPhotonPlayerConnected. For PunTeams give it "team" = (byte)PunTeams.Team.red or blue.
    /// Its properties can change later through its SetCustomProperties.</summary>
    public static PhotonPlayer AddPlayer(string name, Hashtable properties = null)
    {
        var p = new PhotonPlayer(false, 0, name);
        if (properties != null) p.CustomProperties.Merge(properties);
        PhotonNetwork.room.Add(p);
        PhotonNetwork.Answer(() => PhotonNetwork.Callback("OnPhotonPlayerConnected", p));
        return p;
    }

    /// <summary>A remote player leaves the current room: OnPhotonPlayerDisconnected, and OnMasterClientSwitched
    /// when it was the master (the lowest remaining ID takes over).</summary>
    public static void RemovePlayer(PhotonPlayer player)
    {
        Room room = PhotonNetwork.room;
        room.players.Remove(player);
        bool wasMaster = room.masterId == player.ID;
        if (wasMaster) room.masterId = room.players.Min(p => p.ID);
        PhotonNetwork.Answer(() =>
        {
            PhotonNetwork.Callback("OnPhotonPlayerDisconnected", player);
            if (wasMaster) PhotonNetwork.Callback("OnMasterClientSwitched", PhotonNetwork.masterClient);
        });
    }

    /// <summary>A room made by someone else appears in the lobby's room list, with that many players in it
    /// (the first is its master) and at most maxPlayers (0: no limit). A client in the lobby gets
    /// OnReceivedRoomListUpdate.</summary>
    public static RoomInfo AddRoom(string name, Hashtable properties, int playerCount, byte maxPlayers = 0)
    {
        var room = new Room(name, new RoomOptions { MaxPlayers = maxPlayers, CustomRoomProperties = properties });
        for (int i = 1; i <= playerCount; i++) room.Add(new PhotonPlayer(false, 0, "Player " + i));
        PhotonNetwork.serverRooms.Add(room);
        PhotonNetwork.Answer(() =>
        {
            if (PhotonNetwork.GetRoomList().Contains(room)) PhotonNetwork.Callback("OnReceivedRoomListUpdate");
        });
        return room;
    }

    /// <summary>A remote player in the current room raises an event: OnEventCall(code, content, sender's ID).</summary>
    public static void RaiseEvent(PhotonPlayer sender, byte eventCode, object content) =>
        PhotonNetwork.Answer(() =>
        {
            try { PhotonNetwork.OnEventCall?.Invoke(eventCode, content, sender.ID); }
            catch (Exception e) { EngineLoop.Report(e); }
        });
}
