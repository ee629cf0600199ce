/*
 * Gives a dropped item a ten-second lifetime and blinks it from the seventh second until it is
 * removed. Each frame it also keeps the item's x within -12 to 18.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestroyItemController : MonoBehaviour {

    // Use this for initialization
    void Start () {
        Destroy(gameObject, 10f);
        Invoke("ItemSapMat", 7f);
	}

    void ItemSapMat()
    {
        StartCoroutine(ItemNhapNhay());
        // Reschedules itself every 0.5 s; each blink dims the sprite to 60% alpha for 0.2 s, and
        // the repeats end when the object is destroyed at 10 s.
        Invoke("ItemSapMat", 0.5f);
    }

    IEnumerator ItemNhapNhay()
    {
        GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0.6f);
        yield return new WaitForSeconds(0.2f);
        GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
    }

    void Update()
    {
        transform.position = new Vector3(Mathf.Clamp(transform.position.x, -12f, 18f), transform.position.y, transform.position.z);
    }
}
