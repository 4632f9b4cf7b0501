/*
 * Fills the Text's original content, used as a format string, with an integer setting from the
 * master node or a default. When offline it shows a localized offline message instead. It
 * refreshes on each enable and on every internet-status callback.
 */
using GartaNix;
using UnityEngine;
using UnityEngine.UI;

public class TextConfig : MonoBehaviour
{
    [SerializeField]
    private Text text;
    [SerializeField]
    private string field;
    [SerializeField]
    private string defaultValue;
    private string originalText;

    private void Awake()
    {
        if (string.IsNullOrEmpty(originalText))
            originalText = text.text;

        Singleton<LoopWrapper>.Instance.RegisterInternetStatusCallback(OnConnected);
    }

    void OnConnected(LoopWrapper.INTERNET_STATUS status)
    {
        OnEnable();
    }

    private void OnEnable()
    {
        string value = defaultValue;
        if (GameSetting.Instance.masterNode != null)
            value = GameSetting.Instance.masterNode[field]["Value"].AsInt.ToString();

        if (Singleton<LoopWrapper>.Instance.IsOnline)
            text.text = string.Format(originalText, value);
        else
            text.text = Localization.Instance.GetString("UI_OFFLINE_SHORT");
    }
}
