/*
 * Takes a snapshot of the screen's autorotation flags and orientation when the helper is
 * constructed. It can then lock the screen to portrait or landscape, or put the snapshot back.
 * Create an instance before any locking, because the constructor is the only place the restore
 * state is recorded. For example, a helper made during a landscape lock would restore landscape.
 */
using UnityEngine;

public class OnlineLibsOrientationHelper
{
    public enum Orientation
    {
        None,
        Portrait,
        Landscape
    }

    private bool autorotateToLandscapeLeft;
    private bool autorotateToLandscapeRight;
    private bool autorotateToPortrait;
    private bool autorotateToPortraitUpsideDown;
    private ScreenOrientation orientation;

    public OnlineLibsOrientationHelper()
    {
        autorotateToLandscapeLeft = Screen.autorotateToLandscapeLeft;
        autorotateToLandscapeRight = Screen.autorotateToLandscapeRight;
        autorotateToPortrait = Screen.autorotateToPortrait;
        autorotateToPortraitUpsideDown = Screen.autorotateToPortraitUpsideDown;
        orientation = Screen.orientation;
    }

    /// <summary>
    /// None and any value outside the enum, such as a cast int, both restore the snapshot.
    /// </summary>
    public void LockOrientation(Orientation val)
    {
        switch (val)
        {
            case Orientation.None:
                RestoreOrientation();
                break;

            case Orientation.Portrait:
                LockPortrait();
                break;

            case Orientation.Landscape:
                LockLandscape();
                break;

            default:
                RestoreOrientation();
                break;
        }
    }

    /// <summary>
    /// The orientation is written after the flags. If the saved orientation is AutoRotation, the
    /// restored flags then decide which orientations are allowed.
    /// </summary>
    private void RestoreOrientation()
    {
        Screen.autorotateToLandscapeLeft = autorotateToLandscapeLeft;
        Screen.autorotateToLandscapeRight = autorotateToLandscapeRight;
        Screen.autorotateToPortrait = autorotateToPortrait;
        Screen.autorotateToPortraitUpsideDown = autorotateToPortraitUpsideDown;
        Screen.orientation = orientation;
    }

    private void LockLandscape()
    {
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
        // Setting a fixed orientation first turns the screen to landscape at once. Switching to
        // AutoRotation afterwards lets it rotate only between the two landscape sides enabled
        // above.
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        Screen.orientation = ScreenOrientation.AutoRotation;
    }

    private void LockPortrait()
    {
        Screen.autorotateToLandscapeLeft = false;
        Screen.autorotateToLandscapeRight = false;
        Screen.autorotateToPortrait = true;
        // Both portrait directions are allowed. Screen.orientation is first set to Portrait, then
        // to AutoRotation, so the screen turns upright at once and can afterwards switch between
        // the two portrait sides.
        Screen.autorotateToPortraitUpsideDown = true;
        Screen.orientation = ScreenOrientation.Portrait;
        Screen.orientation = ScreenOrientation.AutoRotation;
    }
}
