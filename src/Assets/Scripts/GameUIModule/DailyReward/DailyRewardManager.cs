/*
 * Runs the daily reward flow shown from the main menu. Awake registers the singleton and schedules
 * Show one second later. Show opens the reward screen through a UI event only when the screen is
 * hidden, the game is online, the main menu is active and DailyReward reports a reward ready.
 * ClaimDailyReward is a two-step state machine: the first call grants the day's item and fills the
 * result popup, and a second call grants the same gold amount again. OnOkOrSkipButtonClicked
 * resets that state, unpauses and sends the player to the main menu or to the shop tab matching
 * the reward.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using GartaNix;

/// <summary>
/// Manager ui daily reward.
/// </summary>
public class DailyRewardManager : MonoBehaviour {

	[SerializeField] GameObject dailyRewardScreen;
	[SerializeField] GameObject resultPopup;
	[SerializeField] Text txtRewardCoin;
	[SerializeField] Text txtRewardItem;
	[SerializeField] Image imgRewardIcon;
	[SerializeField] Button btnOneMore;
	[SerializeField] Button btnOkey;
	[SerializeField] Button btnSkip;
	
	[SerializeField] Sprite iconKit;
	[SerializeField] Sprite iconChar;
	[SerializeField] Sprite iconBall;
	[SerializeField] Sprite iconCeleb;
	[SerializeField] Transform uiMainMenu;
	[SerializeField] Transform uiShop;
	[SerializeField] Transform charShop;
	[SerializeField] Transform kitShop;
	[SerializeField] Transform ballShop;
	[SerializeField] Transform celebShop;

	private DailyReward dailyReward;

	public static DailyRewardManager Instance;

	/// <summary>
	/// Tracks how far the current claim has gone; ClaimDailyReward advances it and
	/// OnOkOrSkipButtonClicked returns it to NONE.
	/// </summary>
	private RewardState rewardState;

	/// <summary>
	/// Item granted by the first claim, kept so that the second claim can repeat its Amount.
	/// </summary>
	private DailyReward.DailyItem dailyItem;

	private string rewardedId;
	/// <summary>
	/// Type of the last grant, which OnOkOrSkipButtonClicked reads to choose the screen to open.
	/// </summary>
	private RewardType rewardedType;

	public const int TotalDailyRewardInWeek = 5;

	public void Awake() {
		Instance = this;
		dailyReward = new DailyReward();
		rewardState = RewardState.NONE;
		// Invoke looks Show up by name after one second of scaled time, so renaming Show silently
		// stops the automatic check.
		Invoke("Show", 1);
	}

	/// <summary>
	/// Used to check then call daily reward popup.
	/// </summary>
	public void Show() {
		if (dailyRewardScreen.activeInHierarchy) {
			return;
		}

		// Show is scheduled only once from Awake here, so a check that returns early leaves the
		// reward unoffered until Show is called again.
		if (!LoopWrapper.Instance.IsOnline) {
			return;
		}

		//only show daily reward in main menu
		if (!uiMainMenu.gameObject.activeInHierarchy) {
			return;
		}

		if (!dailyReward.IsDailyRewardReady()) {
			return;
		}

		// DailyPopupOk is passed as the callback, and it does nothing when invoked.
		UIEvent.UI_SHOW_DAILY_REWARD_SCREEN(dailyReward.GetLastDayGetReward(), dailyReward.GetCurrentWeekItemList(), DailyPopupOk);
	}

	public TimeSpan TimeOut {
		// Remaining wait until the next daily reward by synced time; it turns negative once the
		// reward time has passed.
		get { return dailyReward.GetTimeToNextReward() - LoopWrapper.Instance.GetDateTimeNowSync(); }
	}

	public void ClaimDailyReward() {
		if (rewardState == RewardState.NONE) {
			//get first time reward
			rewardState = RewardState.FIRST_REWARD;
			dailyItem = dailyReward.ClaimDailyReward();

			// send tracking
			string from = "daily_reward";

			// Type is matched against exact, case-sensitive strings. A type outside these four
			// leaves the popup text, icon and buttons as they were, while the screen swap below
			// still runs.
			if (dailyItem.Type.Equals("GOLD")) {
				rewardedType = RewardType.GOLD;
				txtRewardCoin.text = dailyItem.Amount + " COINS";
				txtRewardItem.text = string.Empty;
				imgRewardIcon.enabled = false;
				InventoryManager.Instance.EarnRewardCoins(dailyItem.Amount);

				// send tracking
				TrackingGameEvent.TRACKING_CURRENCY_EARNED.Raise(dailyItem.Amount, from, string.Empty);

				// Only a gold reward offers a second claim through btnOneMore, with Skip as the
				// alternative; item rewards show just OK.
				btnOneMore.gameObject.SetActive(true);
				btnOkey.gameObject.SetActive(false);
				btnSkip.gameObject.SetActive(true);
			} else if (dailyItem.Type.Equals("CHARACTER")) {
				rewardedType = RewardType.CHARACTER;
				rewardedId = dailyItem.Id;
				txtRewardCoin.text = string.Empty;
				txtRewardItem.text = "NEW CHARACTER";
				imgRewardIcon.enabled = true;
				imgRewardIcon.sprite = iconChar;
				// The item is unlocked and then selected, so the player has it equipped right
				// away.
				InventoryManager.Instance.UnlockItem(CustomType.CHARACTER, rewardedId);
				InventoryManager.Instance.SetSelectedId(CustomType.CHARACTER, rewardedId);

				// send tracking
				TrackingGameEvent.TRACKING_ITEM_EARNED.Raise(rewardedId, from, string.Empty);

				btnOneMore.gameObject.SetActive(false);
				btnOkey.gameObject.SetActive(true);
				btnSkip.gameObject.SetActive(false);
			} else if (dailyItem.Type.Equals("BALL")) {
				rewardedType = RewardType.BALL;
				rewardedId = dailyItem.Id;
				txtRewardCoin.text = string.Empty;
				txtRewardItem.text = "NEW BALL";
				imgRewardIcon.enabled = true;
				imgRewardIcon.sprite = iconBall;
				InventoryManager.Instance.UnlockItem(CustomType.BALL, rewardedId);
				InventoryManager.Instance.SetSelectedId(CustomType.BALL, rewardedId);

				// send tracking
				TrackingGameEvent.TRACKING_ITEM_EARNED.Raise(rewardedId, from, string.Empty);

				btnOneMore.gameObject.SetActive(false);
				btnOkey.gameObject.SetActive(true);
				btnSkip.gameObject.SetActive(false);
			} else if (dailyItem.Type.Equals("ANIMATION")) {
				rewardedType = RewardType.CELEB;
				rewardedId = dailyItem.Id;
				txtRewardCoin.text = string.Empty;
				txtRewardItem.text = "NEW CELEBRATION";
				imgRewardIcon.enabled = true;
				imgRewardIcon.sprite = iconCeleb;
				InventoryManager.Instance.UnlockItem(CustomType.CELEB, rewardedId);
				InventoryManager.Instance.SetSelectedId(CustomType.CELEB, rewardedId);

				// send tracking
				TrackingGameEvent.TRACKING_ITEM_EARNED.Raise(rewardedId, from, string.Empty);

				btnOneMore.gameObject.SetActive(false);
				btnOkey.gameObject.SetActive(true);
				btnSkip.gameObject.SetActive(false);
			}

			// The result popup replaces the reward screen whichever branch ran.
			dailyRewardScreen.SetActive(false);
			resultPopup.SetActive(true);
		} else if (rewardState == RewardState.FIRST_REWARD) {
			//get double gold
			rewardState = RewardState.SECOND_REWARD;
			
			// send tracking
			string from = "double_daily_reward";
			
			// Grants dailyItem.Amount a second time without another claim on DailyReward, so a 100
			// coin day yields 100 and then 100 more, 200 in all.
			rewardedType = RewardType.GOLD;
			txtRewardCoin.text = dailyItem.Amount + " COINS";
			txtRewardItem.text = string.Empty;
			imgRewardIcon.enabled = false;
			InventoryManager.Instance.EarnRewardCoins(dailyItem.Amount);

			// send tracking
			TrackingGameEvent.TRACKING_CURRENCY_EARNED.Raise(dailyItem.Amount, from, string.Empty);

			btnOneMore.gameObject.SetActive(false);
			btnOkey.gameObject.SetActive(true);
			btnSkip.gameObject.SetActive(false);
		}

		//pause game
		GameManager.Instance.OnPopUpShowed(true);
	}

	public string GetSaveString() {
		return dailyReward.GetSaveString();
	}

	/// <summary>
	/// Callback given to the reward screen event in Show; its body is empty.
	/// </summary>
	private void DailyPopupOk() {

	}

	/// <summary>
	/// Hide the result screen & hide daily reward screen (all in one).
	/// </summary>
	public void OnOkOrSkipButtonClicked() {
		// Resetting to NONE lets the next ClaimDailyReward start a fresh first claim.
		rewardState = RewardState.NONE;
		resultPopup.SetActive(false);

		// Undoes the pause requested when the claim was made.
		GameManager.Instance.OnPopUpShowed(false);

		// Gold returns to the main menu and raises the flying coins event. Each item type opens
		// the shop with only its matching sub-shop active and the others, including kitShop,
		// hidden.
		if (rewardedType == RewardType.GOLD) {
			uiMainMenu.gameObject.SetActive(true);
			uiShop.gameObject.SetActive(false);

            UIEvent.UI_FLYING_COINS.Raise();
		} else if (rewardedType == RewardType.CHARACTER) {
			uiMainMenu.gameObject.SetActive(false);
			uiShop.gameObject.SetActive(true);
			charShop.gameObject.SetActive(true);
			kitShop.gameObject.SetActive(false);
			ballShop.gameObject.SetActive(false);
			celebShop.gameObject.SetActive(false);
		} else if (rewardedType == RewardType.BALL) {
			uiMainMenu.gameObject.SetActive(false);
			uiShop.gameObject.SetActive(true);
			charShop.gameObject.SetActive(false);
			kitShop.gameObject.SetActive(false);
			ballShop.gameObject.SetActive(true);
			celebShop.gameObject.SetActive(false);
		} else if (rewardedType == RewardType.CELEB) {
			uiMainMenu.gameObject.SetActive(false);
			uiShop.gameObject.SetActive(true);
			charShop.gameObject.SetActive(false);
			kitShop.gameObject.SetActive(false);
			ballShop.gameObject.SetActive(false);
			celebShop.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// NONE before any claim, FIRST_REWARD after the day's item and SECOND_REWARD after the
	/// repeated gold; further calls in SECOND_REWARD grant nothing.
	/// </summary>
	private enum RewardState {
		NONE,
		FIRST_REWARD,
		SECOND_REWARD
	}
}
