/*
 * Drives one projectile. Its integer type picks how long it lives, how it looks and what happens
 * when its trigger collider touches something. Start schedules its removal: through Photon when a
 * PhotonView is present, where only the owner's DestroyNetWork call removes it, and otherwise by a
 * local delayed Destroy. OnTriggerEnter2D splits on type: values 10 and above act on the Player,
 * MyTower, Shield and Platform tags, and lower values act on Enemy, EnemyShield, Rocket and, in
 * arena, rival players. Blasts come from Resources prefabs that receive damageBullet and _tar, and
 * OnPhotonSerializeView keeps type, damage and flags in step across clients.
 */
using System;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;

public class BulletController : Photon.MonoBehaviour, IPunObservable
{
	/// <summary>
	/// Lifetime by type: 15 lasts 2 s, 5 lasts 0.3 s, 1 lasts 0.45 s, 16 lasts 2.5 s, 18 lasts 1.5
	/// s and any other type 0.7 s. Types 20 and 30 get no timer here.
	/// </summary>
	private void Start()
	{
		if (this.type == 15 || this.type == 20 || this.type == 30)
		{
			if (this.type == 15)
			{
				this.DestroyObjectT(2f);
			}
			else if (this.type == 30)
			{
				// Type 30 only picks its sprite at start.
				this.SetSpriteBullet();
			}
		}
		else if (this.type == 5)
		{
			this.DestroyObjectT(0.3f);
		}
		else if (this.type == 1)
		{
			this.DestroyObjectT(0.45f);
		}
		else if (this.type == 16)
		{
			this.DestroyObjectT(2.5f);
		}
		else if (this.type == 18)
		{
			this.DestroyObjectT(1.5f);
		}
		else
		{
			this.DestroyObjectT(0.7f);
		}
		// Type 11 also spins, on top of the 0.7 s lifetime it gets from the else branch.
		if (this.type == 11)
		{
			this.Xoay();
		}
	}

	private void SetSpriteBullet()
	{
		// Integer division puts the level into bands of five: level 12 gives 12 / 5 = 2, which is
		// "B3_3". The table has seven entries, so levelWeapon[10] must stay between 0 and 34.
		int index = GameManager.levelWeapon[10] / 5;
		base.GetComponent<tk2dSprite>().SetSprite(this.nameSpritesk2Whip[index]);
	}

	private void DestroyObjectT(float time)
	{
		// With a PhotonView the removal is deferred through Invoke so that it can go through the
		// network. Without one, Unity's timed Destroy is enough.
		if (this.photonView != null)
		{
			base.Invoke("DestroyNetWork", time);
		}
		else
		{
			this.DestroyLocalObject(time);
		}
	}

	private void DestroyNetWork()
	{
		// Only the owning client removes the networked object; on other clients this call does
		// nothing.
		if (this.photonView.isMine)
		{
			PhotonNetwork.Destroy(base.gameObject);
		}
	}

	private void DestroyLocalObject(float time)
	{
		UnityEngine.Object.Destroy(base.gameObject, time);
	}

	/// <summary>
	/// Remote call that hides the bullet by setting its sprite's alpha to zero while keeping a
	/// white tint.
	/// </summary>
	[PunRPC]
	private void SetColorAlpha()
	{
		base.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0f);
	}

	private void OnTriggerEnter2D(Collider2D target)
	{
		// Types 10 and above react only to the player side and the platform. Lower types react to
		// enemies, rockets and arena opponents.
		if (this.type >= 10)
		{
			if (this.type == 30)
			{
				// Type 30 damages enemies, shielded ones included, with fixed arguments and is not
				// destroyed, so one bullet can hit several of them.
				if (target.gameObject.CompareTag("Enemy") || target.gameObject.CompareTag("EnemyShield"))
				{
					target.gameObject.GetComponentInParent<EnemyController>().Hit_Player(this.damageBullet, 20, false, true);
				}
				else if(target.gameObject.CompareTag("Platform"))
				{
					// Landing stops the body and pins it at y -2.15, the same height the ground
					// blasts below spawn at.
					base.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
					base.transform.position = new Vector3(base.transform.position.x, -2.15f, 0f);
				}
			}
			else if (target.gameObject.CompareTag("Player"))
			{
				// Type 20 passes through players and towers without effect.
				if (this.type != 20)
				{
					if (this.type == 13)
					{
						this.ExplodeBoom();
					}
					else if (this.type == 15)
					{
						this.ExplodeBoss7();
					}
					else if (this.type == 16)
					{
						this.ExplodeBoom2();
					}
					else if (this.type == 17)
					{
						this.ExplodeBoom3();
					}
					else if (this.type == 18)
					{
						// Type 18 slows the player but deals no direct damage here, unlike its
						// tower hit below.
						this.ExplodeSlow();
						target.gameObject.GetComponent<PlayerController>().Slow();
					}
					else
					{
						// Plain hits send the damage straight to the player together with _tar.
						// Type 12 also spawns a fire effect and calls Fire on the player.
						target.gameObject.GetComponent<PlayerController>().getHit_Enemy(this.damageBullet, this._tar);
						if (this.type == 12)
						{
							this.ExplodeFire();
							target.gameObject.GetComponent<PlayerController>().Fire();
						}
					}
					// Every player hit except one from type 20 consumes the bullet.
					UnityEngine.Object.Destroy(base.gameObject);
				}
			}
			else if (target.gameObject.CompareTag("MyTower"))
			{
				if (this.type != 20)
				{
					if (this.type == 13)
					{
						this.ExplodeBoom();
					}
					else if (this.type == 15)
					{
						this.ExplodeBoss7();
					}
					else if (this.type == 16)
					{
						this.ExplodeBoom2();
					}
					else if (this.type == 17)
					{
						this.ExplodeBoom3();
					}
					else if (this.type == 18)
					{
						this.ExplodeSlow();
						target.gameObject.GetComponent<MyTowerController>().GetHit(this.damageBullet);
					}
					else
					{
						target.gameObject.GetComponent<MyTowerController>().GetHit(this.damageBullet);
					}
					UnityEngine.Object.Destroy(base.gameObject);
				}
			}
			else if (target.gameObject.CompareTag("Shield"))
			{
				// Shields consume every type except 20, and the exploding types spawn their blast
				// first.
				if (this.type == 12)
				{
					this.ExplodeFire();
					UnityEngine.Object.Destroy(base.gameObject);
				}
				else if (this.type == 13)
				{
					this.ExplodeBoom();
					UnityEngine.Object.Destroy(base.gameObject);
				}
				else if (this.type == 15)
				{
					this.ExplodeBoss7();
					UnityEngine.Object.Destroy(base.gameObject);
				}
				else if (this.type == 16)
				{
					this.ExplodeBoom2();
					UnityEngine.Object.Destroy(base.gameObject);
				}
				else if (this.type == 17)
				{
					this.ExplodeBoom3();
					UnityEngine.Object.Destroy(base.gameObject);
				}
				else if (this.type != 20)
				{
					UnityEngine.Object.Destroy(base.gameObject);
				}
			}
			else if (target.gameObject.CompareTag("Platform"))
			{
				// Type 11 comes to rest on the platform instead of being destroyed, and its timer
				// removes it later. Types with no branch here, such as 18, ignore the platform.
				if (this.type == 11)
				{
					base.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
					base.transform.position = new Vector3(base.transform.position.x, -2.15f, 0f);
				}
				else if (this.type == 12)
				{
					this.ExplodeFire();
					UnityEngine.Object.Destroy(base.gameObject);
				}
				else if (this.type == 13)
				{
					this.ExplodeBoom();
					UnityEngine.Object.Destroy(base.gameObject);
				}
				else if (this.type == 15)
				{
					this.ExplodeBoss7();
					UnityEngine.Object.Destroy(base.gameObject);
				}
				else if (this.type == 16)
				{
					this.ExplodeBoom2();
					UnityEngine.Object.Destroy(base.gameObject);
				}
				else if (this.type == 17)
				{
					this.ExplodeBoom3();
					UnityEngine.Object.Destroy(base.gameObject);
				}
				else if (this.type == 20)
				{
					// Type 20 replaces itself with an RK instance at y -2, which is registered in
					// GameManager.AllColumn.
					GameObject item = UnityEngine.Object.Instantiate<GameObject>(this.RK, new Vector3(base.transform.position.x, -2f, 0f), Quaternion.identity);
					GameManager.AllColumn.Add(item);
					UnityEngine.Object.Destroy(base.gameObject);
				}
			}
		}
		else
		{
			if (target.gameObject.CompareTag("Enemy"))
			{
				if (this.type < 3)
				{
					// Destroy only takes effect at the end of the frame, so without this flag a
					// second enemy collider touched in the same frame could take damage from the
					// same bullet.
					if (!this.isTrigger)
					{
						this.isTrigger = true;
						target.gameObject.GetComponentInParent<EnemyController>().Hit_Player(this.damageBullet, 0, true, this.isSkill);
						UnityEngine.Object.Destroy(base.gameObject);
					}
				}
				else if (this.type < 7)
				{
					// Types 3 to 6 deal damage without being destroyed, so they hit every enemy
					// they cross until their timer ends.
					target.gameObject.GetComponentInParent<EnemyController>().Hit_Player(this.damageBullet, 0, true, this.isSkill);
				}
				else if (this.type == 9)
				{
					this.ExplodeHammer();
					UnityEngine.Object.Destroy(base.gameObject);
				}
				else
				{
					// Types 7 and 8 also pass through, but they pass false as the third argument.
					target.gameObject.GetComponentInParent<EnemyController>().Hit_Player(this.damageBullet, 0, false, this.isSkill);
				}
			}
			else if (target.gameObject.CompareTag("EnemyShield"))
			{
				// Unlike the Enemy branch, type 3 is consumed here, and there is no isTrigger
				// guard.
				if (this.type <= 3)
				{
					target.gameObject.GetComponentInParent<EnemyController>().Hit_Player(this.damageBullet, 0, true, this.isSkill);
					UnityEngine.Object.Destroy(base.gameObject);
				}
				else if (this.type < 7)
				{
					target.gameObject.GetComponentInParent<EnemyController>().Hit_Player(this.damageBullet, 0, true, this.isSkill);
				}
				else if (this.type == 9)
				{
					this.ExplodeHammer();
					UnityEngine.Object.Destroy(base.gameObject);
				}
				else
				{
					target.gameObject.GetComponentInParent<EnemyController>().Hit_Player(this.damageBullet, 0, false, this.isSkill);
				}
			}
			else if (target.gameObject.CompareTag("Rocket"))
			{
				// Any lower type that touches a rocket calls getHit(true, true) on it and is
				// consumed.
				target.gameObject.GetComponentInParent<Rocket>().getHit(true, true);
				UnityEngine.Object.Destroy(base.gameObject);
			}
			else if (GameManager.isArena && target.gameObject.CompareTag("Player") && target.gameObject != this._parent)
			{
				// Only the owning client applies the hit, and only to a living target on another
				// team, so other clients skip it. The bullet is then removed over the network.
				if (!target.gameObject.GetComponent<PlayerArena>().isDeath && this.photonView != null && this.photonView.isMine && this._parent != null && target.GetComponent<PlayerArena>().team != this._parent.GetComponent<PlayerArena>().team)
				{
					target.gameObject.GetComponent<PlayerArena>().HitPlayerPVP(this.damageBullet, this._parent);
					PhotonNetwork.Destroy(base.gameObject);
				}
			}
			else if (GameManager.isArena && target.gameObject.CompareTag("Shield") && target.gameObject != this._parent && this.photonView != null && this.photonView.isMine && this._parent != null && target.GetComponent<ShieldSkillController>().team != this._parent.GetComponent<PlayerArena>().team)
			{
				// A rival team's shield removes the owner's bullet without dealing damage.
				PhotonNetwork.Destroy(base.gameObject);
			}
		}
	}

	private void Xoay()
	{
		// Turns a full circle every 0.25 s and loops forever.
		base.transform.DORotate(new Vector3(0f, 0f, -360f), 0.25f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
	}

	private void ExplodeBoom()
	{
		// Spawns at the bullet's x but at y -2.15, handing damage and _tar to the Explode
		// component.
		GameObject explode = UnityEngine.Object.Instantiate(Resources.Load("ExplodeBoss1"), new Vector3(base.transform.position.x, -2.15f, 0f), Quaternion.identity) as GameObject;
		explode.GetComponent<Explode>().dmg = this.damageBullet;
		explode.GetComponent<Explode>()._tar = this._tar;
	}

	private void ExplodeBoss7()
	{
		GameObject explode = UnityEngine.Object.Instantiate(Resources.Load("ExplodeBoss7"), new Vector3(base.transform.position.x, -2.15f, 0f), Quaternion.identity) as GameObject;
		explode.GetComponent<Explode>().dmg = this.damageBullet;
		explode.GetComponent<Explode>()._tar = this._tar;
	}

	private void ExplodeBoom2()
	{
		GameObject explode = UnityEngine.Object.Instantiate(Resources.Load("ExplodeBoss5"), new Vector3(base.transform.position.x, -2.15f, 0f), Quaternion.identity) as GameObject;
		explode.GetComponent<Explode>().dmg = this.damageBullet;
		explode.GetComponent<Explode>()._tar = this._tar;
	}

	private void ExplodeBoom3()
	{
		// Unlike the ground-level blasts, this one spawns where the bullet is.
		GameObject explode = UnityEngine.Object.Instantiate(Resources.Load("ExplodeEnemy12"), base.transform.position, Quaternion.identity) as GameObject;
		explode.GetComponent<Explode>().dmg = this.damageBullet;
		explode.GetComponent<Explode>()._tar = this._tar;
	}

	private void ExplodeHammer()
	{
		GameObject explode = UnityEngine.Object.Instantiate(Resources.Load("ExplodeHammer"), base.transform.position, Quaternion.identity) as GameObject;
		// The hammer blast receives only the damage, set on CompleteAnim.
		explode.GetComponent<CompleteAnim>().damage = this.damageBullet;
	}

	private void ExplodeSlow()
	{
		// Nothing is handed to this prefab; the slow itself comes from PlayerController.Slow in
		// the hit branch.
		UnityEngine.Object.Instantiate(Resources.Load("ExplodeEnemy15"), base.transform.position, Quaternion.identity);
	}

	private void ExplodeFire()
	{
		UnityEngine.Object.Instantiate(Resources.Load("ExplodeEnemy10"), base.transform.position, Quaternion.identity);
	}

	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo infor)
	{
		// The owner writes four values and readers take them back in the same order and types, so
		// adding a field means changing both halves together.
		if (stream.isWriting)
		{
			stream.SendNext(this.damageBullet);
			stream.SendNext(this.type);
			stream.SendNext(this.isSkill);
			stream.SendNext(this.isTrigger);
		}
		else
		{
			this.damageBullet = (int)stream.ReceiveNext();
			this.type = (int)stream.ReceiveNext();
			this.isSkill = (bool)stream.ReceiveNext();
			this.isTrigger = (bool)stream.ReceiveNext();
		}
	}

	/// <summary>
	/// Read by Start and OnTriggerEnter2D to choose branches. It is synced, so remote copies take
	/// the same branches.
	/// </summary>
	public int type;

	public int damageBullet;

	/// <summary>
	/// Shooter object. In arena it rules out self-hits and supplies the team for the same-team
	/// checks.
	/// </summary>
	public GameObject _parent;

	/// <summary>
	/// Passed to PlayerController.getHit_Enemy and to the spawned Explode components.
	/// </summary>
	public GameObject _tar;

	/// <summary>
	/// Prefab spawned when a type 20 bullet reaches the platform.
	/// </summary>
	public GameObject RK;

	/// <summary>
	/// Forwarded as the last argument of Hit_Player.
	/// </summary>
	public bool isSkill;

	/// <summary>
	/// Set on the first enemy hit by types below 3, so a second overlap in the same frame is
	/// ignored.
	/// </summary>
	private bool isTrigger;

	/// <summary>
	/// Indexed by SetSpriteBullet. The last two entries are the same sprite, so the top two level
	/// bands look alike.
	/// </summary>
	private string[] nameSpritesk2Whip = new string[]
	{
		"B3",
		"B3_2",
		"B3_3",
		"B3_4",
		"B3_5",
		"B3_6",
		"B3_6"
	};
}
