/*
 * At start, shows one of six named sprites chosen by indexXoay, which must be 0 to 5.
 */
using UnityEngine;

public class Skill3Xoay : MonoBehaviour
{
    public int indexXoay;

    string[] nameSpriteXoay = new string[] { "xoay1", "xoay2", "xoay3", "xoay4", "xoay5", "xoay6" };

    void Start()
    {
        GetComponent<tk2dSprite>().SetSprite(nameSpriteXoay[indexXoay]);
    }
}
