using UnityEngine;

public class TalentController : MonoBehaviour
{
    public void SetAllTalent() { }
    public void ChangetextCoin() { }
    public void ChangetextPoint() { }
    public void SetSkillTree(int typeTalent) { }
}
