using UnityEngine;

public class SpecialPlayer : MonoBehaviour
{
    public GameObject special;
    public GameObject EffFullWeapon1, EffFullWeapon2;
}
