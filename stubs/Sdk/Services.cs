// Stand-ins for the analytics SDK (Facebook.Unity.FB) and the leaderboard service (GameCenter): they print
// what they are given.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get { return true; } }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Console.WriteLine("[analytics] " + logEvent);
        }
    }
}

public static class GameCenter
{
    public static void ReportScore(int score) { Console.WriteLine("[leaderboard] score " + score); }

    public static void ShowLeaderboard() { Console.WriteLine("[leaderboard] shown"); }
}
