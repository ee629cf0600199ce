// Stand-in for Google Play Games (GooglePlayGames): configuration and activation only; sign-in itself
// goes through UnityEngine.Social (stubs/SignIn/Social.cs).
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static void InitializeInstance(PlayGamesClientConfiguration configuration) { }

        public static void Activate() { }
    }
}
