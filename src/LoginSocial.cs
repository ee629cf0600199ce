/*
 * Signs the player in with Facebook, with Social.localUser or as a guest. After either account
 * login, it pulls the saved game from an ES2Web server into GameManager's static fields. A
 * successful login stores the account id in _myFile, which names the remote save in every request.
 * It then shows _loadingLogin and, one frame later, runs LoadSequence. That sequence probes the
 * save to tell new users from existing ones, downloads each value in turn, then pads arrays saved
 * at older lengths. Failed logins show an MNPopup and set GameManager.isLogin back to 0.
 */
using System.Collections;
using UnityEngine;
using Facebook.Unity;
using System.Collections.Generic;
using System.Linq;

public class LoginSocial : MonoBehaviour
{
	/// <summary>
	/// Static, so shared by all instances; it stays "Default" until a login replaces it with the
	/// account id.
	/// </summary>
	public static string _myFile = "Default";

	private string[] FileNameServer;

	public GameObject _loadingLogin;

	public static bool isLogin;

    public GameObject _dialogGG;
    public GameObject _dialogGC;

    private void Start()
	{
        _dialogGC.SetActive(false);
        _dialogGG.SetActive(true);
    }
    
    public void LoginWithFB()
	{
		CheckData();
	}

    public void LoginWithGG()
    {
        CheckDataGG();
    }

    public void LoginWithGuest()
    {
        // A guest gets isLogin 1 but no user id and no download, so GameManager keeps its local
        // values.
        GameManager.isLogin = 1;
        GameManager._typeLogin = (int)GameManager.TypeLogin.Guest;
        this.gameObject.SetActive(false);
    }

    public void CheckData()
	{
		List<string> permissions = new List<string> { "public_profile", "email", "user_friends" };
		// The result arrives asynchronously in AuthCallback.
		FB.LogInWithReadPermissions(permissions, AuthCallback);
	}

    public void CheckDataGG()
    {
        // The lambda runs later, once authentication succeeds or fails.
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                // The account id becomes the save name, so signing in with the same account
                // reaches the same save.
                _myFile = Social.localUser.id;
                GameManager.userID = _myFile;
                GameManager.isLogin = 1;
                GameManager._typeLogin = (int)GameManager.TypeLogin.Google;
                _loadingLogin.SetActive(true);
                StartCoroutine(GetDataSequence());
            }
            else
            {
                var _popup = new MNPopup("Login Failed", "Please check your connection and try again!");
                _popup.AddAction("Ok", () => { });
                _popup.AddDismissListener(() => { });
                _popup.Show();
                GameManager.isLogin = 0;
            }
        });
    }

    private void AuthCallback(ILoginResult result)
	{
		// Success is judged by FB.IsLoggedIn, not by fields of result.
		if (FB.IsLoggedIn)
		{
			AccessToken accessToken = AccessToken.CurrentAccessToken;
			_myFile = accessToken.UserId;
			GameManager.userID = _myFile;
			GameManager.isLogin = 1;
			GameManager._typeLogin = (int) GameManager.TypeLogin.Facebook;
			_loadingLogin.SetActive(true);
			Debug.Log(_myFile);
			StartCoroutine(GetDataSequence());
		}
		else
		{
			Debug.Log(result.ToString());
            var _popup = new MNPopup("Login Failed", "Please login to sync other devices!");
            _popup.AddAction("Ok", () => { });
            _popup.AddDismissListener(() => { });
            _popup.Show();
            GameManager.isLogin = 0;
		}
	}

	private IEnumerator GetDataSequence()
	{
		// Defers LoadSequence by one frame after the login callback.
		yield return null;
		StartCoroutine(LoadSequence());
	}

	public IEnumerator CheckIntData(System.Action<int> callback, string tag)
	{
		string myURL = "https://saves.example/StickmanGhost2/ES2Fixed.php";
		// _myFile is escaped so an id with reserved characters stays one query value; the tag is
		// appended as is.
		myURL = myURL + "?webfilename=" + System.Uri.EscapeDataString(_myFile) + "&webusername=" + "YOUR_WEB_USERNAME" + "&webpassword=" + "YOUR_WEB_PASSWORD";
		ES2Web web = new ES2Web(myURL + "&tag=" + tag);
		// Waits for the request to finish before isError is read.
		yield return StartCoroutine(web.Download());
		// Any other error maps to 0 and success to 200; LoadSequence branches on these three
		// values.
		if (web.isError)
		{
			// 05: no save of this user on the server, a new user
			callback(web.errorCode == "05" ? 100 : 0);
			Debug.Log(web.error + "aaa");
		}
		else
		{
			callback(200);
		}
	}

	private IEnumerator LoadSequence()
	{
		// Probes the "rate" tag first: 100 means a new user, 0 a failed request, and 200 an
		// existing save, which the downloads below then read.
		yield return StartCoroutine(CheckIntData(delegate(int a)
		{
			if (a == 100)
			{
				StopCoroutine(LoadSequence());

                var _popup = new MNPopup("Login Successful", "You have logged in sucessfully!");
                _popup.AddAction("Ok", () => { });
                _popup.AddDismissListener(() => { });
                _popup.Show();

                _loadingLogin.SetActive(false);
				// Deactivating this object also halts its coroutines, so a new user keeps local
				// progress and nothing below is downloaded.
				gameObject.SetActive(false);
			}
			else if (a == 0)
			{
				// Ends the sequence here and leaves GameManager untouched.
				StopAllCoroutines();
				var _popup = new MNPopup("Login Failed", "Please check your connection and try again!");
				_popup.AddAction("Ok", () => { });
				_popup.AddDismissListener(() => { });
				_popup.Show();
				GameManager.isLogin = 0;
				_loadingLogin.SetActive(false);
			}
			else
			{
				Debug.Log("user exist");
			}
		}, "rate"));
		// Each download waits for the one before it; a failed tag leaves its GameManager field
		// unchanged and the sequence moves on.
		yield return StartCoroutine(DownloadIntData(delegate(int a)
		{
			GameManager.rate = a;
		}, "rate"));
		yield return StartCoroutine(DownloadIntData(delegate(int a)
		{
			GameManager.Tutorial = a;
		}, "Tutorial"));
		yield return StartCoroutine(DownloadIntData(delegate(int a)
		{
			GameManager.key_stage = a;
		}, "key_stage"));
		yield return StartCoroutine(DownloadIntData(delegate(int a)
		{
			GameManager.levelPlayer = a;
		}, "levelPlayer"));
		yield return StartCoroutine(DownloadIntData(delegate(int a)
		{
			GameManager.totalCoin = a;
		}, "totalCoin"));
		yield return StartCoroutine(DownloadIntData(delegate(int a)
		{
			GameManager.totalGem = a;
		}, "totalGem"));
		yield return StartCoroutine(DownloadIntData(delegate(int a)
		{
			GameManager.totalHP = a;
		}, "totalHP"));
		yield return StartCoroutine(DownloadIntData(delegate(int a)
		{
			GameManager.totalPoint = a;
		}, "totalPoint"));
		yield return StartCoroutine(DownloadIntData(delegate(int a)
		{
			GameManager.idGun = a;
		}, "idGun"));
		yield return StartCoroutine(DownloadIntData(delegate(int a)
		{
			GameManager.idWp = a;
		}, "idWp"));
		yield return StartCoroutine(DownloadIntData(delegate(int a)
		{
			GameManager.idSkin = a;
		}, "idSkin"));
		yield return StartCoroutine(DownloadIntData(delegate(int a)
		{
			GameManager.idPet = a;
		}, "idPet"));
		yield return StartCoroutine(DownloadIntData(delegate(int a)
		{
			GameManager.idZodiac = a;
		}, "idZodiac"));
		yield return StartCoroutine(DownloadIntData(delegate(int a)
		{
			GameManager.Exp = a;
		}, "Exp"));
		yield return StartCoroutine(DownloadIntData(delegate(int a)
		{
			GameManager.ExpSpecial = a;
		}, "ExpSpecial"));
		yield return StartCoroutine(DownloadIntData(delegate(int a)
		{
			GameManager.saveDay = a;
		}, "saveDay"));
		yield return StartCoroutine(DownloadIntData(delegate(int a)
		{
			GameManager.saveYear = a;
		}, "saveYear"));
		yield return StartCoroutine(DownloadIntData(delegate(int a)
		{
			GameManager.isShowAds = a;
		}, "isShowAds"));
		yield return StartCoroutine(DownloadIntData(delegate(int a)
		{
			GameManager.countEnemy = a;
		}, "countEnemy"));
		// The one string value, read through DownloadStringData.
		yield return StartCoroutine(DownloadStringData(delegate(string a)
		{
			GameManager.userName = a;
		}, "userName"));
		// Array values come through DownloadArayIntData and replace the GameManager arrays whole.
		yield return StartCoroutine(DownloadArayIntData(delegate(int[] a)
		{
			GameManager.levelWeapon = a;
		}, "levelWeapon"));
		yield return StartCoroutine(DownloadArayIntData(delegate(int[] a)
		{
			GameManager.levelGun = a;
		}, "levelGun"));
		yield return StartCoroutine(DownloadArayIntData(delegate(int[] a)
		{
			GameManager.levelSkin = a;
		}, "levelSkin"));
		yield return StartCoroutine(DownloadArayIntData(delegate(int[] a)
		{
			GameManager.levelPet = a;
		}, "levelPet"));
		yield return StartCoroutine(DownloadArayIntData(delegate(int[] a)
		{
			GameManager.progressMission = a;
		}, "progressMission"));
		yield return StartCoroutine(DownloadArayIntData(delegate(int[] a)
		{
			GameManager.receive = a;
		}, "receive"));
		yield return StartCoroutine(DownloadArayIntData(delegate(int[] a)
		{
			GameManager.progressMissionDaily = a;
		}, "progressMissionDaily"));
		yield return StartCoroutine(DownloadArayIntData(delegate(int[] a)
		{
			GameManager.levelTalentWp = a;
		}, "levelTalentWp"));
		yield return StartCoroutine(DownloadArayIntData(delegate(int[] a)
		{
			GameManager.levelTalentGun = a;
		}, "levelTalentGun"));
		yield return StartCoroutine(DownloadArayIntData(delegate(int[] a)
		{
			GameManager.levelTalentDef = a;
		}, "levelTalentDef"));
		yield return StartCoroutine(DownloadArayIntData(delegate(int[] a)
		{
			GameManager.levelZodiac = a;
		}, "levelZodiac"));
		yield return StartCoroutine(DownloadArayIntData(delegate(int[] a)
		{
			GameManager.bonusStage = a;
		}, "bonusStage"));
		// No yield follows, so the padding below still completes in this same step after the
		// object is deactivated.
		_loadingLogin.SetActive(false);
		gameObject.SetActive(false);
		// These three checks chain. 110 entries get 20 zeros after index 99 and 2 at the end,
		// giving 132. The next check inserts 10 after index 119 and adds 1, giving 143. The third
		// inserts 20 after index 129 and adds 2, giving 165.
		if (GameManager.bonusStage.Length == 110)
		{
			List<int> bonusStages = new List<int>();
			for (int j = 0; j < GameManager.bonusStage.Length; j++)
			{
				bonusStages.Add(GameManager.bonusStage[j]);
				if (j == 99)
				{
					for (int k = 0; k < 20; k++)
					{
						bonusStages.Add(0);
					}
				}
			}
			for (int l = 0; l < 2; l++)
			{
				bonusStages.Add(0);
			}
			GameManager.bonusStage = bonusStages.ToArray();
		}
		// Must stay after the 110 check so a 110-entry save is carried on through this step.
		if (GameManager.bonusStage.Length == 132)
		{
			List<int> bonusStages = new List<int>();
			for (int j = 0; j < GameManager.bonusStage.Length; j++)
			{
				bonusStages.Add(GameManager.bonusStage[j]);
				if (j == 119)
				{
					for (int k = 0; k < 10; k++)
					{
						bonusStages.Add(0);
					}
				}
			}
			bonusStages.Add(0);
			GameManager.bonusStage = bonusStages.ToArray();
		}
		if (GameManager.bonusStage.Length == 143)
		{
			List<int> bonusStages = new List<int>();
			for (int j = 0; j < GameManager.bonusStage.Length; j++)
			{
				bonusStages.Add(GameManager.bonusStage[j]);
				if (j == 129)
				{
					for (int k = 0; k < 20; k++)
					{
						bonusStages.Add(0);
					}
				}
			}
			bonusStages.Add(0);
			bonusStages.Add(0);
			GameManager.bonusStage = bonusStages.ToArray();
		}
		// Each check adds one zero and feeds the next, so any length from 6 to 10 ends at 11.
		if (GameManager.levelWeapon.Length == 6)
		{
			List<int> weaponLevels = GameManager.levelWeapon.ToList();
			weaponLevels.Add(0);
			GameManager.levelWeapon = weaponLevels.ToArray();
		}
		if (GameManager.levelWeapon.Length == 7)
		{
			List<int> weaponLevels = GameManager.levelWeapon.ToList();
			weaponLevels.Add(0);
			GameManager.levelWeapon = weaponLevels.ToArray();
		}
		if (GameManager.levelWeapon.Length == 8)
		{
			List<int> weaponLevels = GameManager.levelWeapon.ToList();
			weaponLevels.Add(0);
			GameManager.levelWeapon = weaponLevels.ToArray();
		}
		if (GameManager.levelWeapon.Length == 9)
		{
			List<int> weaponLevels = GameManager.levelWeapon.ToList();
			weaponLevels.Add(0);
			GameManager.levelWeapon = weaponLevels.ToArray();
		}
		if (GameManager.levelWeapon.Length == 10)
		{
			List<int> weaponLevels = GameManager.levelWeapon.ToList();
			weaponLevels.Add(0);
			GameManager.levelWeapon = weaponLevels.ToArray();
		}
		// Lengths 6 to 9 all end at 10.
		if (GameManager.levelGun.Length == 6)
		{
			List<int> gunLevels = GameManager.levelGun.ToList();
			gunLevels.Add(0);
			GameManager.levelGun = gunLevels.ToArray();
		}
		if (GameManager.levelGun.Length == 7)
		{
			List<int> gunLevels = GameManager.levelGun.ToList();
			gunLevels.Add(0);
			GameManager.levelGun = gunLevels.ToArray();
		}
		if (GameManager.levelGun.Length == 8)
		{
			List<int> gunLevels = GameManager.levelGun.ToList();
			gunLevels.Add(0);
			GameManager.levelGun = gunLevels.ToArray();
		}
		if (GameManager.levelGun.Length == 9)
		{
			List<int> gunLevels = GameManager.levelGun.ToList();
			gunLevels.Add(0);
			GameManager.levelGun = gunLevels.ToArray();
		}
		// Lengths 8 to 10 grow one at a time to 11, which gains two zeros to reach 13 and then one
		// more to reach 14; a length of 12 is left as is.
		if (GameManager.levelSkin.Length == 8)
		{
			List<int> skinLevels = GameManager.levelSkin.ToList();
			skinLevels.Add(0);
			GameManager.levelSkin = skinLevels.ToArray();
		}
		if (GameManager.levelSkin.Length == 9)
		{
			List<int> skinLevels = GameManager.levelSkin.ToList();
			skinLevels.Add(0);
			GameManager.levelSkin = skinLevels.ToArray();
		}
		if (GameManager.levelSkin.Length == 10)
		{
			List<int> skinLevels = GameManager.levelSkin.ToList();
			skinLevels.Add(0);
			GameManager.levelSkin = skinLevels.ToArray();
		}
		if (GameManager.levelSkin.Length == 11)
		{
			List<int> skinLevels = GameManager.levelSkin.ToList();
			skinLevels.Add(0);
			skinLevels.Add(0);
			GameManager.levelSkin = skinLevels.ToArray();
		}
		if (GameManager.levelSkin.Length == 13)
		{
			List<int> skinLevels = GameManager.levelSkin.ToList();
			skinLevels.Add(0);
			GameManager.levelSkin = skinLevels.ToArray();
		}
		// A 3-entry pet array becomes 4.
		if (GameManager.levelPet.Length == 3)
		{
			List<int> petLevels = GameManager.levelPet.ToList();
			petLevels.Add(0);
			GameManager.levelPet = petLevels.ToArray();
		}
	}

	/// <summary>
	/// On error it logs and stops without calling back, so the GameManager field keeps its current
	/// value.
	/// </summary>
	public IEnumerator DownloadIntData(System.Action<int> callback, string tag)
	{
		string myURL = "https://saves.example/StickmanGhost2/ES2Fixed.php";
		myURL = myURL + "?webfilename=" + System.Uri.EscapeDataString(_myFile) + "&webusername=" + "YOUR_WEB_USERNAME" + "&webpassword=" + "YOUR_WEB_PASSWORD";
		ES2Web web = new ES2Web(myURL + "&tag=" + tag);
		yield return StartCoroutine(web.Download());
		if (web.isError)
		{
			Debug.Log(web.error + tag);
			yield break;
		}
		// Stores the downloaded data locally under the user id, then reads the tag's int from it.
		web.SaveToFile(_myFile);
		int data = web.Load<int>(tag);
		callback(data);
	}

	public IEnumerator DownloadStringData(System.Action<string> callback, string tag)
	{
		string myURL = "https://saves.example/StickmanGhost2/ES2Fixed.php";
		myURL = myURL + "?webfilename=" + System.Uri.EscapeDataString(_myFile) + "&webusername=" + "YOUR_WEB_USERNAME" + "&webpassword=" + "YOUR_WEB_PASSWORD";
		ES2Web web = new ES2Web(myURL + "&tag=" + tag);
		yield return StartCoroutine(web.Download());
		if (web.isError)
		{
			Debug.Log(web.error + tag);
			yield break;
		}
		web.SaveToFile(_myFile);
		string data = web.Load<string>(tag);
		callback(data);
	}

	/// <summary>
	/// Sends the same request as DownloadIntData but reads an int array, and it does not call
	/// SaveToFile.
	/// </summary>
	public IEnumerator DownloadArayIntData(System.Action<int[]> callback, string tag)
	{
		string myURL = "https://saves.example/StickmanGhost2/ES2Fixed.php";
		myURL = myURL + "?webfilename=" + System.Uri.EscapeDataString(_myFile) + "&webusername=" + "YOUR_WEB_USERNAME" + "&webpassword=" + "YOUR_WEB_PASSWORD";
		ES2Web web = new ES2Web(myURL + "&tag=" + tag);
		yield return StartCoroutine(web.Download());
		if (web.isError)
		{
			Debug.Log(web.error + tag);
		}
		else
		{
			int[] data = web.LoadArray<int>(tag);
			callback(data);
		}
	}

	/// <summary>
	/// Requests the server's list of file names, with no file or tag; callback runs only when there
	/// is no error.
	/// </summary>
	public IEnumerator GetFilesName(System.Action<string[]> callback)
	{
		string myURL = "https://saves.example/StickmanGhost2/ES2Fixed.php";
		myURL += "?webusername=" + "YOUR_WEB_USERNAME" + "&webpassword=" + "YOUR_WEB_PASSWORD";
		ES2Web web = new ES2Web(myURL);
		yield return StartCoroutine(web.DownloadFilenames());
		if (web.isError)
		{
			Debug.Log(web.error + tag);
		}
		else
		{
			callback(web.GetFilenames());
		}
	}
}
