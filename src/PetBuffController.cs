/*
 * Makes a pet hover near the player. Update walks it toward the player when more than 1.5 units
 * away on x; otherwise it starts a linear DOTween past the player, and FlipMove chains further
 * crossings. UpDown separately loops one-second vertical tweens, and turnRight/turnLeft mirror the
 * sprite.
 */
using UnityEngine;
using DG.Tweening;

public class PetBuffController : MonoBehaviour
{
	GameObject Player;
	float distance;
	/// <summary>
	/// True while a patrol tween drives horizontal motion, so Update starts no second one.
	/// </summary>
	bool isMove = false;
	Tween _tweenMove;
	public int type;

	// Start is called before the first frame update
	void Start()
	{
		Player = GameObject.FindGameObjectWithTag("Player");
		UpDown();
	}

	// Update is called once per frame
	void Update()
	{

		distance = Mathf.Abs(transform.position.x - Player.transform.position.x);

		if (distance > 1.5f)
		{

			// Killing the patrol tween keeps it from fighting the manual walk.
			_tweenMove.Kill();
			isMove = false;

			if (transform.position.x < Player.transform.position.x)
			{
				transform.Translate(Vector2.right * 2f * Time.deltaTime);
				turnRight();
			}

			else
			{
				transform.Translate(-Vector2.right * 2f * Time.deltaTime);
				turnLeft();
			}
		}
		else if (!isMove)
		{
			if (transform.position.x < Player.transform.position.x)
			{
				// With the player at x=0 and the pet at x=-1, the pet tweens to x=1.5 over 3
				// seconds; the target is fixed when the tween starts.
				_tweenMove = transform.DOMoveX(Player.transform.position.x + 1.5f, 3f).SetEase(Ease.Linear).OnComplete(FlipMove);
				turnRight();
			}
			else
			{
				_tweenMove = transform.DOMoveX(Player.transform.position.x - 1.5f, 3f).SetEase(Ease.Linear).OnComplete(FlipMove);
				turnLeft();
			}
			isMove = true;
		}
	}

	void FlipMove()
	{
		if (transform.position.x < Player.transform.position.x)
		{
			_tweenMove = transform.DOMoveX(Player.transform.position.x + 2f, 3f).SetEase(Ease.Linear).OnComplete(FlipMove);
			turnRight();
		}
		else
		{
			_tweenMove = transform.DOMoveX(Player.transform.position.x - 2f, 3f).SetEase(Ease.Linear).OnComplete(FlipMove);
			turnLeft();
		}
		isMove = true;
	}

	void UpDown()
	{
		int rand = Random.Range(0, 2);

		if (rand == 0)
		{

			transform.DOMoveY(Player.transform.position.y + Random.Range(0.8f, 1.2f), 1f).SetEase(Ease.Linear).OnComplete(UpDown);
		}
		else
		{
			transform.DOMoveY(Player.transform.position.y + Random.Range(0, 0.4f), 1f).SetEase(Ease.Linear).OnComplete(UpDown);

		}
	}

	void turnRight()
	{
		// Type 0 uses swapped scale signs compared with other types.
		if (type == 0)
		{
			transform.localScale = new Vector3(-1, 1, 1);
		}
		else
		{
			transform.localScale = new Vector3(1, 1, 1);
		}
			
	}

	void turnLeft()
	{
		if (type == 0)
		{
			transform.localScale = new Vector3(1, 1, 1);
		}
		else
		{
			transform.localScale = new Vector3(-1, 1, 1);
		}
	}

		}
