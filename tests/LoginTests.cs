/*
 * Drives the login screen end to end. A Google or Facebook sign-in is expected to show a single
 * "Login Successful" popup at most, set GameManager's login fields and remove the LoginSocial
 * panel. A guest gets no cloud copy at all. Cloud progress is checked as a folder per user under
 * ServerDir: a Google user's data must appear there only after the fourth hub visit. A Facebook
 * sign-in on a wiped save directory must read that data back. Failed sign-ins keep the panel and
 * leave isLogin at 0.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LoginTests : GameTest
{
    /// <summary>
    /// ServerDir joined with a fixed relative path, with the user id as the last segment, so user
    /// u7 gets its own folder.
    /// </summary>
    string CloudSave(string user) => Path.Combine(ServerDir, "saves.example/StickmanGhost2/ES2Fixed.php", user);

    static void VisitHub()
    {
        SceneManager.LoadScene("Shop");
        // Loading Shop counts as one hub visit, and two frames pass before the caller checks the
        // cloud folder or visits again.
        EngineLoop.RunFrames(2);
    }

    [Fact]
    public void J5_GoogleUserIsUploadedOnEveryFourthHubVisitAndFacebookDownloadsItOnANewDevice()
    {
        Environment.SetEnvironmentVariable("STICKMAN_USER_ID", "u7");
        Game.Start();
        Game.Tap("LoginWithGG");
        EngineLoop.RunFrames(3);
        Assert.Equal("Login Successful", MNPopup.Shown.Single().title);
        // The tuple is (isLogin, _typeLogin, userID). Across these tests Google gives type 1,
        // Facebook 0 and guest 2.
        Assert.Equal((1, 1, "u7"), (GameManager.isLogin, GameManager._typeLogin, GameManager.userID));
        Assert.Null(Find<LoginSocial>());

        GameManager.totalCoin = 4321;
        GameManager.levelWeapon[3] = 6;
        // The folder must be absent before each of visits 1 to 4 and present after the loop, so
        // the upload happens on the fourth visit and not earlier.
        for (int visit = 1; visit <= 4; visit++)
        {
            Assert.False(Directory.Exists(CloudSave("u7")));
            VisitHub();
        }
        Assert.True(File.Exists(Path.Combine(CloudSave("u7"), "totalCoin.json")));

        Restart();
        // Wiping SaveDir after Restart leaves no local progress, so the 4321 coins and weapon
        // level 6 checked later can only come from the u7 cloud folder.
        Directory.Delete(SaveDir, true);
        Game.Start();
        Game.Tap("LoginWithFB");
        EngineLoop.RunSeconds(1);
        Assert.Empty(MNPopup.Shown);
        Assert.Equal((1, 0), (GameManager.isLogin, GameManager._typeLogin));
        Assert.Equal((4321, 6), (GameManager.totalCoin, GameManager.levelWeapon[3]));
        Assert.Null(Find<LoginSocial>());
    }

    [Fact]
    public void J5_GuestPlaysWithoutCloudSave()
    {
        Environment.SetEnvironmentVariable("STICKMAN_USER_ID", "u7");
        Game.Start();
        Game.Tap("LoginWithGuest");
        Assert.Equal((1, 2), (GameManager.isLogin, GameManager._typeLogin));
        Assert.Null(Find<LoginSocial>());
        for (int visit = 1; visit <= 4; visit++) VisitHub();
        // Four hub visits as a guest must leave ServerDir with no entries at all.
        Assert.Empty(Directory.GetFileSystemEntries(ServerDir));
    }

    [Fact]
    public void J5_FailedSignInShowsLoginFailed()
    {
        Game.Start();
        Game.Tap("LoginWithGG");
        Game.Tap("LoginWithFB");
        Environment.SetEnvironmentVariable("STICKMAN_USER_ID", "u7");
        // The first two taps come before this test sets a user id. The third has an id but no
        // server directory, and all three must fail.
        Environment.SetEnvironmentVariable("STICKMAN_SERVER_DIR", null);
        Game.Tap("LoginWithGG");
        EngineLoop.RunFrames(3);
        Assert.Equal(new[] { "Login Failed", "Login Failed", "Login Failed" }, MNPopup.Shown.Select(p => p.title));
        Assert.Equal(0, GameManager.isLogin);
        Assert.NotNull(Find<LoginSocial>());
    }
}
