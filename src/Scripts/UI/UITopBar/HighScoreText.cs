/*
 * Shows the inventory high score in the attached Text, refreshed on enable and on each
 * UI_HIGH_SCORE_CHANGE while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class HighScoreText : MonoBehaviour
{
	private Text txtScoreCount;

	void Awake()
	{
		txtScoreCount = GetComponent<Text>();
	}

	void OnEnable()
	{
		UIEvent.UI_HIGH_SCORE_CHANGE += UpdateScoreText;
        UpdateScoreText();
    }

	void OnDisable()
	{
		UIEvent.UI_HIGH_SCORE_CHANGE -= UpdateScoreText;
	}

	void UpdateScoreText()
	{
		txtScoreCount.text = InventoryManager.Instance.HighScore.ToString();
	}
}
