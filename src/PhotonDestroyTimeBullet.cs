using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ExitGames.Client.Photon;

public class PhotonDestroyTimeBullet : Photon.MonoBehaviour
{
    public void DestroyTime(float time)
    {
        StartCoroutine(DestroyBullet(time));
    }
    IEnumerator DestroyBullet(float time)
	{
        yield return new WaitForSeconds(time);
        // Only the owning client calls the network destroy. On other clients the timer ends and
        // does nothing.
        if (photonView.isMine)
        {
            PhotonNetwork.Destroy(gameObject);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
