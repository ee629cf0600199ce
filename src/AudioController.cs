/*
 * Holds background music and a set of sound-effect clips in a single instance that survives scene
 * loads. Awake keeps the first instance, sets BGmusic's mute from GameManager.key_music and starts
 * it. Update then re-applies mute every frame from key_music and isMSGamePlay. Each Sound method
 * plays its clip only when GameManager.key_sound is 1, by starting the PlaySound coroutine. That
 * coroutine makes a temporary GameObject with its own AudioSource and destroys it after the clip's
 * length, so effects can overlap.
 */
using System.Collections;
using UnityEngine;

public class AudioController : MonoBehaviour
{
	AudioSource fxSound;
	public AudioClip NoneAtk;
	public AudioClip NoneSkill1;
	public AudioClip NunAtk;
	public AudioClip ScytheAtk;
	public AudioClip SwordAtk;
	public AudioClip SwordSkill2;
	public AudioClip SwordSkill3;
	public AudioClip XoayAtk;
	public AudioClip XoayRange;
	public AudioClip CloudAtk;
	public AudioClip CloudSkill3;
	public AudioClip Gun1;
	public AudioClip Gun2;
	public AudioClip Gun3;
	public AudioClip Gun4;
	public AudioClip Gun5;
	public AudioClip Gun6;
	public AudioClip GunMusic1;
	public AudioClip GunMusic2;
	public AudioClip Gun6Special;
	public AudioClip GunError;	
	public AudioClip EnemyDie;
	public AudioClip lvUP;
	public AudioClip CoinDrop;
	public AudioClip GemDrop;
	public AudioClip LazePet;
	public AudioClip buttonAll;
	public AudioClip Win;
	public AudioClip Lose;
	public AudioClip Error;
	public AudioClip IncreaseDef;
	public AudioClip IncreaseAttack;
	public AudioClip Jump;
    public AudioClip Shield;
    public AudioClip PaladinAtk;
    public AudioClip PaladinSkill1;
    public AudioClip PaladinSkill2;
    public AudioClip PaladinAtk5;
    public AudioClip double_Kill;
    public AudioClip triple_Kill;
    public AudioClip ultra_Kill;
    public AudioClip penta_Kill;
    public AudioClip hammerSkill3;
    public AudioClip hammerFire;
    public AudioClip ballAtk1;
    public AudioClip ballAtk2;

    /// <summary>
    /// Must be assigned in the inspector: Awake and Update dereference it without a null check.
    /// </summary>
    public AudioSource BGmusic;

    /// <summary>
    /// Other scripts reach the effects through this property; it holds the first instance that
    /// woke.
    /// </summary>
    public static AudioController Instance { get; private set; }

	void Awake()
	{
		// A second copy, for example one placed in a later scene, destroys itself so only one
		// music source plays.
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
		// Any key_music value other than 0 unmutes here; Update narrows this on the next frame.
		if (GameManager.key_music == 0)
		{
			BGmusic.mute = true;
		}
		else
		{
			BGmusic.mute = false;
		}
		BGmusic.Play();
	}
	void Update()
	{
		
		// key_music 0 or isMSGamePlay mutes; only key_music 1 without isMSGamePlay unmutes. Any
		// other key_music value with isMSGamePlay false leaves mute as it was.
		if (GameManager.key_music == 0 || GameManager.isMSGamePlay)
		{
			BGmusic.mute = true;
		}
		else if (GameManager.key_music == 1 && !GameManager.isMSGamePlay)
		{
			BGmusic.mute = false;
		}
	}

    /// <summary>
    /// Every effect method uses this guard: any key_sound value other than 1, such as 0 or 2, plays
    /// nothing.
    /// </summary>
    public void SoundAtkBall1()
    {
        if (GameManager.key_sound == 1)
        {
            StartCoroutine(PlaySound(ballAtk1));
        }
    }

    public void SoundAtkBall2()
    {
        if (GameManager.key_sound == 1)
        {
            StartCoroutine(PlaySound(ballAtk2));
        }
    }

    public void SoundLazePet()
	{
		if (GameManager.key_sound == 1)
		{
			StartCoroutine(PlaySound(LazePet));
		}
	}
	public void SoundError()
	{
		if (GameManager.key_sound == 1)
		{
			StartCoroutine(PlaySound(Error));
		}
    }
    public void SoundErrorGun()
    {
        if (GameManager.key_sound == 1)
        {
            StartCoroutine(PlaySound(GunError));
        }
    }

    public void SoundScythe()
    {
        if (GameManager.key_sound == 1)
        {
            StartCoroutine(PlaySound(ScytheAtk));
        }
    }


    public void SoundNoneAtk()
    {
        if (GameManager.key_sound == 1)
        {
            StartCoroutine(PlaySound(NoneAtk));
        }
    }
    public void SoundNoneSkill1()
    {
        if (GameManager.key_sound == 1)
        {
            StartCoroutine(PlaySound(NoneSkill1));
        }
    }
    public void SoundNunAtk()
    {
        if (GameManager.key_sound == 1)
        {
            StartCoroutine(PlaySound(NunAtk));
        }
    }

    public void SoundSwordAtk()
    {
        if (GameManager.key_sound == 1)
        {
            StartCoroutine(PlaySound(SwordAtk));
        }
    }
    public void SoundSwordSkill2()
    {
        if (GameManager.key_sound == 1)
        {
            StartCoroutine(PlaySound(SwordSkill2));
        }
    }
    public void SoundSwordSkill3()
    {
        if (GameManager.key_sound == 1)
        {
            StartCoroutine(PlaySound(SwordSkill3));
        }
    }
    public void SoundXoayAtk()
    {
        if (GameManager.key_sound == 1)
        {
            StartCoroutine(PlaySound(XoayAtk));
        }
    }

    public void SoundXoayRange()
    {
        if (GameManager.key_sound == 1)
        {
            StartCoroutine(PlaySound(XoayRange));
        }
    }
    public void SoundCloudAtk()
    {
        if (GameManager.key_sound == 1)
        {
            StartCoroutine(PlaySound(CloudAtk));
        }
    }
    public void SoundCloudSkill3()
    {
        if (GameManager.key_sound == 1)
        {
            StartCoroutine(PlaySound(CloudSkill3));
        }
    }

    public void SoundGun1()
    {
        if (GameManager.key_sound == 1)
        {
            StartCoroutine(PlaySound(Gun1));
        }
    }
    public void SoundGun2()
    {
        if (GameManager.key_sound == 1)
        {
            StartCoroutine(PlaySound(Gun2));
        }
    }
    public void SoundGun3()
    {
        if (GameManager.key_sound == 1)
        {
            StartCoroutine(PlaySound(Gun3));
        }
    }

    public void SoundGun4()
    {
        if (GameManager.key_sound == 1)
        {
            StartCoroutine(PlaySound(Gun4));
        }
    }
    public void SoundGun5()
    {
        if (GameManager.key_sound == 1)
        {
            StartCoroutine(PlaySound(Gun5));
        }
    }
    public void SoundGun6()
    {
        if (GameManager.key_sound == 1)
        {
            StartCoroutine(PlaySound(Gun6));
        }
    }
    public void SoundGun6Special()
    {
        if (GameManager.key_sound == 1)
        {
            StartCoroutine(PlaySound(Gun6Special));
        }
    }	
    

	/// <summary>
	/// Calls close together each start their own coroutine, so several identical sounds can play at
	/// once.
	/// </summary>
	public void SoundEnemyDie()
	{
		if (GameManager.key_sound == 1)
		{
			StartCoroutine(PlaySound(EnemyDie));
		}
	}
	//xu ly am thanh button all etc

	public void SoundWin()
	{
		if (GameManager.key_sound == 1)
		{
			StartCoroutine(PlaySound(Win));
		}
	}
	public void SoundLose()
	{
		if (GameManager.key_sound == 1)
		{
			StartCoroutine(PlaySound(Lose));
		}
	}
	public void SoundLevelUp()
	{
		if (GameManager.key_sound == 1)
		{
			StartCoroutine(PlaySound(lvUP));
		}
	}
	public void SoundCoin()
	{
		if (GameManager.key_sound == 1)
		{
			StartCoroutine(PlaySound(CoinDrop));
		}
	}
	public void SoundGem()
	{
		if (GameManager.key_sound == 1)
		{
			StartCoroutine(PlaySound(GemDrop));
		}
	}
	public void SoundJump()
	{
		if (GameManager.key_sound == 1)
		{
			StartCoroutine(PlaySound(Jump));
		}
	}
	public void SoundItemDef()
	{
		if (GameManager.key_sound == 1)
		{
			StartCoroutine(PlaySound(IncreaseDef));
		}
	}
    public void SoundShield()
    {
        if (GameManager.key_sound == 1)
        {
            StartCoroutine(PlaySound(Shield));
        }
    }
    public void SoundItemAttack()
	{
		if (GameManager.key_sound == 1)
		{
			StartCoroutine(PlaySound(IncreaseAttack));
		}
	}
	/// <summary>
	/// Shared click sound; the same key_sound guard applies, so muting effects also silences
	/// buttons.
	/// </summary>
	public void SoundButtonAll()
	{
		if (GameManager.key_sound == 1)
		{
			StartCoroutine(PlaySound(buttonAll));
		}
	}

    public void SoundPaladinAtk()
    {
        if (GameManager.key_sound == 1)
        {
            StartCoroutine(PlaySound(PaladinAtk));
        }
    }
    public void SoundPaladinSkill1()
    {
        if (GameManager.key_sound == 1)
        {
            StartCoroutine(PlaySound(PaladinSkill1));
        }
    }
    public void SoundPaladinSkill2()
    {
        if (GameManager.key_sound == 1)
        {
            StartCoroutine(PlaySound(PaladinSkill2));
        }
    }

    public void SoundHammerSkill3()
    {
        if (GameManager.key_sound == 1)
        {
            StartCoroutine(PlaySound(hammerSkill3));
        }
    }
    public void SoundHammerFire()
    {
        if (GameManager.key_sound == 1)
        {
            StartCoroutine(PlaySound(hammerFire));
        }
    }

    public void SoundGunMusic1()
    {
        if (GameManager.key_sound == 1)
        {
            StartCoroutine(PlaySound(GunMusic1));
        }
    }

    public void SoundGunMusic2()
    {
        if (GameManager.key_sound == 1)
        {
            StartCoroutine(PlaySound(GunMusic2));
        }
    }

    public void SoundPaladin5()
    {
        if (GameManager.key_sound == 1)
        {
            StartCoroutine(PlaySound(PaladinAtk5));
        }
    }

    /// <summary>
    /// Kill-streak announcements share the same guard; each call plays its clip once.
    /// </summary>
    public void SoundDoubleKill()
    {
        if (GameManager.key_sound == 1)
        {
            StartCoroutine(PlaySound(double_Kill));
        }
    }

    public void SoundTripleKill()
    {
        if (GameManager.key_sound == 1)
        {
            StartCoroutine(PlaySound(triple_Kill));
        }
    }

    public void SoundUltraKill()
    {
        if (GameManager.key_sound == 1)
        {
            StartCoroutine(PlaySound(ultra_Kill));
        }
    }

    public void SoundPentaKill()
    {
        if (GameManager.key_sound == 1)
        {
            StartCoroutine(PlaySound(penta_Kill));
        }
    }

    /// <summary>
    /// A clip field left empty in the inspector makes clip.name throw, which ends the coroutine
    /// before any object is created.
    /// </summary>
    private IEnumerator PlaySound(AudioClip clip)
	{
		var go = new GameObject("Audio: " + clip.name);
		var source = go.AddComponent<AudioSource>();
		source.clip = clip;
		// Plays through the source just added; GetComponent returns that same AudioSource.
		go.GetComponent<AudioSource>().PlayOneShot(clip);
		// WaitForSeconds uses scaled time, so with Time.timeScale at 0 the object stays until time
		// resumes.
		yield return new WaitForSeconds(clip.length);
		// Removes the temporary object together with its AudioSource once the clip has had time to
		// finish.
		Destroy(go);
	}

}
