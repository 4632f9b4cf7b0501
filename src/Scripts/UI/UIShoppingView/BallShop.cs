/*
 * Runs a shop screen where the player pages through balls on the avatar, then buys one, unlocks it
 * by watching ads, or starts a game with it. On enable it copies the inventory selection into
 * local fields and redraws the avatar, buy button, page counter and ads button. Next/prev
 * navigation, from buttons or from a horizontal swipe polled each frame, wraps around the ball
 * list and repeats that redraw. The buy button's state decides whether a click spends coins or
 * starts the game. Starting the game clears canNavigate, so later swipes or taps can't change the
 * ball.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallShop : MonoBehaviour
{
	/// <summary>
	/// Decides what OnBtnBuyClicked does: PURCHASE spends coins, PLAY starts the game.
	/// </summary>
	public enum BuyBtnState
	{
		PURCHASE,
		PLAY
	}

	[SerializeField] private Text txtPrice;
	[SerializeField] private Image imgPlay;
	[SerializeField] private Button btn;

	/// <summary>
	/// Local copies of the selection. Only currentBall changes while browsing; Play writes all four
	/// back.
	/// </summary>
	private string currentCharacter;
	private string currentKit;
	private string currentCeleb;
	private string currentBall;
	private AvatarController avatarController;
	private GameObject avatarCam;
	/// <summary>
	/// Set only by BecomePurchaseBtn and BecomePlayBtn, so a disabled button still holds PURCHASE.
	/// </summary>
	public BuyBtnState BtnState;

	[SerializeField] private GameObject nextBtn;
	[SerializeField] private GameObject prevBtn;

	[SerializeField] private Text txtPage;
	[SerializeField] private Text charTitle;
	[SerializeField] private Text txtDescription;
	[SerializeField] private Image skillIcon;
	

	private Camera uiCam;

	[SerializeField] private Button btnWatchAds;
	[SerializeField] private GameObject btnDailyReward;
	[SerializeField] private Text txtProgress;
	[SerializeField] private WatchAdsProgressBar progressFill;
	[SerializeField] private EnterSectionIV enterSectionIvShop;

	void Awake()
	{
		// The tagged objects must exist when this wakes; if FindGameObjectWithTag finds none,
		// calling GetComponent on the result throws.
		avatarController = GameObject.FindGameObjectWithTag("Avatar").GetComponent<AvatarController>();
		avatarCam = GameObject.FindGameObjectWithTag("AvatarCamera");
		uiCam = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
	}

	void OnEnable()
	{
		// Navigation locked by a previous Play is unlocked only here.
		canNavigate = true;
		OnShow();
	}

	public void OnShow()
	{
		currentCharacter = InventoryManager.Instance.Selection.Character;
		currentKit = InventoryManager.Instance.Selection.Kit;
		currentCeleb = InventoryManager.Instance.Selection.Celeb;
		currentBall = InventoryManager.Instance.Selection.Ball;

		avatarController.ChangeFace(currentCharacter);
		avatarController.ChangeKit(currentKit);
		avatarController.ChangeBall(currentBall);
		avatarController.PlayIdle(Random.Range(3,6));// Get random idle from 3 to 5

		// UpdateWatchAdsButton runs last because it may hide btn or force it to PLAY, overriding
		// what UpdateBuyButton set.
		UpdateBuyButton();
		UpdatePagination();
		UpdateWatchAdsButton();
	}

	public void OnNextBall()
	{
		if (!canNavigate)
		{
			return;
		}

		// Wraps around: from the last ball, next goes back to the first.
		if (!DataManager.Instance.IsLastBall(currentBall))
		{
			currentBall = DataManager.Instance.NextBallId(currentBall);
		}
		else
		{
			currentBall = DataManager.Instance.FirstBallId();
		}

		avatarController.ChangeFace(currentCharacter);
		avatarController.ChangeKit(currentKit);
		avatarController.ChangeBall(currentBall);
		SoundMgr.Instance.PlaySFX(SoundDefine.ID.UI_SKIN_SWITCH);
    

		UpdateBuyButton();
		UpdatePagination();
		UpdateWatchAdsButton();
		// Only owned balls become the saved selection, so previewing a locked ball doesn't select
		// it.
		if (InventoryManager.Instance.IsItemUnlocked(CustomType.BALL, currentBall))
		{
			InventoryManager.Instance.SetSelectedId(CustomType.BALL, currentBall);
		}
	}

	public void OnPrevBall()
	{
		if (!canNavigate)
		{
			return;
		}

		// Wraps around: from the first ball, prev goes to the last.
		if (!DataManager.Instance.IsFirstBall(currentBall))
		{
			currentBall = DataManager.Instance.PrevBallId(currentBall);
		}
		else
		{
			currentBall = DataManager.Instance.LastBallId();
		}
    
		SoundMgr.Instance.PlaySFX(SoundDefine.ID.UI_SKIN_SWITCH);
		avatarController.ChangeFace(currentCharacter);
		avatarController.ChangeKit(currentKit);
		avatarController.ChangeBall(currentBall);


		UpdateBuyButton();
		UpdatePagination();
		UpdateWatchAdsButton();
		if (InventoryManager.Instance.IsItemUnlocked(CustomType.BALL, currentBall))
		{
			InventoryManager.Instance.SetSelectedId(CustomType.BALL, currentBall);
		}
	}

	/// <summary>
	/// Unlocked balls get PLAY. Locked balls get PURCHASE and are then disabled if coins fall short
	/// or the ball is a daily reward, which also shows the daily reward marker. Example: price 500
	/// with 300 coins gives PURCHASE with interactable false.
	/// </summary>
	public void UpdateBuyButton()
	{
		var ballData = DataManager.Instance.GetBallData(currentBall);
		charTitle.text = Localization.Instance.GetString(ballData.Name);
		txtDescription.text = Localization.Instance.GetString(ballData.Description);
		skillIcon.sprite = ballData.ShopIcon;
		if (!InventoryManager.Instance.IsItemUnlocked(CustomType.BALL, currentBall))
		{
			BecomePurchaseBtn();
			var price = DataManager.Instance.GetPrice(CustomType.BALL, currentBall);
			if (!HaveEnoughMoney(price) || ballData.isDailyReward)
			{
				BecomeDisabledBtn(ballData.isDailyReward);
			}
		}
		else
		{
			BecomePlayBtn();
		}
	}

	/// <summary>
	/// Changes only interactability and the daily reward marker, leaving BtnState unchanged.
	/// </summary>
	void BecomeDisabledBtn(bool isDailyReward = false)
	{
		btn.interactable = false;
		this.btnDailyReward.SetActive(isDailyReward);
	}

	void BecomePurchaseBtn()
	{
		BtnState = BuyBtnState.PURCHASE;
		this.btn.interactable = true;
		txtPrice.gameObject.SetActive(true);
		imgPlay.gameObject.SetActive(false);
		this.btnDailyReward.SetActive(false);
		txtPrice.text = DataManager.Instance.GetBallData(currentBall).Price.ToString();
	}

	void BecomePlayBtn()
	{
		BtnState = BuyBtnState.PLAY;
		this.btn.interactable = true;
		// Showing an owned ball also makes it the saved selection.
		InventoryManager.Instance.SetSelectedId(CustomType.BALL, currentBall);
		txtPrice.gameObject.SetActive(false);
		imgPlay.gameObject.SetActive(true);
		this.btnDailyReward.SetActive(false);
	}

	/// <summary>
	/// PLAY locks the button and navigation before starting, so repeated taps or swipes can't
	/// change the ball. PURCHASE checks the balance again and does nothing if it is short.
	/// </summary>
	public void OnBtnBuyClicked()
	{
		if (BtnState == BuyBtnState.PLAY)
		{
			btn.interactable = false;
			SoundMgr.Instance.PlaySFX(SoundDefine.ID.UI_CONFIRM);
			canNavigate = false;
			Play();
		}
		else if (BtnState == BuyBtnState.PURCHASE)
		{
			var price = DataManager.Instance.GetPrice(CustomType.BALL, currentBall);
			if (HaveEnoughMoney(price))
			{
				InventoryManager.Instance.UnlockItem(CustomType.BALL, currentBall);
				// The price goes in as a negative adjustment: a price of 500 gives
				// AdjustTotalCoin(-500).
				InventoryManager.Instance.AdjustTotalCoin(-1 * price);
				InventoryManager.Instance.SetSelectedId(CustomType.BALL, currentBall);
				SoundMgr.Instance.PlaySFX(SoundDefine.ID.UI_SPEND_SC);
				SoundMgr.Instance.PlaySFX(SoundDefine.ID.UI_EARN_NEW_SKIN);
				avatarController.PlayRevealFaceVFX();
				BecomePlayBtn();

				TrackingGameEvent.TRACKING_CURRENCY_SPENT.Raise(currentBall, price, false);
			}
		}
	}

	private bool HaveEnoughMoney(int price)
	{
		var currentMoney = InventoryManager.Instance.TotalCoin;
		// An equal balance is enough: 500 coins buys a 500 ball.
		return currentMoney >= price;
	}

	/// <summary>
	/// Saves the whole combination shown in the shop before the game starts.
	/// </summary>
	private void Play()
	{
		InventoryManager.Instance.SetSelectedId(CustomType.CHARACTER, currentCharacter);
		InventoryManager.Instance.SetSelectedId(CustomType.KIT, currentKit);
		InventoryManager.Instance.SetSelectedId(CustomType.CELEB, currentCeleb);
		InventoryManager.Instance.SetSelectedId(CustomType.BALL, currentBall);
		GameManager.Instance.OnGameStart();
		TrackingGameEvent.TRACKING_VISIT_SCREEN.Raise("SHOP", "ACTION_PHASE");
	}

	private void UpdatePagination()
	{
		// IndexOf is zero-based, so it adds one for display: the third of ten balls shows "3/10".
		// An id missing from the list gives -1, which shows as "0/10".
		int current = DataManager.Instance.orderedBallIds.IndexOf(currentBall) + 1;
		int sum = DataManager.Instance.orderedBallIds.Count;
		txtPage.text = current + "/" + sum;
	}

	private Vector2 firstPressPos;
	private Vector2 secondPressPos;
	private Vector2 currentSwipe;
	private Vector3 swipeVpPoint;
	private bool canNavigate = true;

	/// <summary>
	/// Keeps the press position from mouse down, then reads the direction on release. The area
	/// check uses the press position every frame, so a release counts only if the press began in
	/// the central area.
	/// </summary>
	public void Swipe()
	{
		if (Input.GetMouseButtonDown(0))
		{
			firstPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		}

		// The viewport runs from 0 to 1, so the accepted press area is x 0.25–0.75 and y 0.3–0.8
		// of the UI camera view.
		swipeVpPoint = uiCam.ScreenToViewportPoint(firstPressPos);
		if (swipeVpPoint.y < 0.3f || swipeVpPoint.y > 0.8f)
			return;
		if (swipeVpPoint.x < 0.25f || swipeVpPoint.x > 0.75f)
			return;

		if (Input.GetMouseButtonUp(0))
		{
			secondPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			currentSwipe = new Vector2(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);
			// After normalizing, |y| < 0.5 keeps swipes within 30 degrees of horizontal. A drag of
			// (-100, 40) becomes about (-0.93, 0.37) and counts as next. A zero drag stays zero
			// and triggers neither branch.
			currentSwipe.Normalize();

			//Swipe left (Next)
			if (currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
			{
				OnNextBall();
			}

			//Swipe right (Prev)
			if (currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
			{
				OnPrevBall();
			}
		}
	}
	
	/// <summary>
	/// Polls for swipes every frame while the component is enabled.
	/// </summary>
	void Update()
	{
		Swipe();
	}

	/// <summary>
	/// For a locked ball that needs ads, the buy button is swapped for the ads button with progress
	/// such as "2 / 5". That button is clickable only once ad checking reports DONE. A locked ball
	/// needing no ads keeps the buy button. An owned ball gets the buy button forced to PLAY.
	/// </summary>
	public void UpdateWatchAdsButton()
	{
		// Does nothing while the object is inactive.
		if (!gameObject.activeSelf)
			return;
		
		if (!InventoryManager.Instance.IsItemUnlocked(CustomType.BALL, currentBall))
		{
			int totalAdsNumber = DataManager.Instance.GetNumberOfAdsToWatch(CustomType.BALL, currentBall);
			if(totalAdsNumber > 0)
			{
				this.btnWatchAds.gameObject.SetActive(true);
				this.btn.gameObject.SetActive(false);
				var watchedNumber = InventoryManager.Instance.GetNumberOfAdsWatched(CustomType.BALL, currentBall);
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
			this.btnWatchAds.gameObject.SetActive(false);
			this.btn.gameObject.SetActive(true);
			BecomePlayBtn();
		}
	}

	/// <summary>
	/// Counts one watched ad. When none remain it unlocks the ball, so with 5 required and 4
	/// watched this call unlocks it. The redraw then turns the button to PLAY.
	/// </summary>
	public void OnAdsReward()
	{
		if (gameObject.activeSelf)
		{
			InventoryManager.Instance.IncreaseNumberOfAdsWatched(currentBall);
			if (InventoryManager.Instance.GetNumberOfAdsLeft(CustomType.BALL, currentBall) <= 0)
			{
				InventoryManager.Instance.UnlockItem(CustomType.BALL, currentBall);
				TrackingGameEvent.TRACKING_ITEM_EARNED.Raise(currentBall, "ad_reward", string.Empty);
			}
			UpdateWatchAdsButton();
			// Saves so the ad count and any unlock persist.
			GameSaveMgr.Instance.Save();
		}
	}
}
