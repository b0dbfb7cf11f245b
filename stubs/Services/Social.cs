// Stand-in for Unity's Social API (UnityEngine.Social and UnityEngine.SocialPlatforms) with no social platform behind it: sign-in is refused, no one is logged in, no scores are loaded and reported scores go nowhere.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        string id { get; }
        string userName { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IScore
    {
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static readonly ILocalUser s_LocalUser = new NoLocalUser();

        public static ILocalUser localUser { get { return s_LocalUser; } }

        /// <summary>Answers at once with no scores.</summary>
        public static void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
            Debug.Log("Social.LoadScores(" + leaderboardID + "): no social platform, no scores");
            if (callback != null) callback(new IScore[0]);
        }

        /// <summary>Answers at once that the score was not reported.</summary>
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("Social.ReportScore(" + score + ", " + board + "): no social platform, not reported");
            if (callback != null) callback(false);
        }

        /// The user of a device signed in nowhere: authentication always fails.
        class NoLocalUser : ILocalUser
        {
            public string id { get { return ""; } }
            public string userName { get { return ""; } }

            public void Authenticate(Action<bool> callback)
            {
                Debug.Log("Social.localUser.Authenticate: no social platform, sign-in refused");
                if (callback != null) callback(false);
            }
        }
    }
}
