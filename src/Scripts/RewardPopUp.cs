/*
 * Shows a localized reward popup and runs the caller's callback when the popup closes. The cup and
 * welcome-gift variants reuse Setup and then add a cup image or replace the title.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class RewardPopUp : MonoBehaviour
{

    [SerializeField]
    private Text msg;
    [SerializeField]
    private Image cupImage;

    [SerializeField]
    private Text title;

    private Action okCallback;

    public void Setup(int amount, Action callBack)
    {
        msg.text = string.Format(Localization.Instance.GetString("UI_REWARD_SC"), amount);
        title.text = Localization.Instance.GetString("UI_REWARD_TITLE");
        GameManager.Instance.OnPopUpShowed(true);
        okCallback = callBack;
        gameObject.SetActive(true);
    }

    public void SetupCup(int amount, Action callBack)
    {
        Setup(amount, callBack);
        cupImage.gameObject.SetActive(true);
        SoundMgr.Instance.PlaySFX(SoundDefine.ID.UI_GET_CUP);
    }

    public void SetupWelcomeGift(int amount, Action callBack)
    {
        Setup(amount, callBack);
        title.text = Localization.Instance.GetString("UI_WELCOME_GIFT");
    }

    void OnDisable()
    {
        // Clearing the callback after calling it means each Setup fires its callback at most once.
        if (okCallback != null)
        {
            okCallback();
            okCallback = null;
        }

        // The cup image is hidden here so that a later plain Setup does not show it.
        cupImage.gameObject.SetActive(false);
        GameManager.Instance.OnPopUpShowed(false);
    }
}
