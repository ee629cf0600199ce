/*
 * Checks the loading screens and the save round trips. LoadingController's typeOfLoading picks the
 * scene that follows the loading screen. SaveGameController writes PlayerPrefs defaults and reads
 * stored values back into GameManager, and a pause broadcast in the hub writes progress. Data
 * stored earlier with ES2 is read too, with its bonusStage array lengthened to 165 entries.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SaveTests : GameTest
{
    [Fact]
    public void J3_LoadingScreensLeadToShopGamePlayOrDefense()
    {
        // Type 0 leads to Shop, 1 to GamePlay and 2 to GameDefense. The coin total differs per
        // pass (4321, 4322, 4323), so the PlayerPrefs check can tell which pass wrote it.
        foreach (var (type, next) in new[] { (0, "Shop"), (1, "GamePlay"), (2, "GameDefense") })
        {
            Game.Reset();
            GameManager.totalCoin = 4321 + type;
            Scene("Loading\n  Loading\n    +LoadingController\n      typeOfLoading = " + type);
            EngineLoop.RunSeconds(0.5f);
            // Half a second in, Game.Scene is still empty. The target scene must then appear
            // within three seconds.
            Assert.Equal("", Game.Scene);
            Assert.True(Game.RunUntilScene(next, 3));
            // Only the GamePlay loading (type 1) is expected to have stored this pass's totalCoin.
            Assert.Equal(type == 1, PlayerPrefs.GetInt("totalCoin") == 4321 + type);
        }
    }

    [Fact]
    public void J4_ProgressIsSavedOnPauseAndLoadedAfterARestart()
    {
        Scene("S\n  Save\n    +SaveGameController");
        // A fresh SaveGameController starts levelPlayer at 1 and bonusStage at 165 entries.
        Assert.Equal(1, PlayerPrefs.GetInt("levelPlayer"));
        Assert.Equal(165, PlayerPrefsX.GetIntArray("bonusStage").Length);

        SceneManager.LoadScene("Menu");
        EngineLoop.Step();
        GameManager.levelPlayer = 7;
        GameManager.totalCoin = 1234;
        GameManager.levelWeapon[3] = 5;
        EngineLoop.Broadcast("OnApplicationPause", true);
        // A pause in Menu stores no coins. Only the pause in Shop comes before the restart, and
        // afterwards level 7, 1234 coins and weapon level 5 are loaded back.
        Assert.Equal(0, PlayerPrefs.GetInt("totalCoin"));
        SceneManager.LoadScene("Shop");
        EngineLoop.Step();
        EngineLoop.Broadcast("OnApplicationPause", true);

        Restart();
        Scene("S\n  Save\n    +SaveGameController");
        Assert.Equal(7, GameManager.levelPlayer);
        Assert.Equal(1234, GameManager.totalCoin);
        Assert.Equal(5, GameManager.levelWeapon[3]);
    }

    [Fact]
    public void J4_OldEasySaveDataIsReadAndItsStagesPadded()
    {
        ES2.Save(777, "totalGem");
        // 110 stored stages: 100 ones, then 10 twos. After loading, the array is 165 long, keeps
        // the first 100 ones and still holds exactly ten twos, so none of the 55 added entries is
        // 2.
        ES2.Save(Enumerable.Range(0, 110).Select(i => i < 100 ? 1 : 2).ToArray(), "bonusStage");
        // Spanish is the system language only while the controller starts. The localization must
        // still report Spanish after English is set back.
        Application.systemLanguage = SystemLanguage.Spanish;
        Scene("S\n  Save\n    +SaveGameController");
        Application.systemLanguage = SystemLanguage.English;

        Assert.Equal(777, GameManager.totalGem);
        int[] stages = GameManager.bonusStage;
        Assert.Equal(165, stages.Length);
        Assert.All(stages.Take(100), s => Assert.Equal(1, s));
        Assert.Equal(10, stages.Count(s => s == 2));
        Assert.Equal("Spanish", I2.Loc.LocalizationManager.CurrentLanguage);
    }
}
