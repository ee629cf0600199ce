/*
 * Keeps track of the castle's health, level and upgrade panel. The level sets max HP at 100000 per
 * level, the upgrade cost (equal to the level), the Spine tower skin and how many of the six gun
 * and button pairs are active. Upgrades and hits travel by RPC so every client holds the same
 * level and HP, while only the master sends hits and the defeat notice. The HP bar is drawn by
 * sliding the clip rectangle's x by the fraction of HP lost.
 */
using UnityEngine;
using TMPro;
using Photon;

public class CastlePUN : Photon.MonoBehaviour {
    public float HpMax;
    public float curHpMax;
    public tk2dClippedSprite clipHP;
    bool isExplode;
    int price;

    public tk2dTextMesh textMeshPrice;
    public tk2dTextMesh textMeshLevelTower;
    public tk2dTextMesh textMeshLevelTowerBtn;
    public GameObject systemUpgrade;
    public GameObject[] systemGun;
    public GameObject[] systemBtn;

    public Spine.Unity.SkeletonAnimation skeletonTower;

    public UIGamePlayController _UIGamePlay;
    /// <summary>
    /// Seven skins indexed by level/5, with the index capped at 6.
    /// </summary>
    string[] nameSkin = new string[] { "lv1", "lv1", "lv2", "lv2", "lv3", "lv3_2", "lv4" };

    int level = 1;


    // Start is called before the first frame update
    void Start() {
        CheckHpMax();
        CheckLevelTower();
    }

    public void OnClickOpen() {
        if (!DefensePUN.instance.isPlaying)
            return;
        if (systemUpgrade != null)
            systemUpgrade.SetActive(true);
    }

    public void OnClickClose() {
        if (systemUpgrade != null)
            systemUpgrade.SetActive(false);
    }

    public void OnClickUpgradeCastle() {
        // The cost equals the current level, so going from level 4 to 5 costs 4 diamonds.
        if (GameManager.totalDiamond >= level) {
            GameManager.totalDiamond -= level;
            level++;
            photonView.RPC("UpgradeCastleSuccessful", PhotonTargets.All, level);
            DefensePUN.instance.SetDiamond(GameManager.totalDiamond);
        }
    }

    [PunRPC]
    public void UpgradeCastleSuccessful(int level) {
        this.level = level;
        CheckHpMax();
        CheckLevelTower();
    }

    void CheckHpMax() {
        // Every upgrade also restores full HP and resets the bar.
        HpMax = 100000 * level;
        curHpMax = HpMax;
        clipHP.ClipRect = new Rect(0, 0, 1, 1);
    }

    void CheckLevelTower() {
        price = level;
        textMeshPrice.text = level.ToString();
        textMeshPrice.Commit();
        textMeshLevelTowerBtn.text = "Lv " + level.ToString();
        textMeshLevelTower.text = "Tower level " + level.ToString();
        textMeshLevelTower.Commit();
        // Level 12 gives stage 2, so the third skin is used and guns 0 and 1 are enabled; from
        // level 30 on, all six are enabled.
        int towerStage = level / 5;
        if (towerStage > 6)
            towerStage = 6;
        skeletonTower.initialSkinName = nameSkin[towerStage];
        skeletonTower.Initialize(true);

        // systemGun and systemBtn each need at least six entries.
        for (int i = 0; i < 6; i++) {
            if (i < towerStage) {
                systemGun[i].SetActive(true);
                systemBtn[i].SetActive(true);
            } else {
                systemGun[i].SetActive(false);
                systemBtn[i].SetActive(false);
            }
        }
    }

    public void GetHit(int damage) {
        if (!PhotonNetwork.isMasterClient)
            return;
        // Only the master reports hits, so the damage is applied once on each client through the
        // RPC.
        photonView.RPC("HitRpc", PhotonTargets.All, damage);
    }

    [PunRPC]
    public void HitRpc(int damage) {
        curHpMax -= damage;
        // Shifts the clip left by the fraction lost: with HpMax 200000, a 50000 hit moves x by
        // -0.25.
        clipHP.ClipRect = new Rect(clipHP.ClipRect.x - (damage) / HpMax, 0, 1, 1);
        // isExplode is set on every client so defeat triggers once, but only the master broadcasts
        // LoseRpc.
        if (curHpMax <= 0 && !isExplode) {
            isExplode = true;
            if (!PhotonNetwork.isMasterClient)
                return;
            photonView.RPC("LoseRpc", PhotonTargets.All);
        }
    }

    [PunRPC]
    public void LoseRpc() {
        DefensePUN.instance.Lose();
    }
}
