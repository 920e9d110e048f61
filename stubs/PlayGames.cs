// Stand-in for the leaderboard service: nothing is signed in or sent; showing the leaderboard is
// printed.
using System;

public static class PlayGames
{
    public static void ShowLeaderboardsUI()
    {
        Console.WriteLine("leaderboard shown");
    }
}
