/*
 * Fills one day tile. The day label is one-based, and the type string picks both the reward text
 * and the icon.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A day tile of the daily reward screen (made by DailyRewardPopup from its claimed/claim/unclaim prefabs).
/// </summary>
public class DailyRewardItem : MonoBehaviour {

	[SerializeField] Text txtDay;
	[SerializeField] Text txtReward;
	[SerializeField] Image imgIcon;
	[SerializeField] Sprite iconGold;
	[SerializeField] Sprite iconKit;
	[SerializeField] Sprite iconChar;
	[SerializeField] Sprite iconBall;
	[SerializeField] Sprite iconCeleb;

	public void SetData(int dayIndex, string type, string id, string amount) {
		// dayIndex is zero-based, so index 0 shows DAY 1.
		txtDay.text = "DAY " + (dayIndex + 1);

		string reward;
		Sprite icon;
		switch (type) {
			// Only GOLD shows the amount; the other known types show a fixed label.
			case "GOLD": reward = amount + " COINS"; icon = iconGold; break;
			case "KIT": reward = "NEW KIT"; icon = iconKit; break;
			case "CHARACTER": reward = "NEW CHARACTER"; icon = iconChar; break;
			case "BALL": reward = "NEW BALL"; icon = iconBall; break;
			case "ANIMATION": reward = "NEW CELEBRATION"; icon = iconCeleb; break;
			// An unknown type shows the raw id and clears the icon by setting a null sprite.
			default: reward = id; icon = null; break;
		}

		txtReward.text = reward;
		imgIcon.sprite = icon;
	}
}
