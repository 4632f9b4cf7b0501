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
        string s = defaultValue;
        if (GameSetting.Instance.masterNode != null)
            s = GameSetting.Instance.masterNode[field]["Value"].AsInt.ToString();

        if (Singleton<LoopWrapper>.Instance.IsOnline)
            text.text = string.Format(originalText, s);
        else
            text.text = Localization.Instance.GetString("UI_OFFLINE_SHORT");
    }
}
