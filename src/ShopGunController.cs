using UnityEngine;
#if CONFIG_360
using Sirenix.OdinInspector;
#endif

public class ShopGunController : MonoBehaviour {
	private string[] nameWp = new string[]{"PISTOL", "MP5", "SHOTGUN", "SNIPER RIFLE", "LASER", "MEGA BUSTER", "GUITAR", "MACHINE", "ELECTRIC", "SOCCER"};
	private string[] nameFrame = new string[]{"khung-1", "khung-2", "khung-3", "khung-4", "khung-5", "khung-5"};
	private int idGunNow;
	public GameObject[] btnGun;
    public GameObject[] btnUpgrade;
	public GameObject[] playerGun;
	private GameObject tu;
	public Transform Selected;
	public Transform Equiped;
	public Transform scrollClip;

	public tk2dTextMesh[] textMeshUpgrade;
	public tk2dTextMesh[] TextMeshName;
    public tk2dTextMesh[] textMeshDmg;
	public tk2dTextMesh[] textMeshCrit;
	public tk2dTextMesh[] textMeshAtkSpeed;
	public tk2dTextMesh[] textMeshBullet;
	public tk2dClippedSprite[] clipUpgrade;
	public tk2dSprite[] spriteFrame;

	public ShopController ShopCon;
	public Transform pointParent;

	void OnEnable(){
		
		LoadCharacter (GameManager.idGun);
		idGunNow = GameManager.idGun;
		SetLevel ();
		SetIcon ();
		SetEquiped (idGunNow);
		SettextMeshInfo ();
		if (GameManager.Tutorial == 2) {
			tutorialShopGun ();
		}
	}
	void tutorialShopGun(){
		tu = Instantiate(Resources.Load("Tutorial")) as GameObject;			
		tu.transform.parent = this.transform;
		tu.transform.position = new Vector3( btnUpgrade[0].transform.position.x, btnUpgrade[0].transform.position.y,-2);
		tu.GetComponent<TutorialController>()._target = this.gameObject;
	}
	private void SettextMeshInfo(){
		for (int i = 0; i < textMeshDmg.Length; i++) {
			if (GameManager.levelGun [i] > 0) {
                textMeshDmg[i].text = Data.damageGun[i][GameManager.levelGun[i] - 1].ToString ();
				textMeshCrit [i].text = Data.critchanceGun [i] [GameManager.levelGun [i] - 1].ToString ()+"%";
				textMeshAtkSpeed [i].text = Data.atkSpeedGunShop [i] [GameManager.levelGun [i] - 1].ToString ();
				textMeshBullet [i].text = Data.numberBulletGun [i] [GameManager.levelGun [i] - 1].ToString ();
			} else {
                textMeshDmg[i].text = Data.damageGun[i][0].ToString();
				textMeshCrit [i].text = Data.critchanceGun [i] [0].ToString ()+"%";
				textMeshAtkSpeed [i].text = Data.atkSpeedGunShop [i] [0].ToString ();
				textMeshBullet [i].text = Data.numberBulletGun [i] [0].ToString ();
			}
            textMeshDmg[i].Commit ();
			textMeshCrit [i].Commit ();
			textMeshAtkSpeed [i].Commit ();
		}
	}

	void OnclickWeapon(tk2dUIItem uiitem){
		AudioController.Instance.SoundButtonAll ();
		int idcontroller = uiitem.gameObject.GetComponent<IndexController>().index;
		SetEquipGun (idcontroller);
	}

	void SetEquiped(int idG) {
		if (GameManager.levelGun [idG] > 0) {
			GameManager.idGun = idG;
			Equiped.parent = btnGun [idG].transform;
			Equiped.localPosition = new Vector3 (-1.525f, 0.11f, 0);
			Equiped.localScale = Vector3.one;
			ShopCon.SettextInfoPlayer ();
		}
	}

	public void SetEquipGun(int id) {
		SetEquiped (id);
		if (id != idGunNow) {
			LoadCharacter (id);
			idGunNow = id;
		}
	}

	void OnclickUpgrade(tk2dUIItem uiitem){
		AudioController.Instance.SoundButtonAll ();
		int id = uiitem.gameObject.GetComponent<IndexController>().index;
		checkDialog (id);
	}

	public void checkDialog(int idD){
		GameObject DialogUpgrade = Instantiate(Resources.Load("SelectMap/DialogUpgrade")) as GameObject;
		DialogUpgrade.GetComponent<DialogUpgradeController>().Upgrade = this.gameObject;
		DialogUpgrade.GetComponent<DialogUpgradeController>().idWp = idD;
		DialogUpgrade.GetComponent<DialogUpgradeController>().type = 1;

		if (tu != null) {
			Destroy (tu);
		}
	}

	public void StartTutorialSkin(){
		ShopCon.tutorial2 ();
	}

	public void SetAgainInfo(int idW){
		SetUpgrade (idW);
		SelectedAndScrollClip (idW);
		SetLevel ();
		SetIcon ();
		SettextMeshInfo ();
		ShopCon.SettextInfoPlayer ();
	}
	void LoadCharacter(int id){
		for (int i = 0; i < playerGun.Length; i++) {
			if (i == id) {
				playerGun [i].SetActive (true);
				playerGun [i].GetComponent<EquipmentClothes>().Equipment ();
			} else {
				playerGun [i].SetActive (false);
			}
		}
		SelectedAndScrollClip (id);
		SetUpgrade (id);
	}

	void SelectedAndScrollClip(int id){
		Selected.parent = btnGun [id].transform;
		Selected.localPosition = new Vector3 (0.53f, 0, 0);
		Selected.localScale = Vector3.one;

		scrollClip.parent = btnUpgrade [id].transform;
		scrollClip.localScale = Vector3.one;
		switch (GameManager.levelGun [id] % 5) {
		case 0:
			scrollClip.localPosition = new Vector3 (-0.46f, 0, 0);
			break;
		case 1:
			scrollClip.localPosition = new Vector3 (-0.24f, 0, 0);
			break;
		case 2:
			scrollClip.localPosition = new Vector3 (-0.01f, 0, 0);
			break;
		case 3:
			scrollClip.localPosition = new Vector3 (0.21f, 0, 0);
			break;
		case 4:
			scrollClip.localPosition = new Vector3 (0.42f, 0, 0);
			break;
		}
	}
		
	public void SetUpgrade(int id){
		for (int i = 0; i < GameManager.levelGun.Length; i++) {
			if (i != id) {
				if (GameManager.levelGun [i] == 0) {
					btnGun [i].GetComponent<tk2dSprite> ().SetSprite ("lock tab");
					btnGun [i].GetComponent<tk2dSprite>().color = new Color(1,1,1,1);
				} else {
					btnGun [i].GetComponent<tk2dSprite> ().SetSprite ("equip");
					btnGun [i].GetComponent<tk2dSprite>().color = new Color(1,1,1,0.55f);
				}
				btnGun [i].transform.localScale = new Vector3 (1, 1, 1);
			} else {
				btnGun [i].GetComponent<tk2dSprite> ().SetSprite ("equip");
				btnGun [i].GetComponent<tk2dSprite>().color = new Color(1,1,1,1);
				btnGun [i].transform.localScale = new Vector3 (1.02f, 1.02f, 1.02f);
			}
			if (GameManager.levelGun [i] == 0) {
				textMeshUpgrade [i].text = "UNLOCK";
				btnUpgrade [i].GetComponent<tk2dSprite>().SetSprite ("lock button");
				clipUpgrade [i].ClipRect = new Rect (-1, 0, 1, 1);
			} else if (GameManager.levelGun [i] == 20) {
				textMeshUpgrade [i].text = "MAX";
				btnUpgrade [i].GetComponent<tk2dSprite>().SetSprite ("upgrade tab");
				btnUpgrade [i].GetComponent<BoxCollider> ().enabled = false;
				clipUpgrade [i].ClipRect = new Rect (-1, 0, 1, 1);
			} else if ((GameManager.levelGun [i] + 1) % 5 == 0) {
				textMeshUpgrade [i].text = "EVOLVE";
				btnUpgrade [i].GetComponent<tk2dSprite>().SetSprite ("upgrade tab");
				clipUpgrade [i].ClipRect = new Rect (0, 0, 1, 1);
			} else {
				textMeshUpgrade [i].text = "UPGRADE";
				btnUpgrade [i].GetComponent<tk2dSprite>().SetSprite ("upgrade tab");
				int levelTemp = GameManager.levelGun [i] % 5;
				clipUpgrade [i].ClipRect = new Rect (-1 + (float)levelTemp / 4f, 0, 1, 1);
			}
			textMeshUpgrade [i].Commit ();
		}
	}

	void SetLevel(){
		for (int i = 0; i < GameManager.levelGun.Length; i++) {
			if (GameManager.levelGun [i] == 0) {
				TextMeshName [i].text = nameWp [i] + "  LV 1";
				TextMeshName [i].ToString ();
			} else {
				TextMeshName [i].text = nameWp [i] + "  LV " + GameManager.levelGun [i];
				TextMeshName [i].ToString ();
			}
		}
	}
	void SetIcon(){
		for (int i = 0; i < 6; i++) {
			int levelshow = GameManager.levelGun [i] / 5;
			spriteFrame [i].SetSprite (nameFrame [levelshow]);
		}
	}

	public void ChangeCoin(){
		ShopCon.ChangetextCoin ();
	}

	public void ChangeGem(){
		ShopCon.ChangetextGem ();
	}

}
