/*
 * Runs the skin tab of the shop: it shows the current character model, the skin list with level
 * names, stats and upgrade bars, and lets the player try on or equip a skin. OnEnable picks the
 * weapon or gun model from ShopCon.isWp, because LoadSkin later dresses that model through
 * _PlayerShop, so LoadCharacter must run first. GameManager.levelSkin drives every row, and a
 * level of 0 means the skin is locked. Selecting a skin moves the Selected marker and previews it,
 * while the Equiped marker and GameManager.idSkin change only for owned skins. Upgrades go through
 * a DialogUpgrade prefab, and SetAgainInfo redraws the rows.
 */
using UnityEngine;

public class ShopSkinController : MonoBehaviour
{
	private string[] nameSkin = new string[14]
	{
		"IRON",
		"MAJOR",
		"SOLDIER",
		"ASSASSIN",
		"SANTA",
		"PERVERT",
		"GOKU",
		"SPARTACUS",
		"WARRIOR",
		"BEAST",
		"REAPER",
		"CHRISTMAS",
		"SAMURAI",
		"PANTHER"
	};

	/// <summary>
	/// Shown instead of the special stat for skin 0, indexed by level minus one, so it covers
	/// levels 1 to 10.
	/// </summary>
	private float[] showatkspeedShop = new float[10] { 0.1f, 0.1f, 0.1f, 0.2f, 0.2f, 0.3f, 0.3f, 0.4f, 0.4f, 0.5f };

	/// <summary>
	/// X offsets for the upgrade scroll marker, indexed directly by skin level 0 to 10, which is
	/// why it has one more entry than the ten-level stat table.
	/// </summary>
	private float[] posXScroll = new float[11]
	{
		-0.46f, -0.37f, -0.28f, -0.2f, -0.11f, -0.01f, 0.07f, 0.17f, 0.25f, 0.34f,
		0.42f
	};

	/// <summary>
	/// Skin currently previewed on the model, which can differ from the equipped GameManager.idSkin
	/// when a locked skin is being tried on.
	/// </summary>
	private int idSkinNow;

	public GameObject[] btnSkin;

	public GameObject[] btnUpgrade;

	public GameObject[] playerWp;

	public GameObject[] playerGun;

	private GameObject _PlayerShop;

	public Transform Selected;

	public Transform Equiped;

	public Transform scrollClip;

	public tk2dTextMesh[] textMeshUpgrade;

	public tk2dTextMesh[] TextMeshName;

	public tk2dTextMesh[] textMeshDmg;

	public tk2dTextMesh[] textMeshHp;

	public tk2dTextMesh[] textMeshDodge;

	public tk2dTextMesh[] textMeshSpecial;

	public tk2dClippedSprite[] clipUpgrade;

	public ShopController ShopCon;

	/// <summary>
	/// A negative GameManager.idSkin hides the Equiped marker through SetEquiped, but skin 0 is
	/// still previewed so the model and the Selected marker have a valid target.
	/// </summary>
	private void OnEnable()
	{
		if (ShopCon.isWp)
		{
			LoadCharacter(GameManager.idWp, isWp: true);
		}
		else
		{
			LoadCharacter(GameManager.idGun, isWp: false);
		}
		idSkinNow = GameManager.idSkin;
		SetLevel();
		SetEquiped(idSkinNow);
		if (idSkinNow >= 0)
		{
			LoadSkin(idSkinNow);
		}
		else
		{
			LoadSkin(0);
		}
		SettextMeshInfo();
	}

	/// <summary>
	/// Turns on only the entry whose index equals id and keeps it in _PlayerShop, then applies its
	/// saved equipment. If no index matches, _PlayerShop keeps its earlier value.
	/// </summary>
	private void LoadCharacter(int id, bool isWp)
	{
		if (isWp)
		{
			for (int i = 0; i < playerWp.Length; i++)
			{
				if (i == id)
				{
					playerWp[i].SetActive(value: true);
					_PlayerShop = playerWp[i];
				}
				else
				{
					playerWp[i].SetActive(value: false);
				}
			}
		}
		else
		{
			for (int j = 0; j < playerGun.Length; j++)
			{
				if (j == id)
				{
					playerGun[j].SetActive(value: true);
					_PlayerShop = playerGun[j];
				}
				else
				{
					playerGun[j].SetActive(value: false);
				}
			}
		}
		_PlayerShop.GetComponent<EquipmentClothes>().Equipment();
	}

	private void OnclickSkin(tk2dUIItem uiitem)
	{
		AudioController.Instance.SoundButtonAll();
		int index = uiitem.gameObject.GetComponent<IndexController>().index;
		SetSkin(index);
	}

	/// <summary>
	/// SetEquiped runs on every click, so an owned skin is equipped even when it is already
	/// previewed. The model is reloaded only when the id changes, which lets a locked skin be
	/// previewed without being equipped.
	/// </summary>
	public void SetSkin(int id)
	{
		SetEquiped(id);
		if (id != idSkinNow)
		{
			LoadSkin(id);
			idSkinNow = id;
		}
	}

	/// <summary>
	/// Stats come from the Data tables at level minus one. A locked skin (level 0) shows its
	/// level-1 values from index 0; for example, level 3 reads index 2.
	/// </summary>
	private void SettextMeshInfo()
	{
		for (int i = 0; i < textMeshDmg.Length; i++)
		{
			if (GameManager.levelSkin[i] > 0)
			{
				textMeshDmg[i].text = Data.damageSkin[i][GameManager.levelSkin[i] - 1].ToString();
				textMeshHp[i].text = Data.hpSkin[i][GameManager.levelSkin[i] - 1].ToString();
				textMeshDodge[i].text = Data.dodgeSkin[i][GameManager.levelSkin[i] - 1].ToString() + "%";
				// Skin 0 has no percentage special, so it shows the attack-speed value from
				// showatkspeedShop without a "%".
				if (i != 0)
				{
					textMeshSpecial[i].text = Data.specialSkin[i][GameManager.levelSkin[i] - 1] + "%";
				}
				else
				{
					textMeshSpecial[i].text = showatkspeedShop[GameManager.levelSkin[i] - 1].ToString();
				}
			}
			else
			{
				textMeshDmg[i].text = Data.damageSkin[i][0].ToString();
				textMeshHp[i].text = Data.hpSkin[i][0].ToString();
				textMeshDodge[i].text = Data.dodgeSkin[i][0] + "%";
				if (i != 0)
				{
					textMeshSpecial[i].text = Data.specialSkin[i][0] + "%";
				}
				else
				{
					textMeshSpecial[i].text = showatkspeedShop[0].ToString();
				}
			}
			textMeshDmg[i].Commit();
			textMeshHp[i].Commit();
			textMeshDodge[i].Commit();
			textMeshSpecial[i].Commit();
		}
	}

	/// <summary>
	/// A negative id only hides the marker. A locked skin (level 0) changes nothing, so
	/// GameManager.idSkin keeps the last owned skin.
	/// </summary>
	private void SetEquiped(int idG)
	{
		if (idG >= 0)
		{
			if (GameManager.levelSkin[idG] > 0)
			{
				GameManager.idSkin = idG;
				Equiped.gameObject.SetActive(value: true);
				Equiped.parent = btnSkin[idG].transform;
				Equiped.localPosition = new Vector3(-1.525f, 0.11f, 0f);
				Equiped.localScale = Vector3.one;
				ShopCon.SettextInfoPlayer();
			}
		}
		else
		{
			Equiped.gameObject.SetActive(value: false);
		}
	}

	private void OnclickUpgrade(tk2dUIItem uiitem)
	{
		AudioController.Instance.SoundButtonAll();
		int index = uiitem.gameObject.GetComponent<IndexController>().index;
		// Type 2 tells the dialog that this is a skin upgrade, and Upgrade points it back at this
		// object.
		GameObject dialogUpgrade = Instantiate(Resources.Load("SelectMap/DialogUpgrade")) as GameObject;
		dialogUpgrade.GetComponent<DialogUpgradeController>().Upgrade = base.gameObject;
		dialogUpgrade.GetComponent<DialogUpgradeController>().idWp = index;
		dialogUpgrade.GetComponent<DialogUpgradeController>().type = 2;
	}

	/// <summary>
	/// Redraws everything that depends on one skin's level. SetUpgrade and SelectedAndScrollClip
	/// re-read GameManager.levelSkin, so the level must already be updated when this is called.
	/// </summary>
	public void SetAgainInfo(int idW)
	{
		SetUpgrade(idW);
		SelectedAndScrollClip(idW);
		SetLevel();
		SettextMeshInfo();
		ShopCon.SettextInfoPlayer();
	}

	private void LoadSkin(int id)
	{
		_PlayerShop.GetComponent<EquipmentClothes>().TryEquipment(id);
		SelectedAndScrollClip(id);
		SetUpgrade(id);
	}

	/// <summary>
	/// The scroll marker's position comes from posXScroll at the skin's level; for example, level 3
	/// gives x = -0.2.
	/// </summary>
	private void SelectedAndScrollClip(int id)
	{
		Selected.parent = btnSkin[id].transform;
		Selected.localPosition = new Vector3(0.53f, 0f, 0f);
		Selected.localScale = Vector3.one;
		scrollClip.parent = btnUpgrade[id].transform;
		scrollClip.localScale = Vector3.one;
		scrollClip.localPosition = new Vector3(posXScroll[GameManager.levelSkin[id]], 0f, 0f);
	}

	/// <summary>
	/// The previewed skin's tab is drawn full opacity and scaled to 1.02. Other owned skins are
	/// dimmed to alpha 0.55, and locked skins show the lock sprite.
	/// </summary>
	public void SetUpgrade(int id)
	{
		for (int i = 0; i < GameManager.levelSkin.Length; i++)
		{
			if (i != id)
			{
				if (GameManager.levelSkin[i] == 0)
				{
					btnSkin[i].GetComponent<tk2dSprite>().SetSprite("lock tab");
					btnSkin[i].GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
				}
				else
				{
					btnSkin[i].GetComponent<tk2dSprite>().SetSprite("equip");
					btnSkin[i].GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0.55f);
				}
				btnSkin[i].transform.localScale = new Vector3(1f, 1f, 1f);
			}
			else
			{
				btnSkin[i].GetComponent<tk2dSprite>().SetSprite("equip");
				btnSkin[i].GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
				btnSkin[i].transform.localScale = new Vector3(1.02f, 1.02f, 1.02f);
			}
			if (GameManager.levelSkin[i] == 0)
			{
				textMeshUpgrade[i].text = "UNLOCK";
				btnUpgrade[i].GetComponent<tk2dSprite>().SetSprite("lock button");
				// An x of -1 shifts the clip rect one full width, leaving the progress bar empty.
				clipUpgrade[i].ClipRect = new Rect(-1f, 0f, 1f, 1f);
			}
			else if (GameManager.levelSkin[i] == 10)
			{
				textMeshUpgrade[i].text = "MAX";
				btnUpgrade[i].GetComponent<tk2dSprite>().SetSprite("upgrade tab");
				btnUpgrade[i].GetComponent<BoxCollider>().enabled = false;
				clipUpgrade[i].ClipRect = new Rect(-1f, 0f, 1f, 1f);
			}
			else
			{
				textMeshUpgrade[i].text = "UPGRADE";
				btnUpgrade[i].GetComponent<tk2dSprite>().SetSprite("upgrade tab");
				// The bar fills in tenths; for example, level 4 gives x = -1 + 0.4 = -0.6.
				clipUpgrade[i].ClipRect = new Rect(-1f + (float)GameManager.levelSkin[i] / 10f, 0f, 1f, 1f);
			}
			textMeshUpgrade[i].Commit();
		}
	}

	private void SetLevel()
	{
		for (int i = 0; i < GameManager.levelSkin.Length; i++)
		{
			// Locked skins are labelled LV 1, matching the level-1 stats shown for them.
			if (GameManager.levelSkin[i] == 0)
			{
				TextMeshName[i].text = nameSkin[i] + "  LV 1";
				TextMeshName[i].ToString();
			}
			else
			{
				TextMeshName[i].text = nameSkin[i] + "  LV " + GameManager.levelSkin[i];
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
