/*
 * Holds inspector references for a debug overlay: a control panel and its toggle label, FPS
 * readouts and toggle, stage, platform-count and random-seed texts, and an SFX toggle. It inherits
 * `UIElement`'s empty lifecycle hooks. The static `Instance` field starts as null.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugPanel : UIElement
{
    //--------- Control Panel ---------
    public static DebugPanel Instance = null;

    public GameObject AllInfoContainer;

    public RectTransform layoutRoot;

    public Text ShowControlButtonText;

    public GameObject ControlPanel;

    //--------- FPS Panel --------------
    public GameObject FPSPanel;
    public Toggle FPSToggle;

    public Text FPSTimeText;
    public Text FPSRateText;
    public Text FPSScreenText;

    //--------- Stage Panel ----------
    public Text StageText;
    public Text TotalPlatformsText;
    public Text RandomSeedText;

    public Text SFXText;
    public Toggle SFXToggle;
}
