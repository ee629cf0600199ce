/*
 * Controls the talent screen: two tab buttons switch between two talent panels, per-category calls
 * tell each TalentController to refresh, and a marker shows the chosen zodiac. The zodiac choice
 * is kept in GameManager.idZodiac, where -1 means none, and only zodiacs with a level above 0 can
 * be chosen.
 */
using UnityEngine;

public class SkillTreeController : MonoBehaviour
{
	public GameObject selectedZodiac;

	public tk2dTextMesh[] textMeshlevelTalent;

	public GameObject[] btnAll;

	public GameObject[] systemTalentAll;

	private int indexTree;

	public GameObject[] talentWp;

	public GameObject[] talentGun;

	public GameObject[] talentDef;

	public Transform[] posZodiac;

	private void Start()
	{
		if (GameManager.idZodiac != -1)
		{
			SetSelectedZodiac(GameManager.idZodiac);
		}
	}

	private void OnclickBtnAll(tk2dUIItem uiitem)
	{
		AudioController.Instance.SoundButtonAll();
		int index = uiitem.gameObject.GetComponent<IndexController>().index;
		SetBtnAll(index);
	}

	/// <summary>
	/// The loop is fixed at two tabs. The chosen tab's collider is disabled so it cannot be clicked
	/// again while it is open.
	/// </summary>
	public void SetBtnAll(int id)
	{
		for (int i = 0; i < 2; i++)
		{
			if (i == id)
			{
				btnAll[i].GetComponent<tk2dSprite>().SetSprite("Btn_2");
				btnAll[i].GetComponent<BoxCollider>().enabled = false;
				systemTalentAll[i].SetActive(value: true);
			}
			else
			{
				btnAll[i].GetComponent<tk2dSprite>().SetSprite("Btn_1");
				btnAll[i].GetComponent<BoxCollider>().enabled = true;
				systemTalentAll[i].SetActive(value: false);
			}
		}
	}

	/// <summary>
	/// The loop counts GameManager.levelTalentWp, so talentWp needs at least that many entries; the
	/// gun and defence versions below follow the same rule.
	/// </summary>
	public void SetAlltalentWp()
	{
		for (int i = 0; i < GameManager.levelTalentWp.Length; i++)
		{
			talentWp[i].GetComponent<TalentController>().SetAllTalent();
		}
	}

	public void SetAlltalentGun()
	{
		for (int i = 0; i < GameManager.levelTalentGun.Length; i++)
		{
			talentGun[i].GetComponent<TalentController>().SetAllTalent();
		}
	}

	public void SetAlltalentDef()
	{
		for (int i = 0; i < GameManager.levelTalentDef.Length; i++)
		{
			talentDef[i].GetComponent<TalentController>().SetAllTalent();
		}
	}

	private void OnclickZodiac(tk2dUIItem uiitem)
	{
		int index = uiitem.gameObject.GetComponent<IndexController>().index;
		SetSelectedZodiac(index);
	}

	/// <summary>
	/// Selecting a zodiac with level 0 does nothing, so the previous choice and marker stay as they
	/// were.
	/// </summary>
	public void SetSelectedZodiac(int idZ)
	{
		if (GameManager.levelZodiac[idZ] > 0)
		{
			selectedZodiac.SetActive(value: true);
			GameManager.idZodiac = idZ;
			selectedZodiac.transform.parent = posZodiac[idZ];
			selectedZodiac.transform.localPosition = Vector3.zero;
			selectedZodiac.transform.localScale = Vector3.one;
		}
	}
}
