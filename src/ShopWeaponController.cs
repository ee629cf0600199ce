/*
 * Runs the weapon tab of the shop: it shows the weapon models and a row per weapon with name, tier
 * icon, stats and upgrade progress, all driven by GameManager.levelWeapon, where 0 means locked.
 * Levels run in tiers of five: the bar fills over four steps, the fifth is an EVOLVE step, and
 * level / 5 selects the tier icon and frame. Clicking a row previews that weapon and equips it if
 * owned. Clicking upgrade opens a DialogUpgrade prefab of type 0, and SetAgainInfo redraws
 * afterwards. While GameManager.Tutorial is 1, a tutorial pointer marks the first upgrade button
 * until a dialog is opened.
 */
using System;
using UnityEngine;

public class ShopWeaponController : MonoBehaviour
{
	private string[] nameWp = new string[11]
	{
		"PUNCH",
		"NUNCHAKU",
		"SWORD",
		"DOUBLE BLADE",
		"SHURIKEN",
		"GIANT SWORD",
		"SHIELD & SWORD",
		"HAMMER",
		"SCYTHE",
		"LONG SWORD",
		"WHIP SWORD"
	};

	/// <summary>
	/// Frame sprite names indexed by tier (level / 5). Tier 5, reached only at level 25, reuses the
	/// last name.
	/// </summary>
	private string[] nameFrame = new string[6] { "khung-1", "khung-2", "khung-3", "khung-4", "khung-5", "khung-5" };

	private int idWpNow;

	public GameObject[] btnWeapon;

	public GameObject[] btnUpgrade;

	public GameObject[] playerWp;

	private GameObject _playerShop;

	/// <summary>
	/// Tutorial pointer spawned by tutorialShopWp, destroyed in checkDialog.
	/// </summary>
	private GameObject tu;

	public Transform Selected;

	public Transform Equiped;

	public Transform scrollClip;

	public tk2dTextMesh[] textMeshUpgrade;

	public tk2dTextMesh[] TextMeshName;

	public tk2dTextMesh[] textMeshDmg;

	public tk2dTextMesh[] textMeshCrit;

	public tk2dTextMesh[] textMeshAtkSpeed;

	public tk2dTextMesh[] textMeshEff;

	public tk2dClippedSprite[] clipUpgrade;

	public tk2dSprite[] spriteIcon;

	public tk2dSprite[] spriteFrame;

	public ShopController ShopCon;

	/// <summary>
	/// LoadCharacter must run before SetEquiped because it also places the Selected marker and
	/// draws the upgrade rows for the current weapon.
	/// </summary>
	private void OnEnable()
	{
		LoadCharacter(GameManager.idWp);
		idWpNow = GameManager.idWp;
		SetLevel();
		SetIcon();
		SettextMeshInfo();
		SetEquiped(idWpNow);
		if (GameManager.Tutorial == 1)
		{
			tutorialShopWp();
		}
	}

	private void tutorialShopWp()
	{
		tu = (Instantiate(Resources.Load("Tutorial")) as GameObject);
		tu.transform.parent = base.transform;
		// Placed at the first upgrade button's x and y, with z = -2 to set its depth.
		tu.transform.position = new Vector3(btnUpgrade[0].transform.position.x, btnUpgrade[0].transform.position.y, -2f);
		tu.GetComponent<TutorialController>()._target = base.gameObject;
	}

	private void OnclickWeapon(tk2dUIItem uiitem)
	{
		AudioController.Instance.SoundButtonAll();
		int index = uiitem.gameObject.GetComponent<IndexController>().index;
		SetEquipWeapon(index);
	}

	/// <summary>
	/// Equipping is attempted on every click, but the model is reloaded only when the id changes. A
	/// locked weapon can be previewed while GameManager.idWp stays on the owned one.
	/// </summary>
	public void SetEquipWeapon(int id)
	{
		SetEquiped(id);
		if (id != idWpNow)
		{
			LoadCharacter(id);
			idWpNow = id;
		}
	}

	/// <summary>
	/// Has no negative check, so idW must be a valid index. Locked weapons (level 0) leave
	/// GameManager.idWp and the marker unchanged.
	/// </summary>
	private void SetEquiped(int idW)
	{
		if (GameManager.levelWeapon[idW] > 0)
		{
			GameManager.idWp = idW;
			Equiped.parent = btnWeapon[idW].transform;
			Equiped.localPosition = new Vector3(-1.525f, 0.11f, 0f);
			Equiped.localScale = Vector3.one;
			ShopCon.SettextInfoPlayer();
		}
	}

	/// <summary>
	/// Stats are read from the Data tables at level minus one, with locked weapons showing their
	/// index 0 values. Weapon 0 always shows "None" for the effect chance.
	/// </summary>
	private void SettextMeshInfo()
	{
		for (int i = 0; i < textMeshDmg.Length; i++)
		{
			if (GameManager.levelWeapon[i] > 0)
			{
				textMeshDmg[i].text = Data.damageWp[i][GameManager.levelWeapon[i] - 1].ToString();
				textMeshCrit[i].text = Data.critchanceWp[i][GameManager.levelWeapon[i] - 1].ToString() + "%";
				textMeshAtkSpeed[i].text = Data.atkSpeedWpShop[i][GameManager.levelWeapon[i] - 1].ToString();
				if (i == 0)
				{
					textMeshEff[i].text = "None";
				}
				else
				{
					textMeshEff[i].text = Data.EffChanceWp[i][GameManager.levelWeapon[i] - 1].ToString() + "%";
				}
			}
			else
			{
				textMeshDmg[i].text = Data.damageWp[i][0].ToString();
				textMeshCrit[i].text = Data.critchanceWp[i][0].ToString() + "%";
				textMeshAtkSpeed[i].text = Data.atkSpeedWpShop[i][0].ToString();
				if (i == 0)
				{
					textMeshEff[i].text = "None";
				}
				else
				{
					textMeshEff[i].text = Data.EffChanceWp[i][0].ToString() + "%";
				}
			}
			textMeshDmg[i].Commit();
			textMeshCrit[i].Commit();
			textMeshAtkSpeed[i].Commit();
			textMeshEff[i].Commit();
		}
	}

	private void OnclickUpgrade(tk2dUIItem uiitem)
	{
		AudioController.Instance.SoundButtonAll();
		int index = uiitem.gameObject.GetComponent<IndexController>().index;
		checkDialog(index);
	}

	/// <summary>
	/// Public so it can be called directly with an index. Opening the dialog also removes the
	/// tutorial pointer if one exists.
	/// </summary>
	public void checkDialog(int idD)
	{
		GameObject dialogUpgrade = Instantiate(Resources.Load("SelectMap/DialogUpgrade")) as GameObject;
		dialogUpgrade.GetComponent<DialogUpgradeController>().Upgrade = base.gameObject;
		dialogUpgrade.GetComponent<DialogUpgradeController>().idWp = idD;
		dialogUpgrade.GetComponent<DialogUpgradeController>().type = 0;
		if (tu != null)
		{
			UnityEngine.Object.Destroy(tu);
		}
	}

	public void StartTutorialGun()
	{
		ShopCon.tutorial1();
	}

	public void SetAgainInfo(int idW)
	{
		SetUpgrade(idW);
		SelectedAndScrollClip(idW);
		SetLevel();
		SetIcon();
		SettextMeshInfo();
		ShopCon.SettextInfoPlayer();
	}

	/// <summary>
	/// Activates only the model matching id and applies its equipment. _playerShop is updated only
	/// for ids other than 0. It then moves the markers and redraws the upgrade rows for id.
	/// </summary>
	private void LoadCharacter(int id)
	{
		for (int i = 0; i < playerWp.Length; i++)
		{
			if (i == id)
			{
				playerWp[i].SetActive(value: true);
				playerWp[i].GetComponent<EquipmentClothes>().Equipment();
				if (i != 0)
				{
					_playerShop = playerWp[i];
				}
			}
			else
			{
				playerWp[i].SetActive(value: false);
			}
		}
		SelectedAndScrollClip(id);
		SetUpgrade(id);
	}

	private void SelectedAndScrollClip(int id)
	{
		Selected.parent = btnWeapon[id].transform;
		Selected.localPosition = new Vector3(0.53f, 0f, 0f);
		Selected.localScale = Vector3.one;
		scrollClip.parent = btnUpgrade[id].transform;
		scrollClip.localScale = Vector3.one;
		// The marker follows the level within its five-level tier; for example, level 7 gives 7 %
		// 5 = 2 and x = -0.01. Levels 5, 10 and so on fall back to the leftmost position.
		switch (GameManager.levelWeapon[id] % 5)
		{
		case 0:
			scrollClip.localPosition = new Vector3(-0.46f, 0f, 0f);
			break;
		case 1:
			scrollClip.localPosition = new Vector3(-0.24f, 0f, 0f);
			break;
		case 2:
			scrollClip.localPosition = new Vector3(-0.01f, 0f, 0f);
			break;
		case 3:
			scrollClip.localPosition = new Vector3(0.21f, 0f, 0f);
			break;
		case 4:
			scrollClip.localPosition = new Vector3(0.42f, 0f, 0f);
			break;
		}
	}

	public void SetUpgrade(int id)
	{
		for (int i = 0; i < GameManager.levelWeapon.Length; i++)
		{
			if (i != id)
			{
				if (GameManager.levelWeapon[i] == 0)
				{
					btnWeapon[i].GetComponent<tk2dSprite>().SetSprite("lock tab");
					btnWeapon[i].GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
				}
				else
				{
					btnWeapon[i].GetComponent<tk2dSprite>().SetSprite("equip");
					btnWeapon[i].GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0.55f);
				}
				btnWeapon[i].transform.localScale = new Vector3(1f, 1f, 1f);
			}
			else
			{
				btnWeapon[i].GetComponent<tk2dSprite>().SetSprite("equip");
				btnWeapon[i].GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
				btnWeapon[i].transform.localScale = new Vector3(1.02f, 1.02f, 1.02f);
			}
			if (GameManager.levelWeapon[i] == 0)
			{
				textMeshUpgrade[i].text = "UNLOCK";
				btnUpgrade[i].GetComponent<tk2dSprite>().SetSprite("lock button");
				clipUpgrade[i].ClipRect = new Rect(-1f, 0f, 1f, 1f);
			}
			else if (GameManager.levelWeapon[i] == 20 && i == 0)
			{
				textMeshUpgrade[i].text = "MAX";
				btnUpgrade[i].GetComponent<tk2dSprite>().SetSprite("upgrade tab");
				btnUpgrade[i].GetComponent<BoxCollider>().enabled = false;
				clipUpgrade[i].ClipRect = new Rect(-1f, 0f, 1f, 1f);
			}
			else if (GameManager.levelWeapon[i] == 25 && i != 0)
			{
				textMeshUpgrade[i].text = "MAX";
				btnUpgrade[i].GetComponent<tk2dSprite>().SetSprite("upgrade tab");
				btnUpgrade[i].GetComponent<BoxCollider>().enabled = false;
				clipUpgrade[i].ClipRect = new Rect(-1f, 0f, 1f, 1f);
			}
			else if ((GameManager.levelWeapon[i] + 1) % 5 == 0)
			{
				textMeshUpgrade[i].text = "EVOLVE";
				btnUpgrade[i].GetComponent<tk2dSprite>().SetSprite("upgrade tab");
				clipUpgrade[i].ClipRect = new Rect(0f, 0f, 1f, 1f);
			}
			else
			{
				textMeshUpgrade[i].text = "UPGRADE";
				btnUpgrade[i].GetComponent<tk2dSprite>().SetSprite("upgrade tab");
				// The bar fills in quarters within the tier; for example, level 7 gives 7 % 5 = 2
				// and x = -1 + 0.5 = -0.5.
				int levelTemp = GameManager.levelWeapon[i] % 5;
				clipUpgrade[i].ClipRect = new Rect(-1f + (float)levelTemp / 4f, 0f, 1f, 1f);
			}
			textMeshUpgrade[i].Commit();
		}
	}

	/// <summary>
	/// The tier is level / 5; for example, level 12 gives tier 2, which selects the icon
	/// GameManager.nameSpriteWeapon[i][2] and the frame nameFrame[2].
	/// </summary>
	private void SetIcon()
	{
		for (int i = 0; i < spriteIcon.Length; i++)
		{
			int levelshow = GameManager.levelWeapon[i] / 5;
			spriteIcon[i].SetSprite(GameManager.nameSpriteWeapon[i][levelshow]);
			spriteFrame[i].SetSprite(nameFrame[levelshow]);
		}
	}

	private void SetLevel()
	{
		for (int i = 0; i < GameManager.levelWeapon.Length; i++)
		{
			if (GameManager.levelWeapon[i] == 0)
			{
				TextMeshName[i].text = nameWp[i] + "  LV 1";
				TextMeshName[i].ToString();
			}
			else
			{
				TextMeshName[i].text = nameWp[i] + "  LV " + GameManager.levelWeapon[i];
				TextMeshName[i].ToString();
			}
		}
	}

	public void ChangeCoin()
	{
		ShopCon.ChangetextCoin();
	}

	public void ChangeGem()
	{
		ShopCon.ChangetextGem();
	}
}
