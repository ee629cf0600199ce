// Stand-in for PUN classic's rooms and players (RoomInfo, Room, PhotonPlayer with custom properties),
// Photon's Hashtable, the PunTeams utility with its TeamExtensions, and the game's copy of PickupItem.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { TryGetValue(key, out object value); return value; }
            set { base[key] = value; }
        }

        // Merges: a null value removes the key.
        internal void Merge(Hashtable changes)
        {
            foreach (var pair in changes)
            {
                if (pair.Value == null) Remove(pair.Key);
                else base[pair.Key] = pair.Value;
            }
        }
    }
}

public class RoomInfo
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal int masterId, lastActorId;
    internal bool open = true;

    internal RoomInfo(string name, RoomOptions options)
    {
        Name = name;
        MaxPlayers = options?.MaxPlayers ?? 0;
        if (options?.CustomRoomProperties != null) CustomProperties.Merge(options.CustomRoomProperties);
    }

    public string Name { get; }
    public byte MaxPlayers { get; }
    public Hashtable CustomProperties { get; } = new Hashtable();
    public int PlayerCount => players.Count;
    public bool IsOpen => open;
    internal bool IsFull => MaxPlayers > 0 && PlayerCount >= MaxPlayers;

    // A player enters: the next actor number; the first one is the master.
    internal void Add(PhotonPlayer p)
    {
        p.ID = ++lastActorId;
        players.Add(p);
        if (players.Count == 1) masterId = p.ID;
    }
}

public class Room : RoomInfo
{
    internal Room(string name, RoomOptions options) : base(name, options) { }

    public new bool IsOpen { get => open; set => open = value; }

    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        CustomProperties.Merge(propertiesToSet);
        if (PhotonNetwork.room == this)
            PhotonNetwork.Answer(() => PhotonNetwork.Callback("OnPhotonCustomRoomPropertiesChanged", propertiesToSet));
    }
}

public class PhotonPlayer
{
    internal PhotonPlayer(bool isLocal, int id, string name)
    {
        IsLocal = isLocal;
        ID = id;
        NickName = name;
    }

    public bool IsLocal { get; }
    public int ID { get; internal set; }
    public string NickName { get; set; }
    public Hashtable CustomProperties { get; } = new Hashtable();
    public bool IsMasterClient => PhotonNetwork.masterClient == this;

    public static PhotonPlayer Find(int ID) => PhotonNetwork.room?.players.FirstOrDefault(p => p.ID == ID);

    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        CustomProperties.Merge(propertiesToSet);
        if (PhotonNetwork.room != null && PhotonNetwork.room.players.Contains(this))
            PhotonNetwork.Answer(() => PhotonNetwork.Callback("OnPhotonPlayerPropertiesChanged", new object[] { this, propertiesToSet }));
    }

    // The player with the next higher ID, wrapping round; null when alone.
    public PhotonPlayer GetNext()
    {
        PhotonPlayer[] list = PhotonNetwork.playerList;
        if (list.Length < 2) return null;
        return list.FirstOrDefault(p => p.ID > ID) ?? list[0];
    }

    public override string ToString() => "#" + ID + " '" + NickName + "'";
}

/// <summary>Teams kept in each player's custom property "team" (a byte of Team).</summary>
public class PunTeams : UnityEngine.MonoBehaviour
{
    public enum Team : byte { none, red, blue }

    public const string TeamPlayerProp = "team";

    public static Dictionary<Team, List<PhotonPlayer>> PlayersPerTeam =>
        Enum.GetValues(typeof(Team)).Cast<Team>().ToDictionary(t => t, t => PhotonNetwork.playerList.Where(p => p.GetTeam() == t).ToList());
}

public static class TeamExtensions
{
    public static PunTeams.Team GetTeam(this PhotonPlayer player) =>
        player.CustomProperties[PunTeams.TeamPlayerProp] is byte b ? (PunTeams.Team)b : PunTeams.Team.none;

    public static void SetTeam(this PhotonPlayer player, PunTeams.Team team)
    {
        if (player.GetTeam() != team)
            player.SetCustomProperties(new Hashtable { { PunTeams.TeamPlayerProp, (byte)team } });
    }
}

/// <summary>The game's copy of PUN's PickupItem: the first player object (tagged Player, with a PhotonView) whose
/// collider enters its trigger picks it up; OnPickedUp(this) goes to this object's scripts, then it hides.</summary>
public class PickupItem : Photon.MonoBehaviour
{
    public bool PickupIsMine;
    [NonSerialized] public GameObject _player;
    bool pickedUp;

    void OnTriggerEnter2D(Collider2D other)
    {
        PhotonView picker = other.GetComponentInParent<PhotonView>();
        if (picker == null || !picker.CompareTag("Player") || pickedUp) return;
        pickedUp = true;
        PickupIsMine = picker.isMine;
        _player = picker.gameObject;
        gameObject.SendMessage("OnPickedUp", this);
        gameObject.SetActive(false);
    }
}
