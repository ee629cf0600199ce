/*
 * Keeps the game's progress, held in static GameManager fields, in step with device storage and a
 * remote save endpoint. A single persistent instance loads every value in Awake through the Get
 * helpers. Those helpers read PlayerPrefs first, fall back to ES2 data, and seed missing keys with
 * the field's current value. LoadGame then pads shorter stored arrays to the lengths the code now
 * expects. SaveAllGame writes the same keys back to PlayerPrefs on pause or quit, and
 * SaveGameServer throttles a coroutine chain that uploads many of those values one key at a time
 * through ES2Web.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SaveGameController : MonoBehaviour {

   /// <summary>
   /// Static handle to the surviving instance; set in Awake so the first object to wake keeps the
   /// role across scene loads.
   /// </summary>
   public static SaveGameController instance = null;
   /// <summary>
   /// Guards against overlapping uploads: SaveSequence sets it before its first upload and clears
   /// it after its last, so SaveGameServer skips starting a second chain in between.
   /// </summary>
   bool isRunning = false;
   /// <summary>
   /// Static call counter for SaveGameServer, shared by every instance and never reset by shown
   /// code; it drives the one-in-four upload throttle.
   /// </summary>
   public static int countSave;
   private void Awake()
   {
       // A second copy, for example one placed in a scene that is loaded again, destroys its own
       // GameObject and returns before DontDestroyOnLoad and LoadGame. Stored values are therefore
       // not reloaded over the running state.
       if (instance != null && instance != this)
       {
           Destroy(this.gameObject);
           return;
       }
       else
       {
           instance = this;
       }
       // The survivor persists across scene loads and loads saved data once, here, so GameManager
       // fields hold stored values before this object's Start runs.
       DontDestroyOnLoad(this.gameObject);
       LoadGame();
   }

    // Use this for initialization
    void Start () {
		
	}

   #region save_load int
   /// <summary>
   /// Writes and flushes to disk on every call, so SaveAllGame flushes once per key as well as at
   /// its end.
   /// </summary>
   static void SaveInt(int value, string key)
   {
            PlayerPrefs.SetInt(key, value);
            PlayerPrefs.Save();
    }
   /// <summary>
   /// Lookup order: if neither store has the key, the caller's current value is written to
   /// PlayerPrefs and returned. If PlayerPrefs has it, PlayerPrefs wins even when ES2 also has it,
   /// and ES2 is read only when PlayerPrefs lacks the key. Example: on a first launch with
   /// totalCoin at 0, "totalCoin" is created as 0 and 0 comes back.
   /// </summary>
   static int GetInt(int value, string key)
   {
       if (!ES2.Exists(key) && !PlayerPrefs.HasKey(key))
       {
                SaveInt(value, key);
                return value;
        }
       else if (PlayerPrefs.HasKey(key))
       {
            return PlayerPrefs.GetInt(key, value);
        }
       else
       {
            // The ES2 value is returned but not copied into PlayerPrefs here; the next SaveAllGame
            // writes it there, after which the PlayerPrefs branch is taken.
            return ES2.Load<int>(key);
        }

   }
    #endregion

    #region save_load string
    static void SaveString(string value, string key)
    {
            PlayerPrefs.SetString(key, value);
            PlayerPrefs.Save();
    }
    /// <summary>
    /// Same three-way precedence as GetInt, applied to strings.
    /// </summary>
    static string GetString(string value, string key)
    {
        if (!ES2.Exists(key) && !PlayerPrefs.HasKey(key))
        {
                SaveString(value, key);
                return value;
        }
        else if (PlayerPrefs.HasKey(key))
        {
                return PlayerPrefs.GetString(key, value);
        }
        else
        {
                return ES2.Load<string>(key);
        }

    }
    #endregion

    #region save_load array

    /// <summary>
    /// Arrays go through PlayerPrefsX under a single key, then the whole PlayerPrefs store is
    /// flushed.
    /// </summary>
    static void SaveArrayInt(int[] value, string key)
    {
            PlayerPrefsX.SetIntArray(key, value);
            PlayerPrefs.Save();
    }
    /// <summary>
    /// Same precedence as GetInt; the stored array replaces the caller's array whole, so its length
    /// can differ from the in-memory default, which is why LoadGame pads afterwards.
    /// </summary>
    static int[] GetArrayInt(int[] value, string key)
    {
        if (!ES2.Exists(key) && !PlayerPrefs.HasKey(key))
        {
                SaveArrayInt(value, key);
                return value;
        }
        else if (PlayerPrefs.HasKey(key))
        {
                // No fallback is passed here because the HasKey check has already passed.
                return PlayerPrefsX.GetIntArray(key);
        }
        else
        {
                return ES2.LoadArray<int>(key);
        }

    }
    #endregion

    #region save_load bool
    static void SaveBoolean(bool value, string key)
    {

            PlayerPrefsX.SetBool(key, value);
            PlayerPrefs.Save();
    }
    /// <summary>
    /// Same precedence as the other getters, storing the flag through PlayerPrefsX.
    /// </summary>
    static bool GetBoolean(bool value, string key)
    {
        if (!ES2.Exists(key) && !PlayerPrefs.HasKey(key))
        {
            SaveBoolean(value, key);
            return value;
        }
        else if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefsX.GetBool(key);
        }
        else
        {
            return ES2.Load<bool>(key);
        }
    }
    #endregion

    /// <summary>
    /// Saves only when the app is being paused, not when it resumes, and only outside the
    /// LoadingFirst and Menu scenes while levelPlayer is not 1.
    /// </summary>
    void OnApplicationPause(bool statusPause)
    {
        if (statusPause)
        {
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "LoadingFirst")
            {
                if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Menu" && GameManager.levelPlayer != 1)
                {
                    SaveAllGame();
                }
            }
        }
        if (statusPause)
        {
            Debug.Log("pause");
        }
    }
    /// <summary>
    /// Applies the same scene and level conditions as pausing before writing everything on quit.
    /// </summary>
    void OnApplicationQuit()
    {
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "LoadingFirst")
        {
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Menu" && GameManager.levelPlayer != 1)
            {
                SaveAllGame();
            }
        }
    }
    /// <summary>
    /// Writes only to PlayerPrefs, never to ES2, so after one call every key below is read back
    /// from PlayerPrefs by the getters. The key strings must match those in LoadGame exactly.
    /// </summary>
    public static void SaveAllGame()
    {
        SaveInt(GameManager.rate, "rate");
        SaveInt(GameManager.Tutorial, "Tutorial");
        SaveInt(GameManager.key_sound, "key_sound");
        SaveInt(GameManager.key_music, "key_music");
        SaveInt(GameManager.key_stage, "key_stage");
        SaveInt(GameManager.key_waveDefense, "key_waveDefense");
        SaveInt(GameManager.levelPlayer, "levelPlayer");
        SaveInt(GameManager.totalCoin, "totalCoin");
        SaveInt(GameManager.totalGem, "totalGem");
        SaveInt(GameManager.totalMedal, "totalMedal");
        SaveInt(GameManager.totalHP, "totalHP");
        SaveInt(GameManager.totalPoint, "totalPoint");
        SaveInt(GameManager.idGun, "idGun");
        SaveInt(GameManager.idWp, "idWp");
        SaveInt(GameManager.idSkin, "idSkin");
        SaveInt(GameManager.idPet, "idPet");
        SaveInt(GameManager.idZodiac, "idZodiac");
        SaveInt(GameManager.Exp, "Exp");
        SaveInt(GameManager.ExpSpecial, "ExpSpecial");
        SaveInt(GameManager.saveDay, "saveDay");
        SaveInt(GameManager.saveYear, "saveYear");
        SaveInt(GameManager.isShowAds, "isShowAds");
        SaveInt(GameManager.countEnemy, "countEnemy");

        SaveString(GameManager.userID, "userID");
        SaveInt(GameManager._typeLogin, "_typeLogin");
        SaveInt(GameManager.isLogin, "isLogin");
        SaveString(GameManager.userName, "userName");

        SaveArrayInt(GameManager.levelWeapon, "levelWeapon");
        SaveArrayInt(GameManager.levelGun, "levelGun");
        SaveArrayInt(GameManager.levelSkin, "levelSkin");
        SaveArrayInt(GameManager.levelPet, "levelPet");
        SaveArrayInt(GameManager.progressMission, "progressMission");
        SaveArrayInt(GameManager.receive, "receive");
        SaveArrayInt(GameManager.progressMissionDaily, "progressMissionDaily");
        SaveArrayInt(GameManager.receiveDaily, "receiveDaily");
        SaveArrayInt(GameManager.levelTalentWp, "levelTalentWp");
        SaveArrayInt(GameManager.levelTalentGun, "levelTalentGun");
        SaveArrayInt(GameManager.levelTalentDef, "levelTalentDef");
        SaveArrayInt(GameManager.levelZodiac, "levelZodiac");
        SaveArrayInt(GameManager.bonusStage, "bonusStage");
        SaveArrayInt(GameManager.packUnlock, "packUnlock");
        SaveString(GameManager._languageSave, "languageSave");
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Order matters: each array padding block runs only after that array has been read, so the
    /// padding applies to stored data and not just to defaults.
    /// </summary>
    public static void LoadGame()
    {
        GameManager.rate = GetInt(GameManager.rate, "rate");
        GameManager.Tutorial = GetInt(GameManager.Tutorial, "Tutorial");
        GameManager.key_sound = GetInt(GameManager.key_sound, "key_sound");
        GameManager.key_music = GetInt(GameManager.key_music, "key_music");
        GameManager.key_stage = GetInt(GameManager.key_stage, "key_stage");
        GameManager.key_waveDefense = GetInt(GameManager.key_waveDefense, "key_waveDefense");
        GameManager.levelPlayer = GetInt(GameManager.levelPlayer, "levelPlayer");
        GameManager.totalCoin = GetInt(GameManager.totalCoin, "totalCoin");
        GameManager.totalGem = GetInt(GameManager.totalGem, "totalGem");
        GameManager.totalMedal = GetInt(GameManager.totalMedal, "totalMedal");
        GameManager.totalHP = GetInt(GameManager.totalHP, "totalHP");
        GameManager.totalPoint = GetInt(GameManager.totalPoint, "totalPoint");
        GameManager.idGun = GetInt(GameManager.idGun, "idGun");
        GameManager.idWp = GetInt(GameManager.idWp, "idWp");
        GameManager.idSkin = GetInt(GameManager.idSkin, "idSkin");
        GameManager.idPet = GetInt(GameManager.idPet, "idPet");
        GameManager.idZodiac = GetInt(GameManager.idZodiac, "idZodiac");
        GameManager.Exp = GetInt(GameManager.Exp, "Exp");
        GameManager.ExpSpecial = GetInt(GameManager.ExpSpecial, "ExpSpecial");
        GameManager.saveDay = GetInt(GameManager.saveDay, "saveDay");
        GameManager.saveYear = GetInt(GameManager.saveYear, "saveYear");
        GameManager.isShowAds = GetInt(GameManager.isShowAds, "isShowAds");
        GameManager.countEnemy = GetInt(GameManager.countEnemy, "countEnemy");

        GameManager.userID = GetString(GameManager.userID, "userID");
        GameManager._typeLogin = GetInt(GameManager._typeLogin, "_typeLogin");
        GameManager.isLogin = GetInt(GameManager.isLogin, "isLogin");
        GameManager.userName = GetString(GameManager.userName, "userName");

        GameManager.levelWeapon = GetArrayInt(GameManager.levelWeapon, "levelWeapon");
        GameManager.levelGun = GetArrayInt(GameManager.levelGun, "levelGun");
        GameManager.levelSkin = GetArrayInt(GameManager.levelSkin, "levelSkin");
        GameManager.levelPet = GetArrayInt(GameManager.levelPet, "levelPet");
        GameManager.progressMission = GetArrayInt(GameManager.progressMission, "progressMission");
        GameManager.receive = GetArrayInt(GameManager.receive, "receive");
        GameManager.progressMissionDaily = GetArrayInt(GameManager.progressMissionDaily, "progressMissionDaily");
        GameManager.receiveDaily = GetArrayInt(GameManager.receiveDaily, "receiveDaily");
        GameManager.levelTalentWp = GetArrayInt(GameManager.levelTalentWp, "levelTalentWp");
        GameManager.levelTalentGun = GetArrayInt(GameManager.levelTalentGun, "levelTalentGun");
        GameManager.levelTalentDef = GetArrayInt(GameManager.levelTalentDef, "levelTalentDef");
        GameManager.levelZodiac = GetArrayInt(GameManager.levelZodiac, "levelZodiac");
        GameManager.bonusStage = GetArrayInt(GameManager.bonusStage, "bonusStage");
        // Pads a 110-entry array to 132: 20 zeros go in after index 99, so old entries 100 to 109
        // move to 120 to 129, then 2 zeros are appended at the end.
        if (GameManager.bonusStage.Length == 110)
        {
            List<int> data = new List<int>();
            for (int i = 0; i < GameManager.bonusStage.Length; i++)
            {
                data.Add(GameManager.bonusStage[i]);
                if (i == 99)
                {
                    for (int k = 0; k < 20; k++)
                    {
                        data.Add(0);
                    }
                }
            }
            for (int i = 0; i < 2; i++)
            {
                data.Add(0);
            }
            GameManager.bonusStage = data.ToArray();
        }

        // These checks run in sequence, so padding cascades in one load. A 132-entry array gets 10
        // zeros after index 119 plus 1 at the end, giving 143. The next block then adds 20 zeros
        // after index 129 and 2 at the end, giving 165.
        if (GameManager.bonusStage.Length == 132)
        {
            List<int> data = new List<int>();
            for (int i = 0; i < GameManager.bonusStage.Length; i++)
            {
                data.Add(GameManager.bonusStage[i]);
                if (i == 119)
                {
                    for (int k = 0; k < 10; k++)
                    {
                        data.Add(0);
                    }
                }
            }
            data.Add(0);
            GameManager.bonusStage = data.ToArray();
        }

        if (GameManager.bonusStage.Length == 143)
        {
            List<int> data = new List<int>();
            for (int i = 0; i < GameManager.bonusStage.Length; i++)
            {
                data.Add(GameManager.bonusStage[i]);
                if (i == 129)
                {
                    for (int k = 0; k < 20; k++)
                    {
                        data.Add(0);
                    }
                }
            }
            data.Add(0);
            data.Add(0);
            GameManager.bonusStage = data.ToArray();
        }

        // A 9-entry array becomes 10 here, then the next check makes it 11, so both older lengths
        // end at 11 in a single load.
        if (GameManager.levelWeapon.Length == 9)
        {
            List<int> listLevelWeaponS = GameManager.levelWeapon.ToList();
           
            listLevelWeaponS.Add(0);

            GameManager.levelWeapon = listLevelWeaponS.ToArray();
        }
        //check version
        if (GameManager.levelWeapon.Length == 10)
        {
            List<int> listLevelWeaponS1 = GameManager.levelWeapon.ToList();

            listLevelWeaponS1.Add(0);

            GameManager.levelWeapon = listLevelWeaponS1.ToArray();
        }
        // Only length 9 is padded, giving 10; other lengths are left as loaded.
        if (GameManager.levelGun.Length == 9)
        {
            List<int> listLevelGunS = GameManager.levelGun.ToList();
     
            
            listLevelGunS.Add(0);
           

            GameManager.levelGun = listLevelGunS.ToArray();
        }
        // A length of 11 becomes 13 here, then the next block adds one more, so both 11 and 13 end
        // at 14.
        if (GameManager.levelSkin.Length == 11)
        {
            List<int> listLevelSkinS = GameManager.levelSkin.ToList();
         
            listLevelSkinS.Add(0);
            listLevelSkinS.Add(0);

            GameManager.levelSkin = listLevelSkinS.ToArray();
        }
        if (GameManager.levelSkin.Length == 13)
        {
            List<int> listLevelSkinS = GameManager.levelSkin.ToList();

            listLevelSkinS.Add(0);

            GameManager.levelSkin = listLevelSkinS.ToArray();
        }
        // A length of 3 becomes 4; other lengths are left unchanged.
        if (GameManager.levelPet.Length == 3)
        {
            List<int> listLevelPetS = GameManager.levelPet.ToList();
          
            listLevelPetS.Add(0);

            GameManager.levelPet = listLevelPetS.ToArray();
        }
        // packUnlock and the language are read after the padding steps and are not resized.
        GameManager.packUnlock = GetArrayInt(GameManager.packUnlock, "packUnlock");
        GameManager._languageSave = GetString(GameManager._languageSave, "languageSave");
        // An empty stored language falls back to the device's system language name, as produced by
        // the enum's ToString. Any other stored value is used as the language name.
        if (GameManager._languageSave == string.Empty)
        {
            I2.Loc.LocalizationManager.CurrentLanguage = Application.systemLanguage.ToString();
        }
        else
        {
            I2.Loc.LocalizationManager.CurrentLanguage = GameManager._languageSave;
        }

        // A negative point total is replaced by the current player level, which has already been
        // loaded above.
        if(GameManager.totalPoint < 0)
        {
            GameManager.totalPoint = GameManager.levelPlayer;
        }
     
    }
    /// <summary>
    /// Counts every call but starts an upload only when the call count reaches a multiple of 4 and
    /// no chain is running. Example: with countSave at 0, the first three calls do nothing, and the
    /// fourth sees (3 + 1) % 4 == 0 and starts. A call skipped because a chain is still running
    /// still advances the count.
    /// </summary>
    public void SaveGameServer()
    {
        if (!this.isRunning && (countSave + 1) % 4 == 0) {
            StartCoroutine (SaveSequence ());
        }
        countSave++;
    }
    /// <summary>
    /// Uploads run one after another because each is yielded before the next starts. The chain
    /// sends fewer keys than SaveAllGame writes; for example, the sound settings, userID and
    /// packUnlock are not uploaded. isRunning is cleared only after the last upload finishes.
    /// </summary>
    IEnumerator SaveSequence()
    {
        Debug.Log("Upload Running");
        this.isRunning = true;
        
        yield return StartCoroutine(UploadIntData(GameManager.rate, "rate"));
        yield return StartCoroutine(UploadIntData(GameManager.Tutorial, "Tutorial"));
        yield return StartCoroutine(UploadIntData(GameManager.key_stage, "key_stage"));
        yield return StartCoroutine(UploadIntData(GameManager.levelPlayer, "levelPlayer"));
        yield return StartCoroutine(UploadIntData(GameManager.totalCoin, "totalCoin"));
        yield return StartCoroutine(UploadIntData(GameManager.totalGem, "totalGem"));
        yield return StartCoroutine(UploadIntData(GameManager.totalHP, "totalHP"));
        yield return StartCoroutine(UploadIntData(GameManager.totalPoint, "totalPoint"));
        yield return StartCoroutine(UploadIntData(GameManager.idGun, "idGun"));
        yield return StartCoroutine(UploadIntData(GameManager.idWp, "idWp"));
        yield return StartCoroutine(UploadIntData(GameManager.idSkin, "idSkin"));
        yield return StartCoroutine(UploadIntData(GameManager.idPet, "idPet"));
        yield return StartCoroutine(UploadIntData(GameManager.idZodiac, "idZodiac"));
        yield return StartCoroutine(UploadIntData(GameManager.Exp, "Exp"));
        yield return StartCoroutine(UploadIntData(GameManager.ExpSpecial, "ExpSpecial"));
        yield return StartCoroutine(UploadIntData(GameManager.saveDay, "saveDay"));
        yield return StartCoroutine(UploadIntData(GameManager.saveYear, "saveYear"));
        yield return StartCoroutine(UploadIntData(GameManager.isShowAds, "isShowAds"));
        yield return StartCoroutine(UploadIntData(GameManager.countEnemy, "countEnemy"));
        yield return StartCoroutine(UploadStringData(GameManager.userName, "userName"));
        yield return StartCoroutine(UploadArrayIntData(GameManager.levelWeapon, "levelWeapon"));
        yield return StartCoroutine(UploadArrayIntData(GameManager.levelGun, "levelGun"));
        yield return StartCoroutine(UploadArrayIntData(GameManager.levelSkin, "levelSkin"));
        yield return StartCoroutine(UploadArrayIntData(GameManager.levelPet, "levelPet"));
        yield return StartCoroutine(UploadArrayIntData(GameManager.progressMission, "progressMission"));
        yield return StartCoroutine(UploadArrayIntData(GameManager.receive, "receive"));
        yield return StartCoroutine(UploadArrayIntData(GameManager.progressMissionDaily, "progressMissionDaily"));
        yield return StartCoroutine(UploadArrayIntData(GameManager.levelTalentWp, "levelTalentWp"));
        yield return StartCoroutine(UploadArrayIntData(GameManager.levelTalentGun, "levelTalentGun"));
        yield return StartCoroutine(UploadArrayIntData(GameManager.levelTalentDef, "levelTalentDef"));
        yield return StartCoroutine(UploadArrayIntData(GameManager.levelZodiac, "levelZodiac"));
        yield return StartCoroutine(UploadArrayIntData(GameManager.bonusStage, "bonusStage"));
        this.isRunning = false;
    }
    /// <summary>
    /// Each call builds its own request address, using the escaped userID as the remote file name
    /// and tag as the key inside it. Failures are logged and the coroutine ends normally, so
    /// SaveSequence carries on with the next key.
    /// </summary>
    public IEnumerator UploadIntData(int data, string tag)
    {
        string myURL = "https://saves.example/StickmanGhost2/ES2Fixed.php";
        myURL += "?webfilename=" + System.Uri.EscapeDataString(GameManager.userID) + "&webusername=YOUR_WEB_USERNAME&webpassword=YOUR_WEB_PASSWORD";
        ES2Web web = new ES2Web(myURL + "&tag=" + tag);
        yield return StartCoroutine(web.Upload(data));

        if (web.isError)
        {
            Debug.LogError(web.errorCode + ":" + web.error + "va" + GameManager.userID);
        }
        else
        {
            Debug.LogError("thanh cong upload int");
        }
    }
    /// <summary>
    /// Same request construction as UploadIntData, for string values; only failures are logged.
    /// </summary>
    public IEnumerator UploadStringData(string data, string tag)
    {
        string myURL = "https://saves.example/StickmanGhost2/ES2Fixed.php";
        myURL += "?webfilename=" + System.Uri.EscapeDataString(GameManager.userID) + "&webusername=YOUR_WEB_USERNAME&webpassword=YOUR_WEB_PASSWORD";
        ES2Web web = new ES2Web(myURL + "&tag=" + tag);
        yield return StartCoroutine(web.Upload(data));

        if (web.isError)
        {
            Debug.LogError(web.errorCode + ":" + web.error);
        }
    }
    /// <summary>
    /// Uses the generic array Upload so the whole int array is stored under one tag, matching how
    /// the other two uploaders send one key per request.
    /// </summary>
    public IEnumerator UploadArrayIntData(int[] data, string tag)
    {
        string myURL = "https://saves.example/StickmanGhost2/ES2Fixed.php";
        myURL += "?webfilename=" + System.Uri.EscapeDataString(GameManager.userID) + "&webusername=YOUR_WEB_USERNAME&webpassword=YOUR_WEB_PASSWORD";
        ES2Web web = new ES2Web(myURL + "&tag=" + tag);
        yield return StartCoroutine(web.Upload<int>(data));

        if (web.isError)
        {
            Debug.LogError(web.errorCode + ":" + web.error);
        }
    }
}
