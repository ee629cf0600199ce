/*
 * One talent card from three trees: typeTalent 0, 1 and 2 select GameManager.levelTalentWp,
 * levelTalentGun or levelTalentDef, the matching Data table and the weapon, gun or support
 * description keys. SetParam must run first. It stores the ids, hides the upgrade button when the
 * player level or the prerequisite is not met, then calls SetTalent to fill the name, icon, level
 * pips, current and next description, and price. OnclickUpgrade checks max level, prerequisite,
 * points and coins again; on success it deducts the cost, raises the level, and AfterUpgrade
 * redraws this card and the tree through TalentController.
 */
using UnityEngine;
using TMPro;

public class UpgradeTalent : MonoBehaviour
{
    public int idTalent;
    public int typeTalent;
    /// <summary>
    /// Index, in the same tree, of the talent that must be at level 1 or higher first. Talent 0
    /// ignores it, and weapon talent 3 uses talents 5 and 6 instead.
    /// </summary>
    public int idCondition;
    public int maxLevel,point;
    /// <summary>
    /// Cost of the next level, set by SetTalent; OnclickUpgrade reads it, so SetTalent must run
    /// before any upgrade. At max level it is not refreshed, but the max-level check blocks
    /// upgrading anyway.
    /// </summary>
    private int price;
    public GameObject[] imglevel5;
    public GameObject[] imglevel4;
    public GameObject[] imglevel3;
    public GameObject level3,level4,level5;
    public tk2dSprite spriteIcon,spriteFrameIn,spriteFrameOut;
    public TextMeshPro textMeshDesNow;
    public tk2dTextMesh textMeshName,textMeshPoint;
    public TextMeshPro textMEshDesAfter;
    public GameObject Next,Cost;
    public tk2dTextMesh textMeshUpgrade,textMeshPrice;
    public TextMeshPro txtRequiredLevel;
    public GameObject btnUpgrade,TalentCon;
    /// <summary>
    /// Indexed [typeTalent][idTalent]; rows hold 8, 8 and 11 entries, which bounds the valid
    /// idTalent for each tree.
    /// </summary>
    private string[][] nameSpriteIconLight=new string[][]
    {
        new string []{"IdmgWp","critWp","reducecd","Idmgreducedef","150","firstdmg","I10dmg","ultiWp"},
        new string []{"Gun","crit","bullets","headshot","boss","lifesteal","Ispeed","Idmg" },
        new string []{"armor","iHp","speed","HP","hpunder20","reduceEff","return","exp","money","dodge","minusdiamond"}
    };
    private string[][] nameTalent=new string[][]
    {
        new string[]{"Fury","Cleave","Interlligence","Double Edged Sword","Shiver","Fresh Blood","Merciless","Assasin"},
        new string[]{"Pierce","Annihilation","Insight","Headshot","Savagery","Feast","Bounty Hunter","Battle Trance"},
        new string[]{"Weaken","Recovery","Explorer","Scars","Perseverance","Sorcery","Touch Skin","Energize","Bandit","Smart","Affinity"}
    };
    /// <summary>
    /// One row per talent. The entry at the current level is the cost of the next level, so a row
    /// needs at least maxLevel entries. For example, weapon talent 0 at level 2 costs 12500.
    /// </summary>
    private int[][] priceTalentWp=new int[][]
    {
        new int[]{4200,7800,12500,22000,37400},
        new int[]{12800,20500,29600},
        new int[]{14600,23300,34800},
        new int[]{36500,68400,130000},
        new int[]{14400,30000,45000},
        new int[]{27200,40000,88000},
        new int[]{18200,31600,46800,65000},
        new int[]{10800,25900,49400}
    };
    private int[][] priceTalentGun=new int[][]
    {
        new int[]{3500,7500,12000,22500,32400},
        new int[]{8600,22600,29300},
        new int[]{8800,25400,33800},
        new int[]{10000,28800,38800},
        new int[]{8500,17000,26000,38000,55000},
        new int[]{9000,19000,32500,48000,65000},
        new int[]{19600,38500,66000,96000},
        new int[]{29600,44400,62000}
    };
    private int[][] priceTalentDef=new int[][]
    {
        new int[]{4000,8500,17000,28000,38600},
        new int[]{6500,12000,21000,34000,50000},
        new int[]{7000,15000,25500,38000,58000},
        new int[]{10500,18900,46800,45500,68000},
        new int[]{28000,46400,69800},
        new int[]{32500,52400,79000},
        new int[]{14500,30600,53600,78600,120000},
        new int[]{5200,8800,18500,24000,32400},
        new int[]{6800,11800,20500,27400,35800},
        new int[]{12000,26000,39800,62400,96000},
        new int[]{7700,14000,22000,30500,40900}
    };
    /// <summary>
    /// The level requirement is checked only here, by hiding btnUpgrade; OnclickUpgrade does not
    /// check player level again.
    /// </summary>
    public void SetParam(GameObject TalentObject,int idTa,int typeTa,int maxLevelTa,int pointUp,int _idCondition,int levelRequire)
    {
        TalentCon = TalentObject;
        idTalent = idTa;
        typeTalent = typeTa;
        maxLevel=maxLevelTa;
        point = pointUp;
        idCondition=_idCondition;
        textMeshPoint.text = point.ToString()+" point +";
        if(GameManager.levelPlayer>=levelRequire)
        {
            txtRequiredLevel.color=new Color(0,1,0,1);
            // Talent 0 has no prerequisite, so its button is left as it is.
            if(idTalent!=0)
            {
                if(typeTalent==0)
                {
                    if(idTalent==3)
                    {
                        // Weapon talent 3 is locked unless weapon talent 5 or 6 has at least one
                        // level, mirroring its branch in OnclickUpgrade.
                        if(GameManager.levelTalentWp[5]<1&&GameManager.levelTalentWp[6]<1)
                        {
                            btnUpgrade.SetActive(false);
                        }
                    }
                    else
                    {
                        SetBtn(GameManager.levelTalentWp[idCondition]);
                    }
                    
                }
                else if(typeTalent==1)
                {
                    SetBtn(GameManager.levelTalentGun[idCondition]);
                }
                else
                {
                    SetBtn(GameManager.levelTalentDef[idCondition]);
                }
            }
        }
        else
        {
            txtRequiredLevel.color=new Color(1,0,0,1);
            btnUpgrade.SetActive(false);
        }
        // The requirement text is set for both outcomes; only its color, green or red, shows
        // whether the requirement is met.
        txtRequiredLevel.text = "Requires Level: "+levelRequire;
        textMeshPoint.Commit();
        SetTalent();
    }
    /// <summary>
    /// Only ever hides the button when the prerequisite level is 0; nothing in this class shows it
    /// again.
    /// </summary>
    private void SetBtn(int levelTalent)
    {
        if(levelTalent<1)
        {
            btnUpgrade.SetActive(false);
        }
    }
    private void SetTalent()
    {
        textMeshName.text = nameTalent[typeTalent][idTalent];
        textMeshName.Commit();
        spriteIcon.SetSprite(nameSpriteIconLight[typeTalent][idTalent]);
        switch(typeTalent)
        {
            case 0:
            spriteFrameIn.SetSprite("Nblue");
            // Pips are drawn from the current level of this talent in its own tree.
            SetImglevel(GameManager.levelTalentWp[idTalent]);
            if(idTalent==3)
            {
                // Weapon talent 3's description takes two values, the second being half the first;
                // for example, a table value of 20 fills 20 and 10.
                textMeshDesNow.text=string.Format(I2.Loc.ScriptLocalization.Get("weapon_tree_skill"+(idTalent+1)),Data.TalentWp[idTalent][GameManager.levelTalentWp[idTalent]],Data.TalentWp[idTalent][GameManager.levelTalentWp[idTalent]]/2f);
            }
            else
            {
                textMeshDesNow.text=string.Format(I2.Loc.ScriptLocalization.Get("weapon_tree_skill"+(idTalent+1)),Data.TalentWp[idTalent][GameManager.levelTalentWp[idTalent]]);
            }
            // The next-level text reads Data at level+1, so each Data row must cover levels 0
            // through maxLevel.
            if(GameManager.levelTalentWp[idTalent]<maxLevel)
            {
                if(idTalent==3)
                {
                    textMEshDesAfter.text=string.Format(I2.Loc.ScriptLocalization.Get("weapon_tree_skill"+(idTalent+1)),Data.TalentWp[idTalent][GameManager.levelTalentWp[idTalent]+1],Data.TalentWp[idTalent][GameManager.levelTalentWp[idTalent]+1]/2f);
                }
                else
                {
                    textMEshDesAfter.text = string.Format(I2.Loc.ScriptLocalization.Get("weapon_tree_skill"+(idTalent+1)),Data.TalentWp[idTalent][GameManager.levelTalentWp[idTalent]+1]);
                }
                price=priceTalentWp[idTalent][GameManager.levelTalentWp[idTalent]];
                textMeshPrice.text = price.ToString();
            }
            else
            {
                // At max level the next-level and cost groups are hidden and the button label
                // shows "Max"; textMeshPrice keeps whatever it held before.
                Next.SetActive(false);
                Cost.SetActive(false);
                textMeshUpgrade.text = "Max";
            }
            break;
            case 1:
            spriteFrameIn.SetSprite("Nred");
            SetImglevel(GameManager.levelTalentGun[idTalent]);
            textMeshDesNow.text=string.Format(I2.Loc.ScriptLocalization.Get("gun_tree_skill"+(idTalent+1)),Data.TalentGun[idTalent][GameManager.levelTalentGun[idTalent]]);
            if(GameManager.levelTalentGun[idTalent]<maxLevel)
            {
                textMEshDesAfter.text=string.Format(I2.Loc.ScriptLocalization.Get("gun_tree_skill"+(idTalent+1)),Data.TalentGun[idTalent][GameManager.levelTalentGun[idTalent]+1]);
                price=priceTalentGun[idTalent][GameManager.levelTalentGun[idTalent]];
                textMeshPrice.text = price.ToString();
            }
            else
            {
                Next.SetActive(false);
                Cost.SetActive(false);
                textMeshUpgrade.text = "Max";
            }
            break;
            case 2:
            spriteFrameIn.SetSprite("Ngreen");
            SetImglevel(GameManager.levelTalentDef[idTalent]);
            textMeshDesNow.text=string.Format(I2.Loc.ScriptLocalization.Get("support_tree_skill"+(idTalent+1)),Data.TalentDef[idTalent][GameManager.levelTalentDef[idTalent]]);
            if(GameManager.levelTalentDef[idTalent]<maxLevel)
            {
                textMEshDesAfter.text=string.Format(I2.Loc.ScriptLocalization.Get("support_tree_skill"+(idTalent+1)),Data.TalentDef[idTalent][GameManager.levelTalentDef[idTalent]+1]);
                price=priceTalentDef[idTalent][GameManager.levelTalentDef[idTalent]];
                textMeshPrice.text = price.ToString();
            }
            else
            {
                Next.SetActive(false);
                Cost.SetActive(false);
                textMeshUpgrade.text = "Max";
            }
            break;
        }
        textMeshPrice.Commit();
        textMeshUpgrade.Commit();
    }
    private void OnclickClose()
    {
        Destroy(gameObject);
    }
    /// <summary>
    /// Checks run in a fixed order: max level, prerequisite, then funds. An unmet prerequisite does
    /// nothing silently. When points and coins are both short, only the points message is shown.
    /// </summary>
    private void OnclickUpgrade()
    {
        switch(typeTalent)
        {
            case 0:
            if(idTalent!=3)
            {
                if(GameManager.levelTalentWp[idTalent]<maxLevel)
                {
                    if(GameManager.levelTalentWp[idCondition]>=1||idTalent==0)
                    {
                        if(GameManager.totalPoint>=point&&GameManager.totalCoin>=price)
                        {
                            GameManager.totalCoin-=price;
                            GameManager.totalPoint-=point;
                            GameManager.levelTalentWp[idTalent]++;
                            AfterUpgrade();
                        }
                        else if(GameManager.totalPoint<point)
                        {
                            TalentCon.GetComponent<TalentController>().ChangetextPoint();
                        }
                        else if(GameManager.totalCoin<price)
                        {
                            TalentCon.GetComponent<TalentController>().ChangetextCoin();
                        }
                    }
                }
            }
            else
            {
                if(GameManager.levelTalentWp[idTalent]<maxLevel)
                {
                    // Same purchase steps as the other weapon talents, but the prerequisite is
                    // talent 5 or 6 rather than idCondition.
                    if(GameManager.levelTalentWp[5]>=1||GameManager.levelTalentWp[6]>=1)
                    {
                        if(GameManager.totalPoint>=point&&GameManager.totalCoin>=price)
                        {
                            GameManager.totalCoin-=price;
                            GameManager.totalPoint-=point;
                            GameManager.levelTalentWp[idTalent]++;
                            AfterUpgrade();
                        }
                        else if(GameManager.totalPoint<point)
                        {
                            TalentCon.GetComponent<TalentController>().ChangetextPoint();
                        }
                        else if(GameManager.totalCoin<price)
                        {
                            TalentCon.GetComponent<TalentController>().ChangetextCoin();
                        }
                    }    
                }
            }
            break;
            case 1:
            if(GameManager.levelTalentGun[idTalent]<maxLevel)
            {
                if(GameManager.levelTalentGun[idCondition]>=1||idTalent==0)
                {
                    if(GameManager.totalPoint>=point&&GameManager.totalCoin>=price)
                    {
                        GameManager.totalCoin-=price;
                        GameManager.totalPoint-=point;
                        GameManager.levelTalentGun[idTalent]++;
                        AfterUpgrade();
                    }
                    else if(GameManager.totalPoint<point)
                    {
                        TalentCon.GetComponent<TalentController>().ChangetextPoint();
                    }
                    else if(GameManager.totalCoin<price)
                    {
                        TalentCon.GetComponent<TalentController>().ChangetextCoin();
                    }
                }
            }
            break;
            case 2:
            if(GameManager.levelTalentDef[idTalent]<maxLevel)
            {
                if(GameManager.levelTalentDef[idCondition]>=1||idTalent==0)
                {
                    if(GameManager.totalPoint>=point&&GameManager.totalCoin>=price)
                    {
                        GameManager.totalCoin-=price;
                        GameManager.totalPoint-=point;
                        GameManager.levelTalentDef[idTalent]++;
                        AfterUpgrade();
                    }
                    else if(GameManager.totalPoint<point)
                    {
                        TalentCon.GetComponent<TalentController>().ChangetextPoint();
                    }
                    else if(GameManager.totalCoin<price)
                    {
                        TalentCon.GetComponent<TalentController>().ChangetextCoin();
                    }
                }
            }
            break;
        }
    }
    /// <summary>
    /// Redraws this card first, then has the tree controller redraw the whole tree for this type,
    /// so linked cards pick up the new level.
    /// </summary>
    private void AfterUpgrade()
    {
        SetTalent();
        TalentCon.GetComponent<TalentController>().SetSkillTree(typeTalent);
    }
    /// <summary>
    /// maxLevel chooses the frame and the pip group; pips with an index below the level are shown.
    /// For example, maxLevel 4 at level 2 shows imglevel4[0] and [1] and hides [2] and [3]. Any
    /// other maxLevel changes nothing, and the other groups are not hidden here.
    /// </summary>
    private void SetImglevel(int level)
    {
        switch (maxLevel)
        {
            case 3:
            spriteFrameOut.SetSprite("Nkhung2_3");
            level3.SetActive(true);
            for(int i=0;i<3;i++)
            {
                if(i<level)
                {
                    imglevel3[i].SetActive(true);
                }
                else
                {
                    imglevel3[i].SetActive(false);
                }
            }
            break;
            case 4:
            spriteFrameOut.SetSprite("Nkhung2_4");
            level4.SetActive(true);
            for(int i=0;i<4;i++)
            {
                if(i<level)
                {
                    imglevel4[i].SetActive(true);
                }
                else
                {
                    imglevel4[i].SetActive(false);
                }
            }
            break;
            case 5:
            spriteFrameOut.SetSprite("Nkhung2_5");
            level5.SetActive(true);
            for(int i=0;i<5;i++)
            {
                if(i<level)
                {
                    imglevel5[i].SetActive(true);
                }
                else
                {
                    imglevel5[i].SetActive(false);
                }
            }
            break;
        }
    }
}
