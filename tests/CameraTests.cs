/*
 * Builds a 16-platform tower in the shared scene, lets the camera zoom out for the end of the
 * round, and checks where the tower lands on screen. The eight corners of every platform are
 * projected into viewport fractions of the orthographic camera. The tower must be centred between
 * the configured margins, stay inside them, and touch them on at least one axis. A reset must then
 * bring the camera back to its starting size of 5.
 */
using UnityEngine;
using Xunit;

[Collection("game")]
public class CameraTests
{
    [Fact]
    public void OnRoundOverTheWholeTowerFitsInsideTheViewportMargins()
    {
        PlatformsManager manager = GameManager.inst.platformsManager;
        Tutorial.inst.setStep("gain", true);
        Model.inst.resetRound();
        manager.reset();
        // Each platform is stopped and put 0.02 to the side of the platform below and 1 ahead of
        // it, so the tower leans along z.
        for (int i = 0; i < 16; i++)
        {
            manager.spawnPlatform(false);
            GameObject platform = manager.getLastSpawnedPlatform();
            LeanTween.cancel(platform);
            Vector3 below = manager.getLastFreezedPlatform().transform.localPosition;
            platform.transform.localPosition = new Vector3(below.x + 0.02f, platform.transform.localPosition.y, below.z + 1f);
            platform.GetComponent<Platform>().direction = "horisontal";
            manager.freezeLastSpawned();
        }
        CameraScript script = GameManager.inst.myCamera;
        Camera camera = script.GetComponent<Camera>();

        script.onRoundOver();
        // Playing 0.1 s past CAMERA_OUTZOOM_TIME lets the zoom finish before anything is measured.
        GameFixture.Play(Config.inst.CAMERA_OUTZOOM_TIME + 0.1f);

        Assert.True(camera.orthographicSize > 5f);
        float top = 0, bottom = 1, left = 1, right = 0;
        foreach (GameObject platform in manager.platforms)
        {
            for (int corner = 0; corner < 8; corner++)
            {
                // Bits 0, 1 and 2 of the corner index choose -0.5 or +0.5 on x, y and z of a unit
                // cube. Corner 5 (binary 101) gives (0.5, -0.5, 0.5).
                Vector3 p = platform.transform.TransformPoint(new Vector3((corner & 1) - 0.5f, ((corner >> 1) & 1) - 0.5f, ((corner >> 2) & 1) - 0.5f)) - camera.transform.position;
                // An orthographic view is 2*size*aspect wide and 2*size high, so dividing the
                // offset by these spans and adding 0.5 gives a viewport fraction from 0 to 1.
                float x = Vector3.Dot(p, camera.transform.right) / (2 * camera.orthographicSize * camera.aspect) + 0.5f;
                float y = Vector3.Dot(p, camera.transform.up) / (2 * camera.orthographicSize) + 0.5f;
                top = Mathf.Max(top, y);
                bottom = Mathf.Min(bottom, y);
                left = Mathf.Min(left, x);
                right = Mathf.Max(right, x);
            }
        }
        // centred between the margins, inside them, and touching them on one axis
        Assert.Equal((1f - Config.inst.VIEWPORT_TOP_MARGIN + Config.inst.VIEWPORT_BOTTOM_MARGIN) / 2, (top + bottom) / 2, 3);
        Assert.Equal(0.5f, (left + right) / 2, 3);
        Assert.InRange(top, 0.5f, 1f - Config.inst.VIEWPORT_TOP_MARGIN + 0.001f);
        Assert.InRange(left, Config.inst.VIEWPORT_WIDTH_MARGIN - 0.001f, 0.5f);
        // A tight fit reaches the top margin or the side margin, to within 0.001.
        Assert.True(top > 1f - Config.inst.VIEWPORT_TOP_MARGIN - 0.001f || left < Config.inst.VIEWPORT_WIDTH_MARGIN + 0.001f);

        script.reset();
        Assert.Equal(5f, camera.orthographicSize);
    }
}
