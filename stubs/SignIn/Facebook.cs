// Stand-in for the Facebook SDK (Facebook.Unity): Init completes at once; a login signs in the local user
// (setting STICKMAN_USER_ID) and answers at once, or fails with an error when the setting is missing.
using System.Collections.Generic;
using UnityEngine;
using StubServices;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result);

    /// <summary>
    /// Empty here, although the SDK's login result also exposes Error, Cancelled and AccessToken,
    /// so only ToString shows the outcome.
    /// </summary>
    public interface ILoginResult
    {
    }

    class LoginResult : ILoginResult
    {
        internal string Error;

        public override string ToString() => Error == null ? "{\"logged_in\":true}" : "{\"error\":\"" + Error + "\"}";
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string UserId { get; internal set; }
    }

    public static class FB
    {
        static FB()
        {
            EngineLoop.Resetting += () =>
            {
                IsInitialized = false;
                AccessToken.CurrentAccessToken = null;
            };
        }

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() { }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            // Permissions are ignored and no login dialog appears, unlike the SDK.
            string id = SignInSetting.UserId;
            var result = new LoginResult();
            if (id == null)
            {
                AccessToken.CurrentAccessToken = null;
                result.Error = "Login failed: no user signed in on this device";
            }
            else
            {
                AccessToken.CurrentAccessToken = new AccessToken { UserId = id };
            }
            callback?.Invoke(result);
        }
    }
}
