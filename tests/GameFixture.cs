using System.IO;
using UnityEngine;
using Xunit;

// One loaded scene for the in-process tests, played past the preloader. The engine and the game's
// singletons are static, so these tests share one collection and run one at a time.
public class GameFixture
{
    public GameFixture()
    {
        UnityEngine.Random.InitState(3);
        Scene.Load(Path.Combine(System.AppContext.BaseDirectory, "Config.json"), false);
        Play(4f);
    }

    public static void Play(float seconds)
    {
        for (int i = 0; i < Mathf.RoundToInt(seconds / Engine.FRAME_TIME); i++) Engine.Frame();
    }
}

[CollectionDefinition("game")]
public class GameCollection : ICollectionFixture<GameFixture> { }
