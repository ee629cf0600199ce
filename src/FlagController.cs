using UnityEngine;

public class FlagController : MonoBehaviour
{
    public void GetFlag(string countryCode, string style, int size, Vector3 scale) { }
}
