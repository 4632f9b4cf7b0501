/*
 * Shows a yes/no popup with optional text and stores the callbacks for the two buttons.
 * GameManager is told when the popup opens and closes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PopUpControl : MonoBehaviour
{

    [SerializeField]
    private Text description;

    private Action yesCallback;
    private Action noCallback;

    public void Setup(string _description, Action _yesCallback, Action _noCallback)
    {
        // A null or empty description keeps the previous text.
        if (!string.IsNullOrEmpty(_description))
            description.text = _description;
        yesCallback = _yesCallback;
        noCallback = _noCallback;
        GameManager.Instance.OnPopUpShowed(true);
        gameObject.SetActive(true);
    }

    public void Setup(string _description, Action _yesCallback)
    {
        if (!string.IsNullOrEmpty(_description))
            description.text = _description;
        // This overload leaves noCallback unchanged, so a No callback set by an earlier
        // three-argument Setup stays in place.
        yesCallback = _yesCallback;
        GameManager.Instance.OnPopUpShowed(true);
        gameObject.SetActive(true);
    }

    public void OnYesClick()
    {
        // The popup hides and reports before the callback runs, so a callback that opens the popup
        // again through Setup is not undone.
        gameObject.SetActive(false);
        GameManager.Instance.OnPopUpShowed(false);
        if (yesCallback != null)
            yesCallback();
    }
    public void OnNoClick()
    {
        gameObject.SetActive(false);
        GameManager.Instance.OnPopUpShowed(false);
        if (noCallback != null)
            noCallback();
    }
}
