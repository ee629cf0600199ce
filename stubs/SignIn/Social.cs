// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): Authenticate signs in
// the local user whose id is the setting STICKMAN_USER_ID and answers at once; without it, it answers false.
using System;
using StubServices;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static LocalUser user = new LocalUser();

        static Social()
        {
            EngineLoop.Resetting += () => user = new LocalUser();
        }

        public static ILocalUser localUser => user;

        class LocalUser : ILocalUser
        {
            public string id { get; private set; } = "0";

            public void Authenticate(Action<bool> callback)
            {
                string userId = SignInSetting.UserId;
                if (userId != null) id = userId;
                callback?.Invoke(userId != null);
            }
        }
    }
}
