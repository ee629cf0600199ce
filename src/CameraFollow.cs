/*
 * Keeps a camera at y 0 and z -10 while tracking Player's x. typeCamera chooses how strongly it
 * follows, and GameManager.isArena widens the allowed range. Start snaps to the player once, but
 * only outside arena and defense multiplayer, and Update then repositions the camera every frame.
 * The two shake methods set isShake so that Update stops overwriting the position until the
 * DOTween shake's Finish callback clears it.
 */
using DG.Tweening;
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
	private void Start()
	{
		// Start reads Player without a null check, so outside these modes Player must already be
		// assigned.
		if (!GameManager.isArena && !GameManager.isDefenseMultiplayer)
		{
			base.transform.position = new Vector3(this.Player.transform.position.x, 0f, -10f);
		}
	}

	private void Update()
	{
		if (this.Player != null && !this.isShake)
		{
			if (this.typeCamera == 0)
			{
				if (GameManager.isArena)
				{
					// Type 0 follows one-to-one, shifted by offset.x plus 2: player x 5 with
					// offset.x 1 puts the camera at x 2.
					base.transform.position = new Vector3(Mathf.Clamp(this.Player.transform.position.x - this.offset.x - 2f, -10.7f, 18.7f), 0f, -10f);
				}
				else
				{
					base.transform.position = new Vector3(Mathf.Clamp(this.Player.transform.position.x - this.offset.x - 2f, -6.5f, 13f), 0f, -10f);
				}
			}
			else if (this.typeCamera == 1)
			{
				if (GameManager.isArena)
				{
					// Types 1 to 3 move by only a fraction of the player's x. Here x 10 gives 0.5,
					// while x 20 gives 1.0 and clamps to 0.935, or to 0.6 outside arena. Any other
					// typeCamera leaves the camera still.
					base.transform.position = new Vector3(Mathf.Clamp(this.Player.transform.position.x / 20f, -0.53f, 0.935f), 0f, -10f);
				}
				else
				{
					base.transform.position = new Vector3(Mathf.Clamp(this.Player.transform.position.x / 20f, -0.25f, 0.6f), 0f, -10f);
				}
			}
			else if (this.typeCamera == 2)
			{
				if (GameManager.isArena)
				{
					base.transform.position = new Vector3(Mathf.Clamp(this.Player.transform.position.x / 6f, -1.78f, 3.11f), 0f, -10f);
				}
				else
				{
					base.transform.position = new Vector3(Mathf.Clamp(this.Player.transform.position.x / 6f, -1.1f, 1.95f), 0f, -10f);
				}
			}
			else if (this.typeCamera == 3)
			{
				if (GameManager.isArena)
				{
					base.transform.position = new Vector3(Mathf.Clamp(this.Player.transform.position.x / 1.6f, -6.7f, 11.7f), 0f, -10f);
				}
				else
				{
					base.transform.position = new Vector3(Mathf.Clamp(this.Player.transform.position.x / 1.6f, -4.1f, 8f), 0f, -10f);
				}
			}
		}
	}

	public void ShakeCamera()
	{
		this.isShake = true;
		base.transform.DOShakePosition(0.6f, 0.4f, 20, 50f, false, true).SetEase(Ease.Linear).OnComplete(new TweenCallback(this.Finish));
	}

	public void ShakeCamera1()
	{
		this.isShake = true;
		// A shorter, weaker version of ShakeCamera.
		base.transform.DOShakePosition(0.2f, 0.25f, 20, 40f, false, true).SetEase(Ease.Linear).OnComplete(new TweenCallback(this.Finish));
	}

	private void Finish()
	{
		this.isShake = false;
	}

	public int typeCamera;

	public GameObject Player;

	public Vector3 offset;

	private bool isShake;
}
