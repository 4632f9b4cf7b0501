/*
 * Plays the welcome-coin sound when the popup opens and turns the linked section trigger back on
 * when it closes.
 */
using UnityEngine;

public class DailyRewardResultPopup : MonoBehaviour
{
    [SerializeField] private EnterSectionTrigger enterSectionTrigger;

    void OnEnable()
    {
        SoundMgr.Instance.PlaySFX(SoundDefine.ID.UI_WELCOME_COIN);
    }

    void OnDisable()
    {
        enterSectionTrigger.enabled = true;
    }
}
