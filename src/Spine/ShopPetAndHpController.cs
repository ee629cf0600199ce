/*
 * Runs the pet and health-potion shop tab, spending the player's gems held in GameManager.
 * OnEnable sets the potion price, places the equipped marker and refreshes the pet buttons and
 * potion count. A pet button buys an unowned pet or equips an owned one. After a purchase or
 * equip, the shared ShopController refreshes its pet models and stat panel so both views match
 * GameManager.
 */
using UnityEngine;
namespace Spine{
public class ShopPetAndHpController : MonoBehaviour {

	/// <summary>
	/// Gem cost per pet, indexed like btnPet; pet 2 is bought through InappController.Buy instead.
	/// </summary>
	private int[] pricePet = new int[]{
		500,800,1000, 1200
	};

	private int idPetNow;
	public GameObject[] btnPet;
	public GameObject[] btnBuyEquip;
	public GameObject[] textMeshPrice;
	public Transform Equiped;
	private int priceHp;
	public tk2dTextMesh[] textMeshBuyEquip;
	public tk2dTextMesh TextMeshPriceHp;
	public tk2dTextMesh textMeshHP;

	public ShopController ShopCon;

	void OnEnable(){
		idPetNow = GameManager.idPet;
		// Base price is 15 gems, lowered by the defence talent in slot 10 when it is unlocked; for
		// example, a talent value of 3 gives a price of 12.
		priceHp = 15;
		if (GameManager.levelTalentDef [10] > 0) {
			priceHp -= (int)Data.TalentDef [10] [GameManager.levelTalentDef [10]];
		}
		TextMeshPriceHp.text = priceHp.ToString ();
		TextMeshPriceHp.Commit ();
		SetEquiped (idPetNow);
		SetPet ();
		SettextHP ();
	}

		/// <summary>
		/// A negative id hides the marker. An unowned pet leaves the equipped pet and the marker
		/// unchanged.
		/// </summary>
		void SetEquiped(int idP) {
			if (idP >= 0) {
				if (GameManager.levelPet [idP] > 0) {
					GameManager.idPet = idP;
					Equiped.gameObject.SetActive (true);
					Equiped.parent = btnPet [idP].transform;
					Equiped.localPosition = new Vector3 (-1.525f, 0.11f, 0);
					Equiped.localScale = Vector3.one;
					ShopCon.SettextInfoPlayer ();
				}
			} else {
				Equiped.gameObject.SetActive (false);
			}
		}

	public void SetPet() {
		for (int i = 0; i < GameManager.levelPet.Length; i++) {
			if (GameManager.levelPet[i] == 0) {
				textMeshBuyEquip [i].gameObject.SetActive (false);
				textMeshPrice [i].SetActive (true);
				btnBuyEquip [i].GetComponent<tk2dSprite> ().SetSprite ("upgrade tab");
				btnBuyEquip [i].GetComponent<BoxCollider>().enabled = true;
			} else {
				textMeshPrice [i].SetActive (false);
				textMeshBuyEquip [i].gameObject.SetActive (true);
				// Only the equipped pet's button is disabled, so an owned pet can still be
				// equipped again after a switch.
				if (i == GameManager.idPet) {
					textMeshBuyEquip [i].text = "EQUIPED";
					btnBuyEquip [i].GetComponent<BoxCollider>().enabled = false;
					btnBuyEquip [i].GetComponent<tk2dSprite> ().SetSprite ("lock button");
				} else {
					textMeshBuyEquip [i].text = "EQUIP";
					btnBuyEquip [i].GetComponent<BoxCollider>().enabled = true;
					btnBuyEquip [i].GetComponent<tk2dSprite> ().SetSprite ("upgrade tab");
				}
			}
			textMeshBuyEquip [i].Commit ();
		}
	}

	public void ChangeGem(){
		ShopCon.ChangetextGem ();
	}

	void OnclickBuyHp(){
		AudioController.Instance.SoundButtonAll ();
		// Without enough gems, nothing is deducted; the error sound plays and the shared gem text
		// is flagged.
		if (GameManager.totalGem >= priceHp) {
			GameManager.totalGem -= priceHp;
			GameManager.totalHP++;
			SettextHP ();
		} else {
			AudioController.Instance.SoundError ();
			ChangeGem ();
		}
	}

	void SettextHP(){
		textMeshHP.text = GameManager.totalHP.ToString ();
		textMeshHP.Commit ();
	}

	void OnclickBuyEquipPet(tk2dUIItem uiitem){
		AudioController.Instance.SoundButtonAll ();
		int idcontroller = uiitem.gameObject.GetComponent<IndexController>().index;
		if (GameManager.levelPet[idcontroller] <= 0) {
			if (idcontroller == 2) {
				InappController.Buy ("com.mirorex.stickman.ghost2.pet");
			} else {
				if (GameManager.totalGem >= pricePet[idcontroller]) {
					GameManager.totalGem -= pricePet[idcontroller];
					// Buying with gems raises the level to 1 but does not equip the pet; the next
					// click on the same button equips it.
					GameManager.levelPet[idcontroller]++;
				} else {
					AudioController.Instance.SoundError ();
					ChangeGem ();
				}
			}
		} else {
			SetEquiped (idcontroller);
		}
		// The refresh runs after every click, including a failed purchase, and uses the state as
		// it stands then.
		SetPet ();
		ShopCon.SetPet ();
		ShopCon.SettextInfoPlayer ();
	}
}
}
