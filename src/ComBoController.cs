/*
 * Counts consecutive hits, pulses the combo label and publishes a damage tier to
 * GameManager.numberDmgCombo. Everything resets 3 seconds after the last hit.
 */
using UnityEngine;
using DG.Tweening;

public class ComBoController : MonoBehaviour
{
	public tk2dTextMesh textMeshNumberCombo;

	public tk2dTextMesh textMeshIncreaseDmg;

	private int numberCombo;

	private bool isRun;

	public void ComBoIncrease()
	{
		numberCombo++;
		// isRun keeps pulses from stacking; one pulse is two 0.2 s yoyo loops.
		if (!isRun)
		{
			textMeshNumberCombo.DOScale(new Vector3(1.4f, 1.4f, 1.4f), 0.2f).SetEase(Ease.OutBounce).SetLoops(2, LoopType.Yoyo)
				.OnComplete(EndRun);
			isRun = true;
		}
		if (numberCombo > 10)
		{
			textMeshIncreaseDmg.gameObject.SetActive(true);
		}
		SettextIncrease();
		textMeshNumberCombo.text = numberCombo.ToString();
		textMeshNumberCombo.Commit();
		// Restarting the timer makes End fire 3 s after the last hit, not the first.
		CancelInvoke("End");
		Invoke("End", 3f);
	}

	private void SettextIncrease()
	{
		// A combo of 60 falls under 120, so the label reads 10% and the tier is 2; at exactly 10
		// the tier is 1 but the label stays hidden.
		if (numberCombo < 10)
		{
			GameManager.numberDmgCombo = 0;
		}
		else if (numberCombo < 50)
		{
			textMeshIncreaseDmg.text = "5%";
			GameManager.numberDmgCombo = 1;
		}
		else if (numberCombo < 120)
		{
			textMeshIncreaseDmg.text = "10%";
			GameManager.numberDmgCombo = 2;
		}
		else if (numberCombo < 240)
		{
			textMeshIncreaseDmg.text = "15%";
			GameManager.numberDmgCombo = 3;
		}
		else
		{
			textMeshIncreaseDmg.text = "20%";
			GameManager.numberDmgCombo = 4;
		}
		textMeshIncreaseDmg.Commit();
	}

	private void EndRun()
	{
		isRun = false;
	}

	private void End()
	{
		numberCombo = 0;
		GameManager.numberDmgCombo = 0;
		textMeshIncreaseDmg.gameObject.SetActive(false);
		// Hides this object too, so a caller must activate it again to show the next combo.
		base.gameObject.SetActive(false);
	}
}
