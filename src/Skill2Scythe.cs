using UnityEngine;

public class Skill2Scythe : MonoBehaviour
{
    public int damage;
}
