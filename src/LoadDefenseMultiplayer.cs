/*
 * Marks the lobby to stay connected, then loads the multiplayer game level.
 */
using UnityEngine;

public class LoadDefenseMultiplayer : Photon.MonoBehaviour
{
	void Start()
    {
        SystemDefenseOnline.isFlagDisconnect = true;
        PhotonNetwork.LoadLevel("GameDefenseMultiplayer");
	}
}
