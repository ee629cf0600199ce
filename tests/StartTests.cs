/*
 * Runs the engine loop from the Splash scene, checks that the first loading screen's clip bar and
 * walker both advance, then that play reaches Menu through exactly three scenes with the menu and
 * save controllers present.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void J1_StartGoesFromSplashThroughTheLoadingBarToMenu()
    {
        Game.Reset();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Splash");
        EngineLoop.RunSeconds(0.1f);
        var loading = Find<LoadingFirst>();
        // Baseline x values, so that after another half second both the bar's clip edge and the
        // walker must have moved right.
        float bar = loading.clipBar.ClipRect.x, walker = loading.Player.position.x;
        EngineLoop.RunSeconds(0.5f);
        Assert.True(loading.clipBar.ClipRect.x > bar);
        Assert.True(loading.Player.position.x > walker);

        Assert.True(Game.RunUntilScene("Menu", 5));
        // The exact array comparison also fails if any extra scene loaded in between.
        Assert.Equal(new[] { "Splash", "LoadingFirst", "Menu" }, Game.ScenesLoaded);
        Assert.NotNull(Find<MenuController>());
        Assert.NotNull(Find<SaveGameController>());
    }
}
