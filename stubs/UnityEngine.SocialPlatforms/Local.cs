// Stand-in for UnityEngine.SocialPlatforms (the social platform interfaces and the local platform):
// signs in the player named by env SOCIAL_USER, fails when it is not set, and says what it does on the console.
using System;
using System.Globalization;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    public class Local : ISocialPlatform
    {
        private readonly LocalUser user = new LocalUser();

        public ILocalUser localUser { get { return user; } }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Report("progress " + achievementID + " " + progress.ToString(CultureInfo.InvariantCulture), callback);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Report("score " + board + " " + score, callback);
        }

        private void Report(string report, Action<bool> callback)
        {
            bool sent = user.authenticated;
            if (sent) Social.Reported.Add(report);
            Console.WriteLine("[Social] " + report + (sent ? " sent" : " not sent: not signed in"));
            if (callback != null) callback(sent);
        }

        public void ShowAchievementsUI()
        {
            Show("achievements", "progress ");
        }

        public void ShowLeaderboardUI()
        {
            Show("leaderboards", "score ");
        }

        private void Show(string what, string kind)
        {
            Console.WriteLine("[Social] " + what + (user.authenticated ? ":" : ": not signed in"));
            if (!user.authenticated) return;
            foreach (string report in Social.Reported)
                if (report.StartsWith(kind)) Console.WriteLine("[Social]   " + report.Substring(kind.Length));
        }

        private class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }
            public string userName { get; private set; } = "";
            public string id { get; private set; } = "";

            public void Authenticate(Action<bool> callback)
            {
                // Unity's Local user always authenticates. Here an empty variable also counts as
                // unset, and the name becomes both userName and id.
                string name = Environment.GetEnvironmentVariable("SOCIAL_USER");
                authenticated = !string.IsNullOrEmpty(name);
                if (authenticated)
                {
                    userName = name;
                    id = name;
                }
                Console.WriteLine("[Social] " + (authenticated ? "signed in as " + name : "sign-in failed: no player (SOCIAL_USER is not set)"));
                if (callback != null) callback(authenticated);
            }
        }
    }
}
