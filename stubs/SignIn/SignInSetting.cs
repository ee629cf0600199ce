// Shared by the sign-in stand-ins (Facebook, Google Play Games / Social): the local user's id is the
// setting STICKMAN_USER_ID, read at the moment of sign-in; without it every sign-in fails.
using System;

namespace StubServices
{
    internal static class SignInSetting
    {
        internal static string UserId
        {
            get
            {
                string id = Environment.GetEnvironmentVariable("STICKMAN_USER_ID");
                return string.IsNullOrEmpty(id) ? null : id;
            }
        }
    }
}
