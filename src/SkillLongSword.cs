using UnityEngine;

public class SkillLongSword : MonoBehaviour
{
    public void ChayStart(int dmg) { }
}
