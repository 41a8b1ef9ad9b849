// Stand-in for the platform's sign-in and leaderboard service (not the service itself): nobody
// is signed in here, no score is sent, and each request is printed.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("[social] report " + score + " to " + board + ": not sent (not signed in)");
            callback?.Invoke(false);
        }

        public static void ShowLeaderboardUI() => Debug.Log("[social] show leaderboards: not signed in");

        sealed class LocalUser : ILocalUser
        {
            public void Authenticate(Action<bool> callback)
            {
                Debug.Log("[social] sign-in asked: not signed in");
                callback?.Invoke(false);
            }
        }
    }
}
