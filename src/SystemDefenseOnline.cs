/*
 * Runs a two-player Photon lobby. On enable it connects and joins the lobby, then rebuilds the
 * list of open rooms whenever Photon sends a room list update. One button changes role through
 * btnType: Create, then Ready or UnReady once inside a room. The per-player Index and Ready
 * properties are synced by Photon and drive the icons on the player's own room entry. When the
 * master sees both players ready, it network-instantiates LoadDefenseMultiplayer and closes the
 * room. The rooms and items dictionaries share the same keys, the RoomNumber room property.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using ExitGames.Client.Photon;
using TMPro;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class SystemDefenseOnline : Photon.PunBehaviour
{
    private enum ButtonType
    {
        Create,
        Ready,
        UnReady,
    }

    [SerializeField] private tk2dTextMesh txtConnection;
    [SerializeField] private GameObject btnCreateRoom;
    [SerializeField] private Transform roomParent;
    [SerializeField] private Transform container;

    public Dictionary<int, RoomInfo> rooms;
    public Dictionary<int, RoomItem> items;
    /// <summary>
    /// A deferred join: RoomItem.OnClickJoin sets these three fields after leaving a room, and the
    /// lobby and room callbacks use them and then clear them.
    /// </summary>
    public bool isJoinning;
    public string joinningRoomName;
    public int joinningRoomID;

    private bool isLobbyJoined;
    private ButtonType btnType;
    private RoomItem roomItem;
    /// <summary>
    /// When false, the next UpdateIconStatusPlayer call first resets both icons to their base
    /// sprites before it applies ready states.
    /// </summary>
    private bool isOnce;

    /// <summary>
    /// Set by LoadDefenseMultiplayer so that OnDisable keeps the connection and the room while the
    /// game level loads.
    /// </summary>
    public static bool isFlagDisconnect;

    public string PlayerName
    {
        get
        {
            return PhotonNetwork.playerName;
        }
        set
        {
            PhotonNetwork.playerName = value;
        }
    }

    const int MAX_PLAYERS = 2;
    const string ROOM_NUMBER_PROPERTY = "RoomNumber";
    const string ROOM_OWNER_PROPERTY = "RoomOwner";
    const string PLAYER_INDEX_PROPERTY = "Index";
    const string PLAYER_ACTIVE_PROPERTY = "Active";
    const string PLAYER_READY_PROPERTY = "Ready";

    void Awake()
    {
        rooms = new Dictionary<int, RoomInfo>();
        items = new Dictionary<int, RoomItem>();
        isJoinning = false;
        joinningRoomName = string.Empty;
        joinningRoomID = 0;
    }

    private void OnEnable()
    {
        isFlagDisconnect = false;
        btnType = ButtonType.Create;
        isLobbyJoined = false;
        btnCreateRoom.SetActive(false);

        txtConnection.text = string.Empty;

        SetButton(btnType);

        txtConnection.gameObject.SetActive(true);

        Connect();
    }

    private void OnDisable()
    {
        // Teardown runs only when the object is disabled for some reason other than starting the
        // game. Setting each property to null removes it from the player.
        if (isFlagDisconnect == false)
        {
            foreach (Transform child in roomParent)
            {
                if (child.gameObject)
                {
                    Destroy(child.gameObject);
                }
            }

            foreach (Transform child in container)
            {
                if (child.gameObject)
                {
                    Destroy(child.gameObject);
                }
            }

            Hashtable props = new Hashtable()
            {
                {PLAYER_INDEX_PROPERTY, null},
                {PLAYER_ACTIVE_PROPERTY, null},
                {PLAYER_READY_PROPERTY, null}
            };
            PhotonNetwork.player.SetCustomProperties(props);

            Disconnect();
        }
    }

    private void Update()
    {
        if (txtConnection != null)
        {
            if (isLobbyJoined)
            {
                txtConnection.text = PhotonNetwork.connectionStateDetailed.ToString();
            }
            else
            {
                txtConnection.text = PhotonNetwork.connectionStateDetailed.ToString();
            }
        }
    }

    public void OnClickCreateRoom()
    {
        // btnType is kept current by SetButton, so one button does all three jobs.
        switch (btnType)
        {
            case ButtonType.Create:
                CreateRoom();
                break;
            case ButtonType.Ready:
                Ready();
                break;
            case ButtonType.UnReady:
                UnReady();
                break;
        }
    }

    private void SetButton(ButtonType type)
    {
        btnType = type;
        switch (type)
        {
            case ButtonType.Create:
                btnCreateRoom.GetComponent<tk2dSprite>().SetSprite("create");
                break;
            case ButtonType.Ready:
                btnCreateRoom.GetComponent<tk2dSprite>().SetSprite("ready");
                break;
            case ButtonType.UnReady:
                btnCreateRoom.GetComponent<tk2dSprite>().SetSprite("unready");
                break;
        }
    }

    private void UpdateIconStatusPlayer(PhotonPlayer player, RoomItem roomItem, int playerCount, bool join = false)
    {
        if (player != null)
        {
            // With one player the base state is man plus empty; with two it is man plus man. For
            // example, with two players where Index 1 is ready, the icons become P_man and
            // P_ready.
            if (!isOnce)
            {
                isOnce = true;
                if (playerCount == 1)
                {
                    roomItem.SetPlayerIcon1("P_man");
                    roomItem.SetPlayerIcon2("P_non");
                }
                else if (playerCount==2)
                {
                    roomItem.SetPlayerIcon1("P_man");
                    roomItem.SetPlayerIcon2("P_man");
                }
            }

            // A player who is not ready keeps the base icon. Index 0 maps to slot 1 and Index 1 to
            // slot 2.
            if (player.CustomProperties.ContainsKey(PLAYER_INDEX_PROPERTY))
            {
                int index = (int)player.CustomProperties[PLAYER_INDEX_PROPERTY];
                if (index == 0)
                {
                    if (player.CustomProperties.ContainsKey(PLAYER_READY_PROPERTY))
                    {
                        if ((bool)player.CustomProperties[PLAYER_READY_PROPERTY])
                        {
                            roomItem.SetPlayerIcon1("P_ready");
                        }
                    }
                }
                else if (index == 1)
                {
                    if (player.CustomProperties.ContainsKey(PLAYER_READY_PROPERTY))
                    {
                        if ((bool)player.CustomProperties[PLAYER_READY_PROPERTY])
                        {
                            roomItem.SetPlayerIcon2("P_ready");
                        }
                    }
                }
            }
        }
    }

    private RoomItem CreateRoomUI(Transform parent, string roomOwner = "", float xOffset = 0f, float yOffset = 0f)
    {
        // The prefab is loaded by the name "RoomItem" from a Resources folder. The offsets place
        // the entry relative to its parent.
        GameObject go = Instantiate(Resources.Load<GameObject>("RoomItem"));
        RoomItem item = go.GetComponent<RoomItem>();
        go.transform.SetParent(parent);
        go.transform.localPosition = Vector3.zero + new Vector3(xOffset, yOffset, 0);
        item.SetSystemDO(this);
        if (!roomOwner.Equals(string.Empty))
        {
            item.SetPlayerName(roomOwner);
        }
        // The icons reflect the players in the current room, read from PhotonNetwork.playerList,
        // not the players of the listed room. Index 0 needs at least one player in that list.
        if (PhotonNetwork.playerList.Length < MAX_PLAYERS)
        {
            UpdateIconStatusPlayer(PhotonNetwork.playerList[0], item, PhotonNetwork.playerList.Length);
        }
        else
        {
            UpdateIconStatusPlayer(PhotonNetwork.playerList[0], item, PhotonNetwork.playerList.Length);
            UpdateIconStatusPlayer(PhotonNetwork.playerList[1], item, PhotonNetwork.playerList.Length);
        }

        return item;
    }

    private void UpdateRoomUI(bool join = false)
    {
        // The first call builds the local room's entry: yellow state and not clickable. Later
        // calls only refresh the icons of every player.
        if (roomItem == null)
        {
            RoomItem item = CreateRoomUI(roomParent);
            item.SetRoomName(PhotonNetwork.room.Name);
            item.SetClickable(false);
            item.SetStateRoomUI(1);//set color room create
            roomItem = item;
        }
        else
        {
            foreach (PhotonPlayer player in PhotonNetwork.playerList)
            {
                UpdateIconStatusPlayer(player, roomItem, PhotonNetwork.playerList.Length, join);
            }
        }

        // Only the master starts the game. Closing the room hides it from every lobby list,
        // because OnReceivedRoomListUpdate skips rooms that are not open.
        if (PhotonNetwork.isMasterClient && HasAllPlayerReady)
        {
            PhotonNetwork.Instantiate("LoadDefenseMultiplayer", Vector3.zero, Quaternion.identity, 0);
            PhotonNetwork.room.IsOpen = false;
        }
    }

    private void UpdateRoomList()
    {
        int index = 0;
        foreach (KeyValuePair<int, RoomInfo> item in rooms)
        {
            // Entries stack downward from y -0.5 in steps of 0.8. For example, index 2 sits at y
            // -2.1, at x 2.48.
            RoomItem roomItem = CreateRoomUI(container, (string)item.Value.CustomProperties[ROOM_OWNER_PROPERTY], 2.48f, -0.5f + (index * (-0.8f)));
            roomItem.SetRoomID(item.Key);
            roomItem.SetRoomInfo(item.Value);
            roomItem.SetRoomName(item.Value.Name);
            // Rooms with fewer than 2 players are green and clickable. Full rooms are red and
            // locked.
            if (item.Value.PlayerCount < 2)
            {
                roomItem.SetStateRoomUI(0);
                roomItem.SetClickable(true);
                roomItem.SetPlayerIcon1("P_man");
            }
            else
            {
                roomItem.SetStateRoomUI(2);
                roomItem.SetClickable(false);
                roomItem.SetPlayerIcon2("P_man");
            }
            // items was cleared just before, in OnReceivedRoomListUpdate, so keys are not repeated
            // here.
            items.Add(item.Key, roomItem);
            index++;
        }
    }

    [PunRPC]
    public void OnLoadGame()
    {
        // Can be invoked by RPC and loads the same level as LoadDefenseMultiplayer.
        PhotonNetwork.LoadLevel("GameDefenseMultiplayer");
    }

    private bool HasAllPlayerReady
    {
        get
        {
            int count = 0;
            foreach (PhotonPlayer player in PhotonNetwork.playerList)
            {
                if (player != null)
                {
                    if (player.CustomProperties.ContainsKey(PLAYER_READY_PROPERTY))
                    {
                        if ((bool)player.CustomProperties[PLAYER_READY_PROPERTY])
                        {
                            count++;
                        }
                    }
                }
            }
            // The result is true only when exactly two players have Ready set to true. One ready
            // player and one not ready gives a count of 1, so false.
            if (count == MAX_PLAYERS)
            {
                return true;
            }
            return false;
        }
    }

    public void SetIndexProperty(PhotonPlayer player, int index)
    {
        // Each setter sends a single key, so the player's other custom properties stay as they
        // are.
        Hashtable props = new Hashtable()
        {
            {PLAYER_INDEX_PROPERTY, index}
        };
        player.SetCustomProperties(props);
    }

    public void SetActiveProperty(PhotonPlayer player, bool active)
    {
        Hashtable props = new Hashtable()
        {
            {PLAYER_ACTIVE_PROPERTY, active}
        };
        player.SetCustomProperties(props);
    }

    public void SetReadyProperty(PhotonPlayer player, bool ready)
    {
        Hashtable props = new Hashtable()
        {
         {PLAYER_READY_PROPERTY, ready}   
        };
        player.SetCustomProperties(props);
    }

    public bool HasAllPlayer
    {
        get
        {
            return PhotonNetwork.connected && PhotonNetwork.room != null && PhotonNetwork.room.PlayerCount == MAX_PLAYERS;
        }
    }

    public void Connect()
    {
        // The string "defense_1.0" is the Photon game version; only clients with the same version
        // see each other. A client that is already connected goes straight to joining the lobby.
        if (!PhotonNetwork.connected)
        {
            PlayerName = GameManager.userName;
            PhotonNetwork.ConnectUsingSettings("defense_1.0");
        }
        else
        {
            OnConnectedToMaster();
        }
    }

    public void Disconnect()
    {
        PhotonNetwork.Disconnect();
    }

    public void JoinRoom(string roomName)
    {
        txtConnection.gameObject.SetActive(true);
        PhotonNetwork.JoinRoom(roomName);
    }

    public void CreateRoom()
    {
        txtConnection.gameObject.SetActive(true);

        // The new number is one above the highest RoomNumber in the lobby, and at least 1. For
        // example, with rooms 1 and 4 listed, the name is "Room 005". The cast needs every listed
        // room to carry RoomNumber.
        int roomNumber = 1;
        foreach (RoomInfo info in PhotonNetwork.GetRoomList())
        {
            roomNumber = Mathf.Max(roomNumber, (int)info.CustomProperties[ROOM_NUMBER_PROPERTY] + 1);
        }
        Hashtable customProps = new Hashtable()
        {
            {ROOM_NUMBER_PROPERTY, roomNumber},
            {ROOM_OWNER_PROPERTY, PhotonNetwork.playerName}
        };
        // The lobby-visible properties let the room list read the number and owner without
        // joining.
        RoomOptions options = new RoomOptions() { MaxPlayers = MAX_PLAYERS, CustomRoomPropertiesForLobby = new string[] { ROOM_NUMBER_PROPERTY, ROOM_OWNER_PROPERTY }, CustomRoomProperties = customProps, };
        PhotonNetwork.CreateRoom("Room " + roomNumber.ToString("D3"), options, TypedLobby.Default);
    }

    public void Ready()
    {
        // Needs roomItem, so it is only valid inside a room. The button then offers the opposite
        // action.
        SetReadyProperty(PhotonNetwork.player, true);
        SetButton(ButtonType.UnReady);

        roomItem.SetPlayerIcon(PhotonNetwork.player);
    }

    public void UnReady()
    {
        SetReadyProperty(PhotonNetwork.player, false);
        SetButton(ButtonType.Ready);

        roomItem.SetPlayerIcon(PhotonNetwork.player);
    }

    [PunRPC]
    public void LeaveRoom()
    {
        PhotonNetwork.LeaveRoom(true);
    }

    public void LeftRoom()
    {
        // The master sends LeaveRoom to all clients, itself included, so the whole room leaves.
        // Any other client leaves alone.
        if (PhotonNetwork.isMasterClient)
        {
            photonView.RPC("LeaveRoom", PhotonTargets.All);
        }
        else
        {
            LeaveRoom();
        }
    }

    public override void OnConnectedToMaster()
    {
        PhotonNetwork.JoinLobby();
    }

    public override void OnJoinedLobby()
    {
        // Clearing roomItem makes the next UpdateRoomUI build a fresh entry for the player's own
        // room.
        isOnce = false;
        isLobbyJoined = true;
        SetButton(ButtonType.Create);
        btnCreateRoom.SetActive(true);
        txtConnection.gameObject.SetActive(false);

        roomItem = null;
        foreach (Transform child in roomParent)
        {
            Destroy(child.gameObject);
        }

        // joinningRoomID is kept here, because OnJoinedRoom still needs it to remove the list
        // entry.
        if (isJoinning)
        {
            JoinRoom(joinningRoomName);
            isJoinning = false;
            joinningRoomName = string.Empty;
        }
    }

    public override void OnJoinedRoom()
    {
        // The creator takes index 0 and a joiner takes index 1. If the remaining player already
        // holds index 1, the joiner takes index 0 instead.
        int index = PhotonNetwork.playerList.Length - 1;
        foreach (PhotonPlayer player in PhotonNetwork.playerList)
        {
            if (player != PhotonNetwork.player && index.Equals(player.CustomProperties[PLAYER_INDEX_PROPERTY]))
            {
                index = 0;
            }
        }
        SetIndexProperty(PhotonNetwork.player, index);
        SetReadyProperty(PhotonNetwork.player, false);
        SetButton(ButtonType.Ready);
        // The join flag is passed along to UpdateIconStatusPlayer. Each client starts not ready,
        // with the button showing Ready.
        UpdateRoomUI(true);

        roomItem.SetClickable(false);

        txtConnection.gameObject.SetActive(false);

        if (roomItem != null)
        {
            roomItem.SetPlayerName((string)PhotonNetwork.room.CustomProperties[ROOM_OWNER_PROPERTY]);
        }

        // This path only runs after a deferred join. It drops the entry for the room that was just
        // entered from the list.
        if (joinningRoomID != 0)
        {
            Destroy(items[joinningRoomID].gameObject);
            items.Remove(joinningRoomID);
            joinningRoomID = 0;
        }
    }

    public override void OnConnectionFail(DisconnectCause cause)
    {
        
    }

    public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        
    }

    public override void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        
    }

    public override void OnLeftRoom()
    {
        // Resets this client's ready state when it leaves, then refreshes the room UI.
        SetReadyProperty(PhotonNetwork.player, false);
        UpdateRoomUI();
    }

    public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        UpdateRoomUI();
    }

    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        // Clearing isOnce lets the icons go back to base, so a ready icon of a player who left or
        // became unready is replaced.
        isOnce = false;
        UpdateRoomUI();
    }

    public override void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
    {
        isOnce = false;
        UpdateRoomUI();
    }

    public override void OnPhotonCreateRoomFailed(object[] codeAndMsg)
    {
    }

    public override void OnCreatedRoom()
    {
       
    }

    public override void OnReceivedRoomListUpdate()
    {
        // remove all room index
        foreach (Transform child in container)
        {
            Destroy(child.gameObject);
        }
        // The list is rebuilt from scratch, keeping only rooms that are not null and open.
        // RoomNumber must be unique among them, because Dictionary.Add throws on a repeated key.
        rooms.Clear();
        items.Clear();

        // update room
        foreach (RoomInfo info in PhotonNetwork.GetRoomList())
        {
            if (info == null)
            {
                continue;
            }

            if (!info.IsOpen)
            {
                continue;
            }

            rooms.Add((int)info.CustomProperties[ROOM_NUMBER_PROPERTY], info);
        }

        UpdateRoomList();
    }

}
