using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public void getHit_Enemy(int damage, GameObject _Enemy) { }
    public void Sock() { }
    public void Slow() { }
    public void Fire() { }
    public void FireBurn() { }
    public void DmgAfterCrit() { }
    public void InstanceCombo() { }
    public void InstanceShieldBlockPlayer() { }
    public void ReturnDamage(int damage) { }
    public void AfterEnemyDie() { }
    public void OnclickAttack() { }
    public void OnclickGun() { }
    public void Gun6() { }
}
