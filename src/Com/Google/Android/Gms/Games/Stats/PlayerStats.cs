/*
 * Interfaces for loading per-player statistics. Stats.loadPlayerStats returns a pending result
 * typed with a result object class. Stats_LoadPlayerStatsResult extends Result, so it carries a
 * status as well as a PlayerStats with session, purchase, churn and spend figures.
 */
using UnityEngine;

namespace Com.Google.Android.Gms.Games.Stats {
    public interface PlayerStats {

        float getAverageSessionLength();
        float getChurnProbability();
        int getDaysSinceLastPlayed();
        int getNumberOfPurchases();
        int getNumberOfSessions();
        float getSessionPercentile();
        float getSpendPercentile();
        float getSpendProbability();
        float getHighSpenderProbability();
        float getTotalSpendNext28Days();
    }

    public interface Stats {

        Com.Google.Android.Gms.Common.Api.PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(Com.Google.Android.Gms.Common.Api.GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
    }

    public interface Stats_LoadPlayerStatsResult : Com.Google.Android.Gms.Common.Api.Result {

        PlayerStats getPlayerStats();
    }
}
