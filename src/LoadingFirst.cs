/*
 * Fills a loading bar in 60 steps of 0.02 s while moving Player across with it, then loads the
 * Menu scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingFirst : MonoBehaviour
{
	public tk2dClippedSprite clipBar;

	private float stepPercent;

	public Transform Player;

	private void Start()
	{
		GameManager.isMSGamePlay = false;
		// WaitForSeconds uses scaled time, so the steps need a time scale of 1 to run at this
		// pace.
		Time.timeScale = 1f;
		stepPercent = 1.665f;
		StartCoroutine(EndLoading());
	}

	private IEnumerator EndLoading()
	{
		for (int i = 0; i < 60; i++)
		{
			yield return new WaitForSeconds(0.02f);
			// Sixty steps of 0.01665 shift the clip by 0.999 in all.
			clipBar.ClipRect = new Rect(clipBar.ClipRect.x + stepPercent / 100f, 0f, 1f, 1f);
			Player.position = new Vector3(-4.1f + stepPercent * i * 8.3f / 100f, Player.position.y, 0f);
		}
		SceneManager.LoadScene("Menu");
	}
}
