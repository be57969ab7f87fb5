/*
 * Internal interface for platform-specific client pieces: loading player stats through a callback
 * that reports a status code, creating a token client, setting popup gravity, and building a
 * platform configuration from a client configuration.
 */
namespace GooglePlayGames
{
    using System;
    using UnityEngine;
    using GooglePlayGames.BasicApi;
    using GooglePlayGames.Native.PInvoke;

    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);

    internal interface IClientImpl
    {
        void GetPlayerStats(IntPtr apiClientPtr,
            Action<CommonStatusCodes, PlayerStats> callback);

        TokenClient CreateTokenClient(bool reset);

        void SetGravityForPopups(IntPtr apiClient, Gravity gravity);

        PlatformConfiguration CreatePlatformConfiguration(
            PlayGamesClientConfiguration clientConfig);
    }
}
