// Stand-in for UnityEngine.Advertisements (says an ad is shown and counts it; nothing is shown or paid).
using System;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static int ShowCount;

        public static void Show()
        {
            ShowCount++;
            Console.WriteLine("[Ads] showing an ad");
        }
    }
}
