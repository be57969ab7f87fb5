/*
 * Checks the platform rules in-process against the shared game singletons: cutting, perfect snaps,
 * gains, full misses, theme cycling and spawn directions. Spawned resets the round and the
 * manager, spawns one platform, stops its tween and puts it at a chosen offset. Each
 * freezeLastSpawned call therefore measures a fixed position instead of one that depends on
 * timing. The class is in the "game" collection, so xUnit runs these tests one at a time with the
 * other classes in it, all sharing the same GameManager, Model and Tutorial state.
 */
using UnityEngine;
using Xunit;

[Collection("game")]
public class PlatformRulesTests
{
    /// <summary>
    /// Read from GameManager.inst when the test class is built, and xUnit builds a new instance for
    /// each test.
    /// </summary>
    PlatformsManager manager = GameManager.inst.platformsManager;

    // A new round's first moving platform, taken off its tween and put at an offset from the one below.
    GameObject Spawned(string direction, float offset, Vector3? scale = null)
    {
        // The "gain" tutorial step is marked done before every spawn, so each test starts from the
        // same tutorial state.
        Tutorial.inst.setStep("gain", true);
        Model.inst.resetRound();
        manager.reset();
        manager.spawnPlatform(false);
        GameObject platform = manager.getLastSpawnedPlatform();
        // Cancelling the tween stops the platform sliding, so the position set below is still the
        // one freezeLastSpawned measures.
        LeanTween.cancel(platform);
        platform.GetComponent<Platform>().direction = direction;
        platform.transform.localScale = scale ?? manager.initialPlatform.transform.localScale;
        // The offset goes on x for "horisontal" and on z for any other direction, while y stays at
        // 0.4.
        platform.transform.localPosition = direction == "horisontal" ? new Vector3(offset, 0.4f, 0) : new Vector3(0, 0.4f, offset);
        return platform;
    }

    /// <summary>
    /// Gives the axis a platform moves along: x for "horisontal" and z for any other string,
    /// matching how Spawned places the offset.
    /// </summary>
    static float Along(string direction, Vector3 v) { return direction == "horisontal" ? v.x : v.z; }

    [Theory]
    [InlineData("horisontal", 0.5f)]
    [InlineData("vertical", -0.5f)]
    public void AnOffsetPlacementIsCutAndThePieceFalls(string direction, float offset)
    {
        GameObject platform = Spawned(direction, offset);

        // False means the round goes on. A full miss returns true, as in
        // AFullMissDropsThePlatform.
        Assert.False(manager.freezeLastSpawned());

        // Worked case on the 2-wide start size: an offset of 0.5 keeps 2 − 0.5 = 1.5, centred at
        // 0.5 / 2 = 0.25, and cuts off a 0.5 piece. For an offset of −0.5 the centre is −0.25.
        Assert.Equal(1.5f, Along(direction, platform.transform.localScale), 3);
        Assert.Equal(offset / 2, Along(direction, platform.transform.localPosition), 3);
        GameObject piece = manager.platformPieces.Find(p => p.activeSelf);
        Assert.Equal(0.5f, Along(direction, piece.transform.localScale), 3);
        // The cut piece lands on the side the platform overshot, so only its sign follows the
        // offset. The piece also turns non-kinematic and falls.
        Assert.Equal(System.Math.Sign(offset) * 1.26f, Along(direction, piece.transform.localPosition), 3);
        Assert.False(piece.GetComponent<Rigidbody>().isKinematic);
        // A cut breaks the run of perfect matches.
        Assert.Equal(0, Model.inst.perfectMatchesInARow);
    }

    [Fact]
    public void APlacementWithinThePerfectSizeKeepsTheSizeAndSnapsToTheTarget()
    {
        // 0.9 of PERFECT_MOVE_SIZE stays inside the perfect window, so the platform keeps its full
        // 2 × 2 size and is moved onto the target at x 0.
        GameObject platform = Spawned("horisontal", Config.inst.PERFECT_MOVE_SIZE * 0.9f);

        Assert.False(manager.freezeLastSpawned());

        Assert.Equal(new Vector3(2f, 0.4f, 2f), platform.transform.localScale);
        Assert.Equal(0f, platform.transform.localPosition.x, 4);
        Assert.Equal(1, Model.inst.perfectMatchesInARow);
        Assert.DoesNotContain(manager.platformPieces, p => p.activeSelf);
    }

    [Theory]
    [InlineData("horisontal")]
    [InlineData("vertical")]
    public void PerfectsInARowGrowTheNarrowSideBack(string direction)
    {
        // narrow across the motion: the gain grows the other side, pushed away from the target
        Vector3 narrow = direction == "horisontal" ? new Vector3(2f, 0.4f, 1f) : new Vector3(1f, 0.4f, 2f);
        GameObject platform = Spawned(direction, 0f, narrow);
        // Starting one short of PERFECT_MATCHES_TO_GAIN makes this perfect placement the one that
        // triggers a gain.
        Model.inst.perfectMatchesInARow = Config.inst.PERFECT_MATCHES_TO_GAIN - 1;
        int gains = Model.inst.platformGains;

        Assert.False(manager.freezeLastSpawned());

        // The side of 1 that lies across the motion is expected at 1 + 2 × PERFECT_MATCH_SCALE.
        // That side is z for "horisontal" and x for "vertical".
        float grown = 1f + 2f * Config.inst.PERFECT_MATCH_SCALE;
        Assert.Equal(grown, direction == "horisontal" ? platform.transform.localScale.z : platform.transform.localScale.x, 3);
        Assert.Equal(gains + 1, Model.inst.platformGains);
        Assert.Equal(1, Model.inst.platformGainsOnRound);

        // the gain's perfect effects play out and go back to the pool
        LeanTween.cancel(platform);
        // Running 1.5 seconds of game time lets the effect animations finish. Any
        // PerfectPlacementEffect still active under the platforms' parent fails the test.
        GameFixture.Play(1.5f);
        foreach (Transform child in platform.transform.parent)
        {
            Assert.False(child.gameObject.activeSelf && child.GetComponent<PerfectPlacementEffect>() != null);
        }
    }

    [Fact]
    public void AGainNeverGrowsPastTheFirstSize()
    {
        // A 1.9 side is just under the 2 start size, so a gain would pass it. The check expects
        // the side to stop at exactly 2.
        GameObject platform = Spawned("horisontal", 0f, new Vector3(2f, 0.4f, 1.9f));
        Model.inst.perfectMatchesInARow = Config.inst.PERFECT_MATCHES_TO_GAIN;

        manager.freezeLastSpawned();

        Assert.Equal(2f, platform.transform.localScale.z, 4);
    }

    [Fact]
    public void ThemeChangesGoOnFromTheLastThemeToTheFirst()
    {
        SoundManager sound = SoundManager.inst;
        // This call selects the last theme in the list, and the plain changeTheme call after it
        // has to wrap round to index 0.
        sound.changeTheme(true, sound.themes.Count - 1);

        sound.changeTheme();

        Assert.Same(sound.themes[0], sound.currentTheme);
    }

    [Fact]
    public void AFullMissDropsThePlatform()
    {
        // 1.98 off on a 2-deep platform leaves almost no overlap, which the manager treats as a
        // full miss.
        GameObject platform = Spawned("vertical", 1.98f);

        Assert.True(manager.freezeLastSpawned());

        Assert.Same(platform, manager.missedPlatform);
        // The missed platform leaves the platforms list and becomes a non-kinematic body under
        // gravity, so it falls.
        Assert.DoesNotContain(platform, manager.platforms);
        Assert.False(platform.GetComponent<Rigidbody>().isKinematic);
        Assert.True(platform.GetComponent<Rigidbody>().useGravity);
    }

    static (Platform next, Platform last) Pair(string lastDirection, int lastSide)
    {
        // Both objects are made inactive before AddComponent, so Unity runs no Awake or other
        // lifecycle callbacks on these loose Platform components.
        GameObject a = new GameObject("next");
        GameObject b = new GameObject("last");
        a.SetActive(false);
        b.SetActive(false);
        Platform last = b.AddComponent<Platform>();
        last.direction = lastDirection;
        last.side = lastSide;
        // The next platform comes back with its direction and side unset, for manageSpawnDirection
        // to fill in.
        return (a.AddComponent<Platform>(), last);
    }

    [Fact]
    public void SpawnDirectionFollowsTheTutorialAndThePatterns()
    {
        // With no steps left in the current direction, the method has to choose a new direction
        // and side.
        Model.inst.stepsInDerictionLeft = 0;
        // With the "start" step not done, the tutorial turns a horisontal, −1 platform into a
        // vertical, +1 one.
        Tutorial.inst.setStep("start", false);
        var (next, last) = Pair("horisontal", -1);
        manager.manageSpawnDirection(ref next, ref last);
        Assert.Equal(("vertical", 1), (next.direction, next.side));

        Tutorial.inst.setStep("start", true);
        Model.inst.currentPattern = "spiral_small";
        // With the tutorial done, the spiral_small pattern gives vertical, side −1 and three steps
        // still to go.
        manager.manageSpawnDirection(ref next, ref last);
        Assert.Equal(("vertical", -1, 3), (next.direction, next.side, Model.inst.stepsInDerictionLeft));

        // while steps are left the direction and side stay, one step fewer each time
        last.direction = "vertical";
        last.side = 1;
        // Three steps left become two, and the direction and side copy the last platform.
        manager.manageSpawnDirection(ref next, ref last);
        Assert.Equal(("vertical", 1, 2), (next.direction, next.side, Model.inst.stepsInDerictionLeft));

        Model.inst.stepsInDerictionLeft = 0;
        manager.manageSpawnDirection(ref next, ref last);
        Assert.Equal(("horisontal", -1), (next.direction, next.side));

        Model.inst.stepsInDerictionLeft = 0;
        Model.inst.currentPattern = "stair_back";
        last.side = -1;
        manager.manageSpawnDirection(ref next, ref last);
        // stair_back flips the last side from −1 to +1 and draws between one and four steps.
        Assert.Equal(("horisontal", 1), (next.direction, next.side));
        Assert.InRange(Model.inst.stepsInDerictionLeft, 1, 4);

        // Both random and spiral_free are expected to give horisontal here, with step counts drawn
        // from 2–6 and 3–5.
        foreach (string pattern in new[] { "random", "spiral_free" })
        {
            Model.inst.stepsInDerictionLeft = 0;
            Model.inst.currentPattern = pattern;
            manager.manageSpawnDirection(ref next, ref last);
            Assert.Equal("horisontal", next.direction);
            Assert.InRange(Model.inst.stepsInDerictionLeft, pattern == "random" ? 2 : 3, pattern == "random" ? 6 : 5);
        }
    }
}
