/*
 * Initializes the Facebook and Google Play Games SDKs, keeps one persistent instance of this
 * controller, and sets up AdMob rewarded and interstitial ads with Unity Ads (Monetization) as the
 * fallback network. Each show method tries the AdMob ad first, falls back to a ready Unity Ads
 * placement, and then requests the next AdMob ad. Rewards from either network run nearly the same
 * logic, steered by the shared static typeAds. When typeAds is 1 the scene's SystemWinController
 * is notified; otherwise a gift chosen by GameManager.BonusGift and key_stage is added. The
 * pay-version flag switches the AdMob app and rewarded IDs and turns interstitials off.
 */
using UnityEngine;

using GoogleMobileAds.Api;

using UnityEngine.Monetization;
using UnityEngine.SceneManagement;

using Facebook.Unity;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.UI;
using UnityEngine.Networking;

public class AdsVideoController : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake to run; any later copy of this object destroys itself instead.
    /// </summary>
    public static AdsVideoController singleton;
    /// <summary>
    /// Replaced by each RequestInterstitial call; in the pay version it is never created.
    /// </summary>
    public static InterstitialAd interstitial;
    private string gameId = "YOUR_UNITY_GAME_ID";
    public static AssetBundle _loadingAssetBundle;
    /// <summary>
    /// 0 after ShowRewardedVideo, 1 after ShowRewardedVideoDouble; both reward handlers branch on
    /// it.
    /// </summary>
    public static int typeAds;

    /// <summary>
    /// Assigned in InitFullAds; RequestRewardBasedVideo dereferences it, so InitFullAds must run
    /// before any rewarded request.
    /// </summary>
    public static RewardBasedVideoAd rewardBasedVideo;

    void Awake()
    {

        // If the SDK is not ready, Init calls InitCallback when it finishes; otherwise the
        // activation event is sent right away.
        if (!FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            FB.Init(InitCallback, OnHideUnity);
        }
        else
        {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
        }
        PlayGamesPlatform.InitializeInstance(new PlayGamesClientConfiguration.Builder().Build());
        PlayGamesPlatform.Activate();

        // A second copy destroys its own GameObject and returns, so the first instance stays as
        // singleton across scene loads.
        if (singleton != null)
        {
            Destroy(gameObject);
            return;
        }

        singleton = this;
        DontDestroyOnLoad(gameObject);

    }
  

    void Start()
    {
        string appId = "YOUR_ADMOB_APP_ID";

        if (GameManager.isPayVersion)
        {
            appId = "YOUR_ADMOB_PAID_APP_ID";
        }
        // MobileAds is initialized before InitFullAds and RequestInterstitial start loading ads;
        // Monetization starts with test mode off.
        MobileAds.Initialize(appId);
        InitFullAds();
        RequestInterstitial();

        Monetization.Initialize(gameId, false);

    }
    /// <summary>
    /// Empty handler passed to FB.Init, which needs a hide callback.
    /// </summary>
    private void OnHideUnity(bool isGameShown)
    {
    }


    private void InitCallback()
    {
        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            FB.ActivateApp();
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }
    /// <summary>
    /// The handlers are attached with +=, so a second call would attach each one again and a single
    /// reward would run twice.
    /// </summary>
    void InitFullAds()
    {
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        RequestRewardBasedVideo();


    }
    /// <summary>
    /// Only the free version builds and loads an interstitial; in the pay version the field keeps
    /// whatever it held, null if none was ever made.
    /// </summary>
    public static void RequestInterstitial()
    {
        if (!GameManager.isPayVersion)
        {

            string adUnitId = "YOUR_ADMOB_INTERSTITIAL_ID";
            interstitial = new InterstitialAd(adUnitId);
            AdRequest request = new AdRequest.Builder().Build();
            interstitial.LoadAd(request);
        }

    }
    /// <summary>
    /// Loads the next video into the shared rewardBasedVideo instance, using a different unit ID in
    /// the pay version.
    /// </summary>
    public static void RequestRewardBasedVideo()
    {
        string id = "YOUR_ADMOB_REWARDED_ID";

        if (GameManager.isPayVersion)
        {
            id = "YOUR_ADMOB_PAID_REWARDED_ID";
        }
        AdRequest request = new AdRequest.Builder().Build();
        rewardBasedVideo.LoadAd(request, id);
    }
    /// <summary>
    /// If neither the AdMob video nor the Unity Ads "rewardedVideo" placement is ready, nothing is
    /// shown. A new AdMob request is made and typeAds is set to 0 in every case.
    /// </summary>
    public static void ShowRewardedVideo()
    {
            if (rewardBasedVideo != null && rewardBasedVideo.IsLoaded())
            {
                rewardBasedVideo.Show();
             }
            else if (Monetization.IsReady("rewardedVideo"))
            {
                ShowAdPlacementContent ad = Monetization.GetPlacementContent("rewardedVideo") as ShowAdPlacementContent;

                if (ad != null)
                {
                    ad.Show(AdFinished);
                }
            }
        RequestRewardBasedVideo();
        typeAds = 0;
        
        

    }
    /// <summary>
    /// Same flow as ShowRewardedVideo, but typeAds becomes 1 so a reward goes to
    /// SystemWinController.WatchSuccess instead of a bonus gift.
    /// </summary>
    public static void ShowRewardedVideoDouble()
    {

        if (rewardBasedVideo != null && rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
        }
        else if (Monetization.IsReady("rewardedVideo"))
        {
            ShowAdPlacementContent ad = Monetization.GetPlacementContent("rewardedVideo") as ShowAdPlacementContent;

            if (ad != null)
            {
                ad.Show(AdFinished);
            }
        }
        RequestRewardBasedVideo();
        typeAds = 1;
        


    }

    public void HandleRewardBasedVideoLoaded(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLoaded event received");
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoFailedToLoad event received with message: "
                             + args.Message);
    }

    /// <summary>
    /// Shows a congratulation popup in Vietnamese or English, then grants the reward. The Ok action
    /// and dismiss listener do nothing beyond closing it.
    /// </summary>
    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        if (Application.systemLanguage == SystemLanguage.Vietnamese)
        {

            MNPopup popup = new MNPopup("Chúc mừng", "Chúc mừng bạn đã nhận quà thành công!");
            popup.AddAction("Ok", delegate () { });
            popup.AddDismissListener(delegate () { });
            popup.Show();
        }
        else
        {
            MNPopup popup = new MNPopup("Congratulations", "The Gift has been received successfully!");
            popup.AddAction("Ok", delegate () { });
            popup.AddDismissListener(delegate () { });
            popup.Show();
        }
        if (typeAds == 1){
            // If no SystemWinController is in the scene, the double reward is simply skipped.
            if (FindObjectOfType<SystemWinController>() != null)
            {
                FindObjectOfType<SystemWinController>().WatchSuccess();
            }
        }
        else
        {
            // For BonusGift 0, coins depend on key_stage; for example, key_stage 30 fails the <10
            // and <25 tests and passes <40, giving +8000. For 1, HP rises by 1 below stage 20 and
            // by 2 otherwise. Any other value below 3 gives 10 gems, and 3 or more gives nothing.
            if (GameManager.BonusGift < 3){
                if (GameManager.BonusGift == 0){
                    if (GameManager.key_stage < 10){
                        GameManager.totalCoin += 3000;
                    }
                    else if (GameManager.key_stage < 25){
                        GameManager.totalCoin += 5000;
                    }
                    else if (GameManager.key_stage < 40){
                        GameManager.totalCoin += 8000;
                    }
                    else{
                        GameManager.totalCoin += 10000;
                    }
                }
                else if (GameManager.BonusGift == 1){
                    if (GameManager.key_stage < 20){
                        GameManager.totalHP += 1;
                    }
                    else{
                        GameManager.totalHP += 2;
                    }
                }
                else{
                    GameManager.totalGem += 10;
                }
            }
            
        }
        // Mission counters rise after every reward, even when no gift was granted.
        GameManager.progressMission[7]++;
        GameManager.progressMissionDaily[4]++;
    }

    // When is the ad finished
    public static void AdFinished(ShowResult result)
    {
        // Unity Ads callback: only a Finished result grants anything, and skipped or failed views
        // give nothing. Its reward logic mirrors HandleRewardBasedVideoRewarded, so a change to
        // the rewards must be made in both.
        if (result == ShowResult.Finished)
        {
                 if (Application.systemLanguage == SystemLanguage.Vietnamese)
                {

                    MNPopup popup = new MNPopup("Chúc mừng", "Chúc mừng bạn đã nhận quà thành công!");
                    popup.AddAction("Ok", delegate () { });
                    popup.AddDismissListener(delegate () { });
                    popup.Show();
                }
                else
                {
                    MNPopup popup = new MNPopup("Congratulations", "The Gift has been received successfully!");
                    popup.AddAction("Ok", delegate () { });
                    popup.AddDismissListener(delegate () { });
                    popup.Show();
                }
                if (typeAds == 1){
                    if (FindObjectOfType<SystemWinController>() != null)
                    {
                        FindObjectOfType<SystemWinController>().WatchSuccess();
                    }
                }
                else
                {
                    if (GameManager.BonusGift < 3){
                        if (GameManager.BonusGift == 0){
                            if (GameManager.key_stage < 10){
                                GameManager.totalCoin += 3000;
                            }
                            else if (GameManager.key_stage < 25){
                                GameManager.totalCoin += 5000;
                            }
                            else if (GameManager.key_stage < 40){
                                GameManager.totalCoin += 8000;
                            }
                            else{
                                GameManager.totalCoin += 10000;
                            }
                        }
                        else if (GameManager.BonusGift == 1){
                            if (GameManager.key_stage < 20){
                                GameManager.totalHP += 1;
                            }
                            else{
                                GameManager.totalHP += 2;
                            }
                        }
                        else{
                            GameManager.totalGem += 10;
                        }
                    }
                    
                }

                GameManager.progressMission[7]++;
                GameManager.progressMissionDaily[4]++;


        }
    }
    /// <summary>
    /// Only requests the AdMob rewarded video through RequestRewardBasedVideo; it makes no Unity
    /// Ads call.
    /// </summary>
    public static void LoadUnityAds()
    {
       
        RequestRewardBasedVideo();


    }
    

    /// <summary>
    /// Does nothing in the pay version. Otherwise it shows the loaded interstitial or else the
    /// Unity Ads "video" placement (no result callback), then requests a fresh interstitial.
    /// </summary>
    public static void ShowAdFull()
    {
        if (!GameManager.isPayVersion)
        {
            if (interstitial != null && interstitial.IsLoaded())
            {
                interstitial.Show();
            }
            else if (Monetization.IsReady("video"))
            {
                ShowAdPlacementContent ad = Monetization.GetPlacementContent("video") as ShowAdPlacementContent;

                if (ad != null)
                {
                    ad.Show();
                }
            }
            RequestInterstitial();
        }

    }
   
    /// <summary>
    /// Same as ShowRewardedVideo, so typeAds ends as 0 and a reward gives the bonus gift.
    /// </summary>
    public static void ShowAds()
    {
        
            ShowRewardedVideo();
         
        
    }
}
