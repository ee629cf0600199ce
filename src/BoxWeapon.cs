/*
 * A networked weapon box. ChangeTypeBox, sent as an RPC to all clients, sets the box's kind and
 * index and picks its icon. OnPickedUp gives the item to the player who picked it up through a
 * FixWeapon RPC and removes the box. type and indexWeapon are also streamed to observers.
 */
using ExitGames.Client.Photon;
using Photon;
using UnityEngine;

public class BoxWeapon : PunBehaviour, IPunObservable
{
    public int type;
    public int indexWeapon;
    public tk2dSprite iconWeapon;
    private string[] nameSpriteGun = new string[] { "pistol", "mp5", "shootgun", "sniper", "laze", "phao" , "ghita" };
    private string[] nameSpriteSkin = new string[] { "iron", "hittle", "uncle Ho", "daxua", "santa", "hentai", "songoku", "sparta", "New" };

    /// <summary>
    /// Type 0 uses column 5 of the GameManager.nameSpriteWeapon row, type 1 the gun names and any
    /// other value the skin names. The index must fall within the chosen array; ArenaController
    /// sends 1..6, which fits the seven gun names.
    /// </summary>
    [PunRPC]
    private void ChangeTypeBox(int _type, int _indexWeapon)
    {
        type = _type;
        indexWeapon = _indexWeapon;
        if (_type == 0)
        {
            iconWeapon.SetSprite(GameManager.nameSpriteWeapon[_indexWeapon][5]);
        }
        else if (_type == 1)
        {
            iconWeapon.SetSprite(nameSpriteGun[_indexWeapon]);
        }
        else
        {
            iconWeapon.SetSprite(nameSpriteSkin[_indexWeapon]);
        }
    }
    public void OnPickedUp(PickupItem item)
    {
        if (item.PickupIsMine)
        {
            // A type 0 box with index 0 grants nothing.
            if (type == 0 && indexWeapon == 0)
            {

            }
            else if(item._player != null)
            {
                item._player.GetComponent<PlayerArena>().photonView.RPC("FixWeapon", PhotonTargets.All, type, indexWeapon);
            }
            // Only the owning client calls PhotonNetwork.Destroy, which then removes the box on
            // every client.
            if (photonView.isMine)
            {
                PhotonNetwork.Destroy(gameObject);
            }
            Debug.Log("I picked up something. That's a score!");
        }
        else
        {
            Debug.Log("Someone else picked up something. Lucky!");
        }
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo infor)
    {
        if (stream.isWriting)
        {
            stream.SendNext(type);
            stream.SendNext(indexWeapon);
        }
        else
        {
            type = (int)stream.ReceiveNext();
            indexWeapon = (int)stream.ReceiveNext();
        }
    }
}
