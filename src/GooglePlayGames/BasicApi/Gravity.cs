/*
 * Popup positions for IClientImpl.SetGravityForPopups; the explicit numbers pass through an int
 * cast unchanged.
 */
namespace GooglePlayGames.BasicApi
{
    // Value of android.view.Gravity
    public enum Gravity
    {
        TOP = 48,
        BOTTOM = 80,
        LEFT = 3,
        RIGHT = 5,
        CENTER_HORIZONTAL = 1,
    }
}
