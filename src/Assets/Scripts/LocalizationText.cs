/*
 * Sets the attached Text to the localized string, using the GameObject's name as the key.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LocalizationText : MonoBehaviour
{
	void Start ()
    {
		GetComponent<Text>().text = Localization.Instance.GetString(name);
    }
}
