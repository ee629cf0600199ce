// Stand-in for Unity Ads (UnityEngine.Advertisements) and Unity Monetization: placements are ready at once
// and a shown ad reports ShowResult.Finished on the next frame.
using StubServices;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool IsReady(string placementId) => true;
    }
}

namespace UnityEngine.Monetization
{
    public enum ShowResult { Failed, Skipped, Finished }

    public delegate void ShowAdFinishCallback(ShowResult finishState);

    public class PlacementContent
    {
    }

    public class ShowAdPlacementContent : PlacementContent
    {
        public void Show() => Show(null);

        public void Show(ShowAdFinishCallback finished) => AdPlayback.Play(() => finished?.Invoke(ShowResult.Finished));
    }

    public static class Monetization
    {
        public static void Initialize(string gameId, bool testMode) { }

        public static bool IsReady(string placementId) => true;

        public static PlacementContent GetPlacementContent(string placementId) => new ShowAdPlacementContent();
    }
}
