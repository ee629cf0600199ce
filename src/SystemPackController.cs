using UnityEngine;

public class SystemPackController : MonoBehaviour
{
    public void ShowPackIndex(int packIndex) { }
}
