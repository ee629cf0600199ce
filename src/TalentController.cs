/*
 * One skill-tree talent node. It shows its level over maxLevel, read from levelTalentWp for type
 * 0, levelTalentGun for type 1 and levelTalentDef otherwise, and shows its lock until it is open.
 * A click opens an UpgradeTalent panel with this node and its settings; the remaining methods pass
 * refreshes on to SelectMapController and the parent SkillTreeController.
 */
using UnityEngine;

public class TalentController : MonoBehaviour
{
	public int idTalent;

	public int typeTalent;

	public int maxLevel;

	public int point;

	public int idCondition;

	public int levelRequire;

	public tk2dTextMesh textMeshLevel;

	public GameObject imgLock;

	private void Start()
	{
		SetAllTalent();
	}

	public void SetAllTalent()
	{
		int[] levelTalent = GameManager.levelTalentDef;
		if (typeTalent == 0)
		{
			levelTalent = GameManager.levelTalentWp;
		}
		else if (typeTalent == 1)
		{
			levelTalent = GameManager.levelTalentGun;
		}
		textMeshLevel.text = levelTalent[idTalent] + "/" + maxLevel;
		textMeshLevel.Commit();
		bool isOpen = GameManager.levelPlayer >= levelRequire;
		// Besides the player level, talent 0 needs nothing, type-0 talent 3 needs talent 5 or 6
		// learned, and every other talent needs talent idCondition at level 1 or more.
		if (typeTalent == 0 && idTalent == 3)
		{
			isOpen = isOpen && (levelTalent[5] >= 1 || levelTalent[6] >= 1);
		}
		else if (idTalent != 0)
		{
			isOpen = isOpen && levelTalent[idCondition] >= 1;
		}
		imgLock.SetActive(!isOpen);
	}

	private void OnclickShowTalent()
	{
		AudioController.Instance.SoundButtonAll();
		GameObject upgradeTalent = Instantiate(Resources.Load("SelectMap/UpgradeTalent")) as GameObject;
		upgradeTalent.GetComponent<UpgradeTalent>().SetParam(base.gameObject, idTalent, typeTalent, maxLevel, point, idCondition, levelRequire);
	}

	public void ChangetextCoin()
	{
		FindObjectOfType<SelectMapController>().ChangeColortextCoin();
	}

	public void ChangetextPoint()
	{
		FindObjectOfType<SelectMapController>().ChangeColortextPoint();
	}

	public void SetSkillTree(int typeTalent)
	{
		SkillTreeController skillTree = GetComponentInParent<SkillTreeController>();
		if (typeTalent == 0)
		{
			skillTree.SetAlltalentWp();
		}
		else if (typeTalent == 1)
		{
			skillTree.SetAlltalentGun();
		}
		else
		{
			skillTree.SetAlltalentDef();
		}
	}
}
