/*
 * Builds a localized ad-confirmation message and raises the ads-confirm UI event, with callbacks
 * that invoke the configured confirm or cancel events.
 */
using UnityEngine;
using UnityEngine.Events;

public class WatchAdsValidation : MonoBehaviour {
    [SerializeField]
    private string textId;
    [SerializeField]
    private string rewardField;
    [SerializeField]
    private string defaultRewardValue;
    [SerializeField]
    private UnityEvent showEvent;
    [SerializeField]
    private UnityEvent confirmEvent;
    [SerializeField]
    private UnityEvent cancelEvent;

    public void ShowConfirmPopUp () {
        showEvent.Invoke();
        string message = Localization.Instance.GetString(textId);
        string reward = defaultRewardValue;

        // The reward is formatted into the message only when a reward field is named. The master
        // node's integer value replaces the default when that node exists.
        if (!string.IsNullOrEmpty(rewardField))
        {
            if (GameSetting.Instance.masterNode != null)
                reward = GameSetting.Instance.masterNode[rewardField]["Value"].AsInt.ToString();
            message = string.Format(message, reward);
        }
        UIEvent.UI_SHOW_ADS_CONFIRM.Raise(message,
            () => { confirmEvent.Invoke(); },
            () => { cancelEvent.Invoke(); });
    }
}
