using UnityEngine;
#if CONFIG_360
using Sirenix.OdinInspector;
#endif

public class ShopController : MonoBehaviour {
	public GameObject[] btnShopAll;
	public GameObject[] systemShopAll;
	public GameObject[] PlayerGunAndWp;
	public GameObject[] Pets;
	public GameObject selectMapCon;
	public Transform Selected;

	public TMPro.TextMeshPro[] textMeshTitle;
	public tk2dTextMesh[] textMeshInfo;
	public tk2dTextMesh textMeshLevel;
    public tk2dSprite spriteLastInfo;
    public bool isWp;

	private string[] nameSpriteLastIconInfoWp = new string[]{"attack","stun","slow","fire","ice","stun","ice","stun","slow","ice","stun"};
	private GameObject tu;
	int dodge;
	int damageSkin;
	int damagePlayer;
	int damageWp;
	int percentDmg;
	float Hp;
	float healthSkin;
	float percentHp;
	int crit;
	int percentCrit;
	float atkSpeed;
	float percentatkSpeed;

	float[] showatkspeedShop = new float[]{
		0.1f, 0.1f, 0.1f, 0.2f, 0.2f, 0.3f, 0.3f, 0.4f, 0.4f, 0.5f
	};

	void Start(){
		SetWhenBtnShopAll (0);
		textMeshLevel.text = "LV."+GameManager.levelPlayer;
		textMeshLevel.Commit ();
		SetPet ();
	}

	public void tutorial1(){
		tu = Instantiate(Resources.Load("Tutorial")) as GameObject;	
		tu.transform.parent = btnShopAll [1].transform;
		tu.transform.localPosition = new Vector3(0,0,-2);
		tu.transform.localScale = Vector3.one;
		tu.GetComponent<TutorialController> ()._target = this.gameObject;
	}
	public void tutorial2(){
		tu = Instantiate(Resources.Load("Tutorial")) as GameObject;	
		tu.transform.parent = btnShopAll [2].transform;
		tu.transform.localPosition = new Vector3(0,0,-2);
		tu.transform.localScale = Vector3.one;
		tu.GetComponent<TutorialController> ()._target = this.gameObject;
	}

	void OnclickBtnShopAll(tk2dUIItem uiitem){
		AudioController.Instance.SoundButtonAll ();
		int idcontroller = uiitem.gameObject.GetComponent<IndexController>().index;
		SetWhenBtnShopAll(idcontroller);
	}

	public void SetWhenBtnShopAll(int idbtn){
		Selected.parent = btnShopAll [idbtn].transform;
		Selected.localPosition = new Vector3(0f,0.03f,0f);
		Selected.localScale = Vector3.one;
		if (idbtn == 0) {
			isWp = true;
		} else if (idbtn == 1) {
			isWp = false;
		}
		for (int i = 0; i < btnShopAll.Length; i++) {
			if (i == idbtn) {
				btnShopAll [i].GetComponent<BoxCollider>().enabled = false;
				textMeshTitle [i].color = new Color (58f / 255f, 1f, 1f, 1f);
				systemShopAll [i].SetActive (true);
			} else {
				btnShopAll [i].GetComponent<BoxCollider>().enabled = true;
				textMeshTitle [i].color = new Color (7f / 255f, 58f / 255f, 85f / 255f, 1f);
				systemShopAll [i].SetActive (false);
			}
		}
		if (idbtn < 2) {
			for (int i = 0; i < PlayerGunAndWp.Length; i++) {
				if (i == idbtn) {
					PlayerGunAndWp [i].SetActive (true);
				} else {
					PlayerGunAndWp [i].SetActive (false);
				}
			}
		}
		SettextInfoPlayer ();
		if (GameManager.Tutorial == 3 && idbtn == 2) {
			GameManager.Tutorial = 4;
		}
		if (GameManager.Tutorial == 4) {
			selectMapCon.GetComponent<SelectMapController> ().tutorialBack ();
		}
		if (tu != null) {
			Destroy (tu);
		}
	}

	public void ChangetextCoin(){
		selectMapCon.GetComponent<SelectMapController> ().ChangeColortextCoin ();
	}
	public void ChangetextGem(){
		selectMapCon.GetComponent<SelectMapController> ().ChangeColortextGem ();
	}

	public void SettextInfoPlayer(){
		SetDataPlayer ();

		textMeshInfo [0].text = damageWp.ToString ();
		textMeshInfo [1].text = crit.ToString ()+"%";
		textMeshInfo [2].text = atkSpeed.ToString ();
		textMeshInfo [3].text = Hp.ToString ();
		textMeshInfo [4].text = dodge.ToString ()+"%";

		for (int i = 0; i < textMeshInfo.Length; i++) {
			textMeshInfo [i].Commit ();
		}
	}

	private void SetDataPlayer(){
		percentHp = 0;
		percentCrit = 0;
		percentDmg = 0;
		percentatkSpeed = 0;
		if (GameManager.idSkin >= 0) {
			dodge = Data.dodgeSkin [GameManager.idSkin] [GameManager.levelSkin [GameManager.idSkin] - 1];
			if (GameManager.levelTalentDef [9] > 0) {
				dodge += (int)Data.TalentDef [9] [GameManager.levelTalentDef [9]];
			}
			damageSkin = Data.damageSkin [GameManager.idSkin] [GameManager.levelSkin [GameManager.idSkin] - 1];
			healthSkin = Data.hpSkin [GameManager.idSkin] [GameManager.levelSkin [GameManager.idSkin] - 1];
			switch (GameManager.idSkin) {
			case 0:
				percentatkSpeed = showatkspeedShop [GameManager.levelSkin [0] - 1];
				break;
			case 1:
				percentCrit = Data.specialSkin [1] [GameManager.levelSkin [1] - 1];
				break;
			case 2:
				percentHp = Data.specialSkin [2] [GameManager.levelSkin [2] - 1];
				break;
			case 3:
				percentHp = Data.specialSkin [3] [GameManager.levelSkin [3] - 1];
				break;
			case 4:
				percentCrit = Data.specialSkin [4] [GameManager.levelSkin [4] - 1];
				break;
			case 5:
				percentDmg = Data.specialSkin [5] [GameManager.levelSkin [5] - 1];
				break;
			case 6:
				percentDmg = Data.specialSkin [6] [GameManager.levelSkin [6] - 1];
				break;
			case 7:
				percentHp = Data.specialSkin [7] [GameManager.levelSkin [7] - 1];
				break;
			case 8:
				percentDmg = Data.specialSkin [8] [GameManager.levelSkin [8] - 1];
				break;
			case 9:
				percentHp = Data.specialSkin [9] [GameManager.levelSkin [9] - 1];
				break;
			case 10:
				percentDmg = Data.specialSkin [10] [GameManager.levelSkin [10] - 1];
				break;
			case 11:
				percentHp = Data.specialSkin [11] [GameManager.levelSkin [11] - 1];
				break;
			case 12:
				percentDmg = Data.specialSkin [12] [GameManager.levelSkin [12] - 1];
				break;
			case 13:
				percentHp = Data.specialSkin [13] [GameManager.levelSkin [13] - 1];
				break;
			}
		}
		if (GameManager.idPet == 1) {
			percentHp += 30;
		} else if (GameManager.idPet == 2) {
			percentDmg += 20;
		} else if (GameManager.idPet == 3) {
			percentDmg += 30;
			percentCrit += 10;
		}
		Hp = 2000 + (int)(500 * Mathf.Pow (GameManager.levelPlayer, 1.4f))+healthSkin;
		Hp = Hp + (int)(Hp * percentHp/100);
		if (GameManager.levelTalentDef [3] > 0) {
			Hp = Hp + (int)(Hp * Data.TalentDef [3] [GameManager.levelTalentDef [3]] / 100);
		}
		damagePlayer = 50 + GameManager.levelPlayer*50+damageSkin;
		if (isWp) {
			float dmg = Data.damageWp [GameManager.idWp] [GameManager.levelWeapon [GameManager.idWp] - 1];
			damageWp = damagePlayer + (int)dmg;
			damageWp = damageWp + (int)(dmg*Data.TalentWp[0][GameManager.levelTalentWp[0]]/100);
			crit = Data.critchanceWp [GameManager.idWp] [GameManager.levelWeapon [GameManager.idWp] - 1];
			if (GameManager.levelTalentWp [1] > 0) {
				crit += (int)Data.TalentWp [1] [GameManager.levelTalentWp [1]];
			}
			atkSpeed = Data.atkSpeedWpShop [GameManager.idWp] [GameManager.levelWeapon [GameManager.idWp] - 1];
			if (GameManager.idWp == 0) {
				spriteLastInfo.color = new Color(1,1,1,0);
				textMeshInfo [5].text = "None";
			} else {
				spriteLastInfo.color = new Color(1,1,1,1);
				spriteLastInfo.SetSprite (nameSpriteLastIconInfoWp [GameManager.idWp]);
				textMeshInfo [5].text = Data.EffChanceWp [GameManager.idWp] [GameManager.levelWeapon [GameManager.idWp] - 1].ToString ()+"%";
			}
		} else {
			float dmg = Data.damageGun [GameManager.idGun] [GameManager.levelGun [GameManager.idGun] - 1];
			damageWp = damagePlayer + (int)dmg;
			damageWp = damageWp + (int)(dmg*Data.TalentGun[0][GameManager.levelTalentGun[0]]/100);
			crit = Data.critchanceGun [GameManager.idGun] [GameManager.levelGun [GameManager.idGun] - 1];
			if (GameManager.levelTalentGun [1] > 0) {
				crit += (int)Data.TalentGun [1] [GameManager.levelTalentGun [1]];
			}
			atkSpeed = Data.atkSpeedGunShop [GameManager.idGun] [GameManager.levelGun [GameManager.idGun] - 1];
			spriteLastInfo.color = new Color(1,1,1,1);
			spriteLastInfo.SetSprite ("numberbullet");
			textMeshInfo [5].text = Data.numberBulletGun [GameManager.idGun] [GameManager.levelGun [GameManager.idGun] - 1].ToString();
		}
		damageWp = damageWp + damageWp * percentDmg/100;
		crit = crit + percentCrit;
		atkSpeed = atkSpeed + percentatkSpeed;
	}

	public void SetPet() {
		for (int i = 0; i < 4; i++) {
			if (i == GameManager.idPet) {
				Pets [i].SetActive (true);
			} else {
				Pets [i].SetActive (false);
			}
		}
	}
}
