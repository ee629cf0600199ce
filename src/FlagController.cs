/*
 * Shows the flag sprite named by the lower-cased country code and sets the object's scale.
 */
using UnityEngine;

public class FlagController : MonoBehaviour
{
    public tk2dSprite sprFlag;

    public void GetFlag(string countryCode, string style, int size, Vector3 scale)
    {
        sprFlag.SetSprite(countryCode.ToLower());
        transform.localScale = scale;
    }
}
