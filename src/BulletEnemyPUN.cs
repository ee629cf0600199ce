using UnityEngine;

public class BulletEnemyPUN : Photon.MonoBehaviour
{
    public int damageBullet;
    public GameObject _tar;
}
