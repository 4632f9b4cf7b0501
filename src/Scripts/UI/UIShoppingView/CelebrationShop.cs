/*
 * Runs the celebration page of the shop. It previews the player's saved character, kit and ball
 * performing one celebration at a time. The player pages through celebrations with buttons or a
 * horizontal swipe, and a single action button acts either as a coin purchase or as a start-game
 * button. The shown celebration lives in currentCeleb, and every change to it is followed by the
 * same refresh of avatar, buy button, page counter and ad button. A celebration unlocks either by
 * spending coins or by reaching its required number of rewarded ads.
 */
using UnityEngine;
using UnityEngine.UI;

public class CelebrationShop : MonoBehaviour
{
	public enum BuyBtnState
	{
		PURCHASE,
		PLAY
	}

	[SerializeField] private GameObject vfxRevealCeleb;
	[SerializeField] private Text txtPrice;
	[SerializeField] private Image imgPlay;
	[SerializeField] private Button btn;

	private string currentCharacter;
	private string currentKit;
	private string currentCeleb;
	private string currentBall;
	private AvatarController avatarController;
	private GameObject avatarCam;
	public BuyBtnState BtnState;

	[SerializeField] private GameObject nextBtn;
	[SerializeField] private GameObject prevBtn;

	[SerializeField] private Text txtPage;
	[SerializeField] private Text txtTitle;
	[SerializeField] private Text txtDescription;
	[SerializeField] private Image celeIcon;

	private Camera uiCam;

	[SerializeField] private Button btnWatchAds;
	[SerializeField] private Text txtProgress;
	[SerializeField] private WatchAdsProgressBar progressFill;
	[SerializeField] private GameObject btnDailyReward;
	[SerializeField] private EnterSectionIV enterSectionIvShop;

	void Awake()
	{
		// Each lookup needs an object with that tag in the scene; uiCam is used later to turn
		// swipe positions into viewport coordinates.
		avatarController = GameObject.FindGameObjectWithTag("Avatar").GetComponent<AvatarController>();
		avatarCam = GameObject.FindGameObjectWithTag("AvatarCamera");
		uiCam = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
	}

	void OnEnable()
	{
		// Navigation is switched off when the play button starts a game; reopening the page turns
		// it back on before the view is rebuilt from the saved selection.
		canNavigate = true;
		OnShow();
	}

	void OnDisable()
	{
	}

	void Update()
	{
		Swipe();
	}

	public void OnShow()
	{
		// Starts from the saved selection each time the page opens, so celebrations browsed
		// earlier but not selected are not kept.
		currentCharacter = InventoryManager.Instance.Selection.Character;
		currentKit = InventoryManager.Instance.Selection.Kit;
		currentCeleb = InventoryManager.Instance.Selection.Celeb;
		currentBall = InventoryManager.Instance.Selection.Ball;
		avatarController.ChangeFace(currentCharacter);
		avatarController.ChangeKit(currentKit);
		avatarController.ChangeBall(currentBall);
		avatarController.PlayCelebration(currentCeleb);

		// UpdateWatchAdsButton runs after UpdateBuyButton because it may hide the buy button or
		// force it into play mode, overriding what UpdateBuyButton set.
		UpdateBuyButton();
		UpdatePagination();
		UpdateWatchAdsButton();
	}


	public void OnNextCeleb()
	{
		if (!canNavigate)
		{
			return;
		}

		// Wraps around: from the last celebration in the data order it goes back to the first.
		if (!DataManager.Instance.IsLastCeleb(currentCeleb))
		{
			currentCeleb = DataManager.Instance.NextCelebId(currentCeleb);
		}
		else
		{
			currentCeleb = DataManager.Instance.FirstCelebId();
		}

		SoundMgr.Instance.PlaySFX(SoundDefine.ID.UI_SKIN_SWITCH);
		avatarController.ChangeFace(currentCharacter);
		avatarController.ChangeKit(currentKit);
		avatarController.ChangeBall(currentBall);
		avatarController.PlayCelebration(currentCeleb);

		UpdateBuyButton();
		UpdatePagination();
		UpdateWatchAdsButton();
		// Only an unlocked celebration is saved as the selection; a locked one is just previewed.
		if (InventoryManager.Instance.IsItemUnlocked(CustomType.CELEB, currentCeleb))
		{
			InventoryManager.Instance.SetSelectedId(CustomType.CELEB, currentCeleb);
		}
	}

	public void OnPrevCeleb()
	{
		if (!canNavigate)
		{
			return;
		}

		// Mirror of the forward step: from the first celebration it wraps to the last.
		if (!DataManager.Instance.IsFirstCeleb(currentCeleb))
		{
			currentCeleb = DataManager.Instance.PrevCelebId(currentCeleb);
		}
		else
		{
			currentCeleb = DataManager.Instance.LastCelebId();
		}

		SoundMgr.Instance.PlaySFX(SoundDefine.ID.UI_SKIN_SWITCH);
		avatarController.ChangeFace(currentCharacter);
		avatarController.ChangeKit(currentKit);
		avatarController.ChangeBall(currentBall);
		avatarController.PlayCelebration(currentCeleb);

		UpdateBuyButton();
		UpdatePagination();
		UpdateWatchAdsButton();
		if (InventoryManager.Instance.IsItemUnlocked(CustomType.CELEB, currentCeleb))
		{
			InventoryManager.Instance.SetSelectedId(CustomType.CELEB, currentCeleb);
		}
	}

	public void UpdateBuyButton()
	{
		var celData = DataManager.Instance.GetCelebData(currentCeleb);
		txtTitle.text = Localization.Instance.GetString(celData.Name);
		txtDescription.text = celData.Description;
		celeIcon.sprite = celData.Icon;
		// A locked celebration first becomes a purchase button, then is disabled if coins fall
		// short or it is a daily reward. For example, a price of 500 with 300 coins keeps the
		// PURCHASE state and price label but makes the button non-interactable. The daily-reward
		// badge appears only in that disabled case.
		if (!InventoryManager.Instance.IsItemUnlocked(CustomType.CELEB, currentCeleb))
		{
			BecomePurchaseBtn();
			var price = DataManager.Instance.GetPrice(CustomType.CELEB, currentCeleb);
			if (!HaveEnoughMoney(price) || celData.isDailyReward)
			{
				BecomeDisabledBtn(celData.isDailyReward);
			}
		}
		else
		{
			BecomePlayBtn();
		}
	}

	/// <summary>
	/// Leaves BtnState as it was, so only interactability and the daily-reward badge change.
	/// </summary>
	void BecomeDisabledBtn(bool isDailyReward=false)
	{
		btn.interactable = false;
		this.btnDailyReward.SetActive(isDailyReward);
	}

	void BecomePurchaseBtn()
	{
		BtnState = BuyBtnState.PURCHASE;
		btn.interactable = true;
		txtPrice.gameObject.SetActive(true);
		imgPlay.gameObject.SetActive(false);
		this.btnDailyReward.SetActive(false);
		txtPrice.text = DataManager.Instance.GetCelebData(currentCeleb).Price.ToString();
	}

	void BecomePlayBtn()
	{
		BtnState = BuyBtnState.PLAY;
		btn.interactable = true;
		// Showing the play button also stores this celebration as the selected one.
		InventoryManager.Instance.SetSelectedId(CustomType.CELEB, currentCeleb);
		txtPrice.gameObject.SetActive(false);
		imgPlay.gameObject.SetActive(true);
		this.btnDailyReward.SetActive(false);
	}

	public void OnBtnBuyClicked()
	{
		if (BtnState == BuyBtnState.PLAY)
		{
			SoundMgr.Instance.PlaySFX(SoundDefine.ID.UI_CONFIRM);
			// Button and navigation stay locked after the game starts; OnEnable restores
			// navigation and the next buy-button refresh restores the button.
			btn.interactable = false;
			canNavigate = false;
			Play();
		}
		else if (BtnState == BuyBtnState.PURCHASE)
		{
			var price = DataManager.Instance.GetPrice(CustomType.CELEB, currentCeleb);
			// Money is checked again at click time because the button state was computed at the
			// last page refresh.
			if (HaveEnoughMoney(price))
			{
				SoundMgr.Instance.PlaySFX(SoundDefine.ID.UI_SPEND_SC);
				SoundMgr.Instance.PlaySFX(SoundDefine.ID.UI_EARN_NEW_SKIN);
				// Unlocks before taking the coins, then switches the same button to play mode so a
				// second press starts the game.
				InventoryManager.Instance.UnlockItem(CustomType.CELEB, currentCeleb);
				InventoryManager.Instance.AdjustTotalCoin(-1 * price);
				InventoryManager.Instance.SetSelectedId(CustomType.CELEB, currentCeleb);
				avatarController.PlayRevealCelebVFX();
				BecomePlayBtn();

				GameEvent.UNLOCK_CELEB.Raise();
				TrackingGameEvent.TRACKING_CURRENCY_SPENT.Raise(currentCeleb, price, false);
			}
		}
	}

	private bool HaveEnoughMoney(int price)
	{
		var currentMoney = InventoryManager.Instance.TotalCoin;
		return currentMoney >= price;
	}

	private void Play()
	{
		// Writes all four current choices to the inventory selection before the game starts.
		InventoryManager.Instance.SetSelectedId(CustomType.CHARACTER, currentCharacter);
		InventoryManager.Instance.SetSelectedId(CustomType.KIT, currentKit);
		InventoryManager.Instance.SetSelectedId(CustomType.CELEB, currentCeleb);
		InventoryManager.Instance.SetSelectedId(CustomType.BALL, currentBall);
		GameManager.Instance.OnGameStart();
		TrackingGameEvent.TRACKING_VISIT_SCREEN.Raise("SHOP", "ACTION_PHASE");
	}

	private void UpdatePagination()
	{
		// Position is one-based: the third id of ten shows 3/10, and an id missing from the list
		// gives IndexOf -1 and shows 0/10.
		int current = DataManager.Instance.orderedCelebIds.IndexOf(currentCeleb) + 1;
		int sum = DataManager.Instance.orderedCelebIds.Count;
		txtPage.text = current + "/" + sum;
	}


	private Vector2 firstPressPos;
	private Vector2 secondPressPos;
	private Vector2 currentSwipe;
	private Vector3 swipeVpPoint;
	private bool canNavigate = true;

	public void Swipe()
	{
		// The press position is kept across frames until release, so the release is judged against
		// where the drag began.
		if (Input.GetMouseButtonDown(0))
		{
			firstPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		}

		// Only drags that began in the middle of the screen count: 30 to 80 percent of viewport
		// height and 25 to 75 percent of width. Presses nearer the edges are ignored.
		swipeVpPoint = uiCam.ScreenToViewportPoint(firstPressPos);
		if (swipeVpPoint.y < 0.3f || swipeVpPoint.y > 0.8f)
			return;
		if (swipeVpPoint.x < 0.25f || swipeVpPoint.x > 0.75f)
			return;

		if (Input.GetMouseButtonUp(0))
		{
			secondPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			currentSwipe = new Vector2(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);
			// After normalizing, an absolute y below 0.5 means the drag is within 30 degrees of
			// horizontal. A drag of (-100, 20) normalizes to about (-0.98, 0.20) and pages
			// forward; a tap with no movement normalizes to zero and matches neither branch.
			currentSwipe.Normalize();

			//Swipe left
			if (currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
			{
				OnNextCeleb();
			}

			// Swipe right
			if (currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
			{
				OnPrevCeleb();
			}
		}
	}

	public void UpdateWatchAdsButton()
	{
		// Returns early while the page is hidden, so nothing on screen changes then.
		if (!gameObject.activeSelf)
			return;
		
		if (!InventoryManager.Instance.IsItemUnlocked(CustomType.CELEB, currentCeleb))
		{
			int totalAdsNumber = DataManager.Instance.GetNumberOfAdsToWatch(CustomType.CELEB, currentCeleb);
			// A celebration with an ad count swaps the buy button for the ad button showing
			// watched / total. That button can be clicked only once the ad check reports DONE. A
			// celebration with no ad count keeps the buy button.
			if (totalAdsNumber > 0)
			{
				this.btnWatchAds.gameObject.SetActive(true);
				this.btn.gameObject.SetActive(false);
				var watchedNumber = InventoryManager.Instance.GetNumberOfAdsWatched(CustomType.CELEB, currentCeleb);
				txtProgress.text = string.Format("{0} / {1}", watchedNumber, totalAdsNumber);
				
				if (enterSectionIvShop.GetAdsCheckingProgress() == AdsCheckingProgress.DONE)
				{
					btnWatchAds.interactable = true;
				}
				else
				{
					btnWatchAds.interactable = false;
				}

			}
			else
			{
				this.btnWatchAds.gameObject.SetActive(false);
				this.btn.gameObject.SetActive(true);
			}
		}
		else
		{
			// An unlocked celebration always shows the buy button in play mode.
			this.btnWatchAds.gameObject.SetActive(false);
			this.btn.gameObject.SetActive(true);
			BecomePlayBtn();
		}
	}

	public void OnAdsReward()
	{
		if (gameObject.activeSelf)
		{
			// Each reward adds one watched ad, and the celebration unlocks when none remain, for
			// example on the third of three. The refresh and save follow so the new count or
			// unlock is both shown and stored.
			InventoryManager.Instance.IncreaseNumberOfAdsWatched(currentCeleb);
			if (InventoryManager.Instance.GetNumberOfAdsLeft(CustomType.CELEB, currentCeleb) <= 0)
			{
				InventoryManager.Instance.UnlockItem(CustomType.CELEB, currentCeleb);
				TrackingGameEvent.TRACKING_ITEM_EARNED.Raise(currentCeleb, "ad_reward", string.Empty);
			}
			UpdateWatchAdsButton();
			GameSaveMgr.Instance.Save();
		}
	}
}
