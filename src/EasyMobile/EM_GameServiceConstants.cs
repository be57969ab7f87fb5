/*
 * Holds the names of one leaderboard and fifteen achievements as constants: five rank levels, five
 * stairs-enlarged thresholds from 50 to 1500, and five games-played thresholds from 25 to 1000.
 */
namespace EasyMobile
{
	public static class EM_GameServiceConstants
	{
		/// <summary>
		/// The same sixteen entries appear in EM_GPGSIds, where the games-played ones are named
		/// rounds_played, so match the two sets by threshold.
		/// </summary>
		public const string Leaderboard_High_Scores = "High Scores";
		public const string Achievement_Stairs_Enlarged_1500 = "Stairs Enlarged 1500";
		public const string Achievement_Rank_Advanced = "Rank Advanced";
		public const string Achievement_Stairs_Enlarged_50 = "Stairs Enlarged 50";
		public const string Achievement_Stairs_Enlarged_125 = "Stairs Enlarged 125";
		public const string Achievement_Rank_Expert = "Rank Expert";
		public const string Achievement_Games_Played_1000 = "Games Played 1000";
		public const string Achievement_Stairs_Enlarged_750 = "Stairs Enlarged 750";
		public const string Achievement_Games_Played_500 = "Games Played 500";
		public const string Achievement_Games_Played_50 = "Games Played 50";
		public const string Achievement_Games_Played_25 = "Games Played 25";
		public const string Achievement_Games_Played_100 = "Games Played 100";
		public const string Achievement_Rank_Master = "Rank Master";
		public const string Achievement_Stairs_Enlarged_250 = "Stairs Enlarged 250";
		public const string Achievement_Rank_Legend = "Rank Legend";
		public const string Achievement_Rank_Pro = "Rank Pro";
	}
}
