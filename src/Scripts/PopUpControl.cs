using UnityEngine;
using UnityEngine.UI;
using System;

public class PopUpControl : MonoBehaviour
{

    [SerializeField]
    private Text description;

    private Action callback1;
    private Action callback2;

    public void Setup(string _description, Action _callback1, Action _callback2)
    {
        if (!string.IsNullOrEmpty(_description))
            description.text = _description;
        callback1 = _callback1;
        callback2 = _callback2;
        GameManager.Instance.OnPopUpShowed(true);
        gameObject.SetActive(true);
    }

    public void Setup(string _description, Action _callback1)
    {
        if (!string.IsNullOrEmpty(_description))
            description.text = _description;
        callback1 = _callback1;
        GameManager.Instance.OnPopUpShowed(true);
        gameObject.SetActive(true);
    }

    public void OnYesClick()
    {
        gameObject.SetActive(false);
        GameManager.Instance.OnPopUpShowed(false);
        if (callback1 != null)
            callback1();
    }
    public void OnNoClick()
    {
        gameObject.SetActive(false);
        GameManager.Instance.OnPopUpShowed(false);
        if (callback2 != null)
            callback2();
    }
}
