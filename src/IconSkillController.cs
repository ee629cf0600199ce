using UnityEngine;

public class IconSkillController : MonoBehaviour
{
    public void UseSkill() { }
    public void SetTimeCoolDown() { }
    public void SetTimeCoolDownNormal() { }
    public void ChangeButtonSkill(int idWp) { }
}
