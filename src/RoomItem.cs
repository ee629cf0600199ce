/*
 * Draws one room entry in the lobby list or the player's own room: the room name, the owner name,
 * two player icons and a background whose sprite shows the room's state. SystemDefenseOnline
 * creates each entry, passes itself in through SetSystemDO and fills in the room data; SetSystemDO
 * must come before OnClickJoin or RemoveRoomItem, because both use that reference. A click either
 * joins the room at once, or leaves the current room and stores the target so the join happens
 * after the lobby is joined again.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class RoomItem : MonoBehaviour
{
    [SerializeField] private TextMeshPro txtRoomName;
    [SerializeField] private TextMeshPro txtPlayerName;
    [SerializeField] private tk2dSprite sprPlayerIcon1;
    [SerializeField] private tk2dSprite sprPlayerIcon2;
    [SerializeField] private tk2dSprite sprBackground;
    [SerializeField] private BoxCollider boxCollider;

    private SystemDefenseOnline systemDO;
    private RoomInfo roomInfo;
    private int roomID;

    private void Start()
    {
        // Moves the two labels 0.15 apart from their prefab positions, 0.3 units in all, and does
        // this once per entry.
        txtRoomName.transform.position = txtRoomName.transform.position + new Vector3(0, 0.15f, 0);
        txtPlayerName.transform.position = txtPlayerName.transform.position + new Vector3(0, -0.15f, 0);
    }

    public void SetSystemDO(SystemDefenseOnline systemDO)
    {
        this.systemDO = systemDO;
    }

    public void SetRoomInfo(RoomInfo roomInfo)
    {
        this.roomInfo = roomInfo;
    }

    public void SetClickable(bool isClickable)
    {
        if (isClickable)
        {
            boxCollider.enabled = true;
        }
        else
        {
            boxCollider.enabled = false;
        }
    }

    /// <summary>
    /// Trạng thái của phòng
    /// 0 = tín hiệp xanh (có thể vào chơi)
    /// 1 = tín hiệu vàng (phòng hiện tại)
    /// 2 = tín hiệu đỏ (đã full ng)
    /// </summary>
    public void SetStateRoomUI(int status)
    {
        // A status other than 0, 1 or 2 leaves the background sprite unchanged.
        if (status == 0)
        {
            sprBackground.SetSprite("tab wave");
        }
        else if (status == 1)
        {
            sprBackground.SetSprite("tab wave_close");
        }
        else if (status == 2)
        {
            sprBackground.SetSprite("tab wave_lock");
        }
    }

    public void SetRoomID(int roomNumber)
    {
        this.roomID = roomNumber;
    }

    public void SetRoomName(string roomName)
    {
        txtRoomName.text = roomName;
    }

    public void SetPlayerName(string playerName)
    {
        txtPlayerName.text = playerName;
    }

    public void SetPlayerIcon(PhotonPlayer player)
    {
        // The master client's icon goes in slot 1 and every other player's in slot 2. The bool
        // cast needs the Ready property to be set, which OnJoinedRoom does.
        if (player.IsMasterClient)
        {
            if ((bool)player.CustomProperties["Ready"])
            {
                SetPlayerIcon1("P_ready");
            }
            else
            {
                SetPlayerIcon1("P_man");
            }
        }
        else
        {
            if ((bool)player.CustomProperties["Ready"])
            {
                SetPlayerIcon2("P_ready");
            }
            else
            {
                SetPlayerIcon2("P_man");
            }
        }
    }

    public void SetPlayerIcon1(string sprName)
    {
        sprPlayerIcon1.SetSprite(sprName);
    }

    public void SetPlayerIcon2(string sprName)
    {
        sprPlayerIcon2.SetSprite(sprName);
    }

    public void OnClickJoin()
    {
        // A client that is master, or whose room holds another player, leaves first. OnJoinedLobby
        // then joins joinningRoomName, and OnJoinedRoom uses joinningRoomID to remove this entry.
        if (PhotonNetwork.isMasterClient || PhotonNetwork.playerList.Length > 1)
        {
            systemDO.LeftRoom();
            systemDO.isJoinning = true;
            systemDO.joinningRoomName = roomInfo.Name;
            systemDO.joinningRoomID = roomID;
        }
        else
        {
            systemDO.JoinRoom(roomInfo.Name);
            RemoveRoomItem();
        }
    }

    public void RemoveRoomItem()
    {
        // The entry's key in items is its room number, set by SetRoomID.
        systemDO.items.Remove(roomID);
        Destroy(gameObject);
    }
    
}
