using UnityEngine;

public class Skill3WhipSword : MonoBehaviour
{
    public int dmg;
    public bool isRight;
}
