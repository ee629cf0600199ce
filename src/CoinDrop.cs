/*
 * Drives a dropped pickup. Type 2 tweens to the object tagged pointDiamond, adds diamonds scaled
 * by countWave on arrival and destroys itself. Every other type bounces on platforms up to three
 * times, always to the same side, which Start picks. After that its collider becomes a trigger.
 * Types 0 and 3 then jump toward the player and chase it every frame, while the rest show Eff and
 * move only while GameManager.isStop is set. A 4.5 second timer forces the chasing state even if
 * the bounces never finish.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class CoinDrop : MonoBehaviour
{
	public int type;

	private bool isComplete;

	public int countWave;

	/// <summary>
	/// Counted bounces; once it reaches 3, the next collision of any kind switches the coin to
	/// trigger mode.
	/// </summary>
	private int count;

	private GameObject _Player;

	public GameObject Eff;

	public int numberCoin;

	private float numberscale;

	/// <summary>
	/// 0 sends each bounce to the right and 1 to the left, fixed for the coin's life.
	/// </summary>
	private int random;

	private void Start()
	{
		if (type != 2)
		{
			_Player = GameObject.FindGameObjectWithTag("Player");
            Invoke("completeWay2", 4.5f);
            // Grows with the coin's value: numberCoin 100 gives 0.7 + 0.1 = 0.8; only type 0
            // applies it.
            numberscale = 0.7f + 0.001f * numberCoin;
			if (type == 0)
			{
				base.transform.localScale = new Vector3(numberscale, numberscale, numberscale);
			}
			random = UnityEngine.Random.Range(0, 2);
		}
		else
		{
			_Player = GameObject.FindGameObjectWithTag("pointDiamond");
		}
	}

	private void Update()
	{
		if (type != 2)
		{
			if (type == 0 || type == 3)
			{
				if (isComplete)
				{
					// Chases at 8 units per second; the target height is re-rolled every frame
					// between 0.3 and 0.6 above the player.
					base.transform.position = Vector3.MoveTowards(base.transform.position, _Player.transform.position + new Vector3(0f, UnityEngine.Random.Range(0.3f, 0.6f)), 8f * Time.deltaTime);
				}
			}
			else if (GameManager.isStop)
			{
				base.transform.position = Vector3.MoveTowards(base.transform.position, _Player.transform.position + new Vector3(0f, UnityEngine.Random.Range(0.3f, 0.6f)), 8f * Time.deltaTime);
			}
			// Keeps non-diamond coins between x -12 and 18, however they were pushed.
			base.transform.position = new Vector3(Mathf.Clamp(base.transform.position.x, -12f, 18f), base.transform.position.y, base.transform.position.z);
		}
		else if (!isComplete)
		{
			// Speed-based, so 8 is units per second, not a duration; isComplete stops a new tween
			// from starting every frame.
			base.transform.DOLocalMove(_Player.transform.position, 8f).SetEase(Ease.Linear).SetSpeedBased(true).OnComplete(AddDiamond);
			isComplete = true;
		}
	}

	private void AddDiamond()
	{
		// Tiers by wave: countWave 120 falls in the under-200 tier and adds 4.
		if (countWave < 10)
		{
			GameManager.totalDiamond++;
		}
		else if (countWave < 50)
		{
			GameManager.totalDiamond += 2;
		}
		else if (countWave < 200)
		{
			GameManager.totalDiamond += 4;
		}
		else if (countWave < 500)
		{
			GameManager.totalDiamond += 8;
		}
		else if (countWave < 1000)
		{
			GameManager.totalDiamond += 15;
		}
		else if (countWave < 3000)
		{
			GameManager.totalDiamond += 30;
		}
		else if (countWave < 5000)
		{
			GameManager.totalDiamond += 50;
		}
		else
		{
			GameManager.totalDiamond += 80;
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void OnCollisionEnter2D(Collision2D target)
	{
		if (type != 2)
		{
			if (count < 3)
			{
				if (target.gameObject.CompareTag("Platform"))
				{
					// Parenting lets the coin ride along with a moving platform.
					base.transform.parent = target.transform;
					// A bounce counts only when a platform lies within 0.3 units below the coin,
					// so side hits parent the coin without pushing it.
					if (Physics2D.BoxCast(base.transform.position, new Vector2(0.3f, 0.1f), 0f, Vector2.down, 0.3f, 1 << LayerMask.NameToLayer("Platform")).collider)
					{
						if (random == 0)
						{
							GetComponent<Rigidbody2D>().AddForce(new Vector2(UnityEngine.Random.Range(0.1f, 0.35f), 1f) * UnityEngine.Random.Range(240, 280));
						}
						else
						{
							GetComponent<Rigidbody2D>().AddForce(new Vector2(UnityEngine.Random.Range(-0.35f, -0.1f), 1f) * UnityEngine.Random.Range(240, 280));
						}
						count++;
					}
				}
			}
			else
			{
				// A trigger collider raises no further collision callbacks, so this branch runs
				// once.
				GetComponent<BoxCollider2D>().isTrigger = true;
				GetComponent<Rigidbody2D>().gravityScale = 0f;
				if (type == 0 || type == 3)
				{
					// The jump targets the player's position as sampled now; completeWay then
					// hands over to the per-frame chase in Update.
					base.transform.DOJump(_Player.transform.position + new Vector3(UnityEngine.Random.Range(-0.2f, 0.2f), UnityEngine.Random.Range(0f, 0.7f), 0f), 5f, 1, UnityEngine.Random.Range(0.8f, 2f)).SetEase(Ease.Linear).OnComplete(completeWay);
				}
				else
				{
					Eff.SetActive(true);
				}
			}
		}
	}

    private void completeWay2()
    {
        // For types 0 and 3 this starts the chase even while the coin is still bouncing.
        GetComponent<BoxCollider2D>().isTrigger = true;
        isComplete = true;
    }

	private void completeWay()
	{
		isComplete = true;
	}
}
