// Stand-in for GooglePlayGames.PlayGamesPlatform (the local social platform under another name).
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : Local
    {
        public static bool DebugLogEnabled;
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        // Makes this the platform UnityEngine.Social reports to.
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            Console.WriteLine("[Social] Google Play Games activated");
            return Instance;
        }
    }
}
