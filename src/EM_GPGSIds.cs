/// <summary>
/// Holds one ID string per game-service entry: the high-scores leaderboard plus the rank,
/// stairs-enlarged and played-count achievements. The entries are not in threshold order, and each
/// threshold has exactly one constant.
/// </summary>
public static class EM_GPGSIds {
    public const string achievement_rank_advanced = "YOUR_ACHIEVEMENT_RANK_ADVANCED_ID";
    public const string achievement_rank_pro = "YOUR_ACHIEVEMENT_RANK_PRO_ID";
    /// <summary>
    /// This is the only leaderboard entry, and it sits among the achievements.
    /// </summary>
    public const string leaderboard_high_scores = "YOUR_LEADERBOARD_HIGH_SCORES_ID";
    public const string achievement_stairs_enlarged_1500 = "YOUR_ACHIEVEMENT_STAIRS_ENLARGED_1500_ID";
    public const string achievement_rank_expert = "YOUR_ACHIEVEMENT_RANK_EXPERT_ID";
    /// <summary>
    /// Played-count entries are named rounds_played here, while EM_GameServiceConstants calls them
    /// Games Played; the thresholds are 25, 50, 100, 500 and 1000.
    /// </summary>
    public const string achievement_rounds_played_500 = "YOUR_ACHIEVEMENT_ROUNDS_PLAYED_500_ID";
    public const string achievement_rounds_played_25 = "YOUR_ACHIEVEMENT_ROUNDS_PLAYED_25_ID";
    public const string achievement_rank_legend = "YOUR_ACHIEVEMENT_RANK_LEGEND_ID";
    public const string achievement_rounds_played_100 = "YOUR_ACHIEVEMENT_ROUNDS_PLAYED_100_ID";
    public const string achievement_stairs_enlarged_50 = "YOUR_ACHIEVEMENT_STAIRS_ENLARGED_50_ID";
    public const string achievement_rank_master = "YOUR_ACHIEVEMENT_RANK_MASTER_ID";
    public const string achievement_stairs_enlarged_125 = "YOUR_ACHIEVEMENT_STAIRS_ENLARGED_125_ID";
    public const string achievement_rounds_played_1000 = "YOUR_ACHIEVEMENT_ROUNDS_PLAYED_1000_ID";
    public const string achievement_rounds_played_50 = "YOUR_ACHIEVEMENT_ROUNDS_PLAYED_50_ID";
    public const string achievement_stairs_enlarged_750 = "YOUR_ACHIEVEMENT_STAIRS_ENLARGED_750_ID";
    public const string achievement_stairs_enlarged_250 = "YOUR_ACHIEVEMENT_STAIRS_ENLARGED_250_ID";
}
