// Stand-in for the Facebook SDK (Facebook.Unity), a sign-in service: logging in succeeds at once.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public interface ILoginResult { }

    public static class FB
    {
        class LoginResult : ILoginResult { }

        public static bool IsLoggedIn { get; private set; }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<ILoginResult> callback)
        {
            IsLoggedIn = true;
            callback(new LoginResult());
        }

        public static void LogOut() { IsLoggedIn = false; }
    }
}
