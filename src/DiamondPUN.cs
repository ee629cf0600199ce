/*
 * Animates a dropped diamond toward the object tagged "pointDiamond" at a constant speed of 8
 * units per second (SetSpeedBased makes the value a speed, not a duration). On arrival, only the
 * master client adds a reward to GameManager.totalDiamond. The reward rises with the wave index (1
 * below wave 10, up to 80 from wave 5000). The master then broadcasts the new total through
 * DefensePUN.SetDiamond. Every client destroys its own copy.
 */
using UnityEngine;

using DG.Tweening;

public class DiamondPUN : Photon.MonoBehaviour
{

    public int countWave;

    /// <summary>
    /// Write-only; lets DefensePUN give each client's copy the view ID the master allocated.
    /// </summary>
    public int ViewID
    {
        set
        {
            this.photonView.viewID = value;
        }
    }

    // Use this for initialization
    void Start()
    {
        Vector3 endValue = GameObject.FindGameObjectWithTag("pointDiamond").transform.position;

        this.transform.DOMove(endValue, 8f).SetSpeedBased(true).SetEase(Ease.Linear).OnComplete(delegate
        {
            if (PhotonNetwork.isMasterClient)
            {
                if (countWave < 10)
                {
                    GameManager.totalDiamond++;
                }
                else if (countWave < 50)
                {
                    GameManager.totalDiamond += 2;
                }
                else if (countWave < 200)
                {
                    GameManager.totalDiamond += 4;
                }
                else if (countWave < 500)
                {
                    GameManager.totalDiamond += 8;
                }
                else if (countWave < 1000)
                {
                    GameManager.totalDiamond += 15;
                }
                else if (countWave < 3000)
                {
                    GameManager.totalDiamond += 30;
                }
                else if (countWave < 5000)
                {
                    GameManager.totalDiamond += 50;
                }
                else
                {
                    GameManager.totalDiamond += 80;
                }


                DefensePUN.instance.SetDiamond(GameManager.totalDiamond);
            }

            Destroy(this.gameObject);
        });
    }

    [PunRPC]
    public void DiamondRpc(int diamond)
    {
        DefensePUN.instance.SetDiamond(diamond);
    }
}
