using UnityEngine;

public class ShieldController : MonoBehaviour
{
    public float hpShield, maxhpShield;
    public GameObject _Player;
    public void Explode() { }
}
