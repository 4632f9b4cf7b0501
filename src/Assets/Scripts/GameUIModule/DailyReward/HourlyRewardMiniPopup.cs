/*
 * Shows or hides a small hourly reward label from text published through the HOURLY_REWARD_INFO
 * event. Subscribing in Awake and unsubscribing in OnDestroy keeps it listening while the object
 * is inactive.
 */
using UnityEngine;
using UnityEngine.UI;

public class HourlyRewardMiniPopup : MonoBehaviour {

    [SerializeField] Image popupImage;
    [SerializeField] Text popupText;

    void Awake()
    {
        HourlyRewardManager.HOURLY_REWARD_INFO += UpdateText;
    }

    void OnDestroy()
    {
        HourlyRewardManager.HOURLY_REWARD_INFO -= UpdateText;
    }

    void UpdateText(string text)
    {
        // Null or empty text hides both the image and the label.
        if (string.IsNullOrEmpty(text))
        {
            popupImage.enabled = false;
            popupText.enabled = false;
        }
        else
        {
            popupImage.enabled = true;
            popupText.enabled = true;
            popupText.text = text;
        }
    }
}
