/*
 * Player's tower: it holds the hit points and HP bar, shows the diamond count and handles the
 * upgrade panel. GetHit drains hit points, shrinks the clipped bar and calls the UI's Lose once
 * they reach zero. Each tower upgrade costs level diamonds and refills hit points at the new
 * maximum. checkLevelTower then picks the Spine skin and enables one more gun and button for every
 * 5 levels, up to 6.
 */
using UnityEngine;
using Spine;
using Spine.Unity;
using UnityEngine.UI;

public class MyTowerController : MonoBehaviour {
    public float HpMax;
    public float curHpMax;
    public tk2dClippedSprite clipHP;
    private bool isExplode;
    public GameObject blood;
    int level = 1;
    private int price;
    public tk2dTextMesh TextMeshDiamond;
    public tk2dTextMesh textMeshPrice;
    public tk2dTextMesh textMeshLevelTower;
    public tk2dTextMesh textMeshLevelTowerBtn;

    public GameObject systemUpgrade;
    private string[] nameSkin = { "lv1", "lv1", "lv2", "lv2", "lv3", "lv3_2", "lv4" };

    public GameObject[] systemGun;
    public GameObject[] systemBtn;

    public SkeletonAnimation skeletonTower;
    public UIGamePlayController _UIGamePlay;

    // Use this for initialization
    void Start () {
        HpMax = 150000 * level;
        curHpMax = HpMax;
        checkLevelTower();
    }
	
	// Update is called once per frame
	void Update () {
        
        // This is refreshed every frame because other scripts spend from the shared total.
        TextMeshDiamond.text = GameManager.totalDiamond.ToString();
        TextMeshDiamond.Commit();
    }

    public void GetHit(int damage)
    {
        curHpMax -= damage;
        // Shifts the bar left by the damage fraction, e.g. 15000 damage against a 150000 maximum
        // moves it by 0.1.
        clipHP.ClipRect = new Rect(clipHP.ClipRect.x - (damage / HpMax), 0, 1, 1);
        // isExplode keeps Lose from being called again on later hits.
        if(curHpMax <= 0 && !isExplode)
        {
            isExplode = true;
            _UIGamePlay.Lose();
        }

    }


    void OnclickTower()
    {
        systemUpgrade.SetActive(true);
    }

    void OnclickCloseUpgrade()
    {
        systemUpgrade.SetActive(false);
    }


    public void OnclickUpgradeGun()
    {

    }

    



    void OnclickUpgradeTower()
    {
        if (GameManager.totalDiamond >= level * 1)
        {
            GameManager.totalDiamond -= level * 1;
            level = level + 1;
            CheckHpMax();
            checkLevelTower();
        }
    }

    private void CheckHpMax()
    {
        // Start uses 150000 per level, but upgrades use 100000 per level, so level 2 gets 200000.
        HpMax = 100000 * level;
        curHpMax = HpMax;
        clipHP.ClipRect = new Rect(0, 0, 1, 1);
    }

    void checkLevelTower()
    {
        price = level;
        textMeshPrice.text = level.ToString();
        textMeshPrice.Commit();
        textMeshLevelTowerBtn.text = "Lv " + level.ToString();
        textMeshLevelTowerBtn.Commit();
        textMeshLevelTower.text = "Tower level " + level.ToString();
        textMeshLevelTower.Commit();
        // Integer division: level 12 gives stage 2, skin "lv2" and guns 0 and 1 enabled; the cap
        // of 6 keeps the index within nameSkin's 7 entries and turns on all 6 guns.
        int towerStage = level / 5;
        if (towerStage > 6)
        {
            towerStage = 6;
        }
        skeletonTower.initialSkinName = nameSkin[towerStage];
        // Reinitializing makes the new initialSkinName take effect.
        skeletonTower.Initialize(true);
        for (int j = 0; j < 6; j++)
        {
            if (j < towerStage)
            {
                systemGun[j].SetActive(true);
                systemBtn[j].SetActive(true);
            }
            else
            {
                systemGun[j].SetActive(false);
                systemBtn[j].SetActive(false);
            }
        }
    }
}
