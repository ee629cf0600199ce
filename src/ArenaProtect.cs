/*
 * Acts as a team's protected zone: every frame it checks the players in
 * ArenaController.listPlayerArena whose team matches _type and switches their mortal state by
 * distance from the zone. Only the horizontal distance counts, with a 3-unit radius. _type is
 * streamed from the view's owner.
 */
using ExitGames.Client.Photon;
using Photon;
using UnityEngine;

public class ArenaProtect : PunBehaviour, IPunObservable
{
    public int _type;

    private void Update()
    {
        for (int i = 0; i < ArenaController.listPlayerArena.Count; i++)
        {
            if (ArenaController.listPlayerArena[i] != null)
            {

                // Team 0 goes with _type 0 and team 1 with _type 1; players of the other team are
                // left alone.
                if ((ArenaController.listPlayerArena[i].team == 0 && _type == 0) || (ArenaController.listPlayerArena[i].team == 1 && _type == 1))
                {
                    float dis = Mathf.Abs(ArenaController.listPlayerArena[i].transform.position.x - transform.position.x);
                    // Example: player x = 10, zone x = 12 → distance 2 < 3 → ChangeMortal(true).
                    // The flag is checked first so ChangeMortal runs only on a change, not every
                    // frame.
                    if (dis < 3)
                    {
                        if (ArenaController.listPlayerArena[i].isMotal == false)
                        {
                            ArenaController.listPlayerArena[i].ChangeMortal(true);
                        }

                    }
                    else
                    {
                        if (ArenaController.listPlayerArena[i].isMotal == true)
                        {
                            ArenaController.listPlayerArena[i].ChangeMortal(false);
                        }
                    }
                }

            }
        }
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo infor)
    {
        if (stream.isWriting)
        {
            stream.SendNext(_type);
        }
        else
        {
            _type = (int)stream.ReceiveNext();
        }
    }
}
