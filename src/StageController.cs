/*
 * Sets up one stage button on the map screen. It shows the stage number, locks or unlocks the
 * button against GameManager.key_stage, places a tutorial pointer on the newest stage during
 * tutorial steps 0 and 4, and on click stores the stage and loads the gameplay loading scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StageController : MonoBehaviour
{
	public int idStage;

	public int idMap;

	public GameObject LockStage;

	private GameObject tu;

	public tk2dTextMesh textMeshStage;

	private void Start()
	{
		textMeshStage.text = (idStage + 1).ToString();
		textMeshStage.Commit();
		// The global stage index is idStage + idMap * 10; for example, map 1 stage 3 is 13, and it
		// is unlocked while 13 <= key_stage.
		if (idStage + idMap * 10 <= GameManager.key_stage)
		{
			LockStage.SetActive(value: false);
			GetComponent<tk2dSprite>().SetSprite("stage_pick");
			GetComponent<BoxCollider>().enabled = true;
		}
		else
		{
			LockStage.SetActive(value: true);
			GetComponent<tk2dSprite>().SetSprite("stage_lock");
			GetComponent<BoxCollider>().enabled = false;
		}
		if (GameManager.Tutorial == 0)
		{
			// True only for the button whose global index equals key_stage, that is, the newest
			// unlocked stage.
			if (idStage == GameManager.key_stage - idMap * 10)
			{
				tutorial1();
			}
		}
		else if (GameManager.Tutorial == 4 && idStage == GameManager.key_stage - idMap * 10)
		{
			tutorial1();
		}
	}

	private void tutorial1()
	{
		tu = (Instantiate(Resources.Load("Tutorial")) as GameObject);
		tu.transform.parent = base.transform;
		tu.transform.localPosition = new Vector3(0f, 0f, -2f);
		tu.transform.localScale = Vector3.one;
		tu.GetComponent<TutorialController>()._target = base.gameObject;
	}

	public void OnclickMyself()
	{
		AudioController.Instance.SoundButtonAll();
		GameManager.stage = idStage + idMap * 10;
		// Clicking during tutorial step 4 moves the tutorial on to step 5 before the scene loads.
		if (GameManager.Tutorial == 4)
		{
			GameManager.Tutorial = 5;
		}
		SceneManager.LoadScene("LoadingGamePlay");
	}
}
