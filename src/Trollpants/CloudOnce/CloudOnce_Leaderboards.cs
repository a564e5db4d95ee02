/*
 * Gives the game six leaderboards, five for chapters and one for the whole game, as static
 * read-only properties. The objects behind them are created once, when the class is first used.
 * Each object is built from an internal name and a platform identifier string. Every access
 * returns that same object, so callers always reach one instance per leaderboard.
 */
using Trollpants.CloudOnce.Internal;
namespace Trollpants.CloudOnce{
	public static class Leaderboards {
	    private static readonly UnifiedLeaderboard s_chapter1 = new UnifiedLeaderboard("chapter1", "LEADERBOARD_ID_CHAPTER1");
	    private static readonly UnifiedLeaderboard s_chapter2 = new UnifiedLeaderboard("chapter2", "LEADERBOARD_ID_CHAPTER2");
	    private static readonly UnifiedLeaderboard s_chapter3 = new UnifiedLeaderboard("chapter3", "LEADERBOARD_ID_CHAPTER3");
	    private static readonly UnifiedLeaderboard s_chapter4 = new UnifiedLeaderboard("chapter4", "LEADERBOARD_ID_CHAPTER4");
	    private static readonly UnifiedLeaderboard s_chapter5 = new UnifiedLeaderboard("chapter5", "LEADERBOARD_ID_CHAPTER5");
	    private static readonly UnifiedLeaderboard s_entireGame = new UnifiedLeaderboard("entireGame", "LEADERBOARD_ID_ENTIRE_GAME");

		public static UnifiedLeaderboard chapter1 {
            get { return s_chapter1; }
	    }
		public static UnifiedLeaderboard chapter2 {
            get { return s_chapter2; }
	    }
		public static UnifiedLeaderboard chapter3 {
            get { return s_chapter3; }
	    }
		public static UnifiedLeaderboard chapter4 {
            get { return s_chapter4; }
	    }
		public static UnifiedLeaderboard chapter5 {
            get { return s_chapter5; }
	    }
		public static UnifiedLeaderboard entireGame {
            get { return s_entireGame; }
	    }
	}
}
