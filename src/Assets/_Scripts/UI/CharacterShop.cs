/*
 * Runs the character shop page. It steps through the characters in `DataManager` order and
 * previews each one on the avatar, using the player's saved kit and ball. One button either buys
 * the character with coins or starts the game. `OnShow` loads the saved selections from
 * `InventoryManager`. Arrow buttons and horizontal swipes call `OnNextCharacter` and
 * `OnPrevCharacter`. After each change the screen refreshes in the same order: buy button, page
 * label, then the ads button, which can swap out the buy button. Any unlocked character you land
 * on is saved as the selection straight away, and locked ones can be unlocked with coins or by
 * watching ads.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterShop : MonoBehaviour
{
    //-----------  UI Component  -------------
    [SerializeField] Text txtPrice;
    [SerializeField] Image imgPlay;
    [SerializeField] Button btn;

    [SerializeField] Text charTitle;
    [SerializeField] Text txtDescription;
    [SerializeField] Image skillIcon;

    //-----------  Cache variables -----------
    string currentCharacter;
    /// <summary>
    /// The kit, celebration and ball ids are read in `OnShow` and never changed on this page. They
    /// are only applied to the avatar and passed to `Play`.
    /// </summary>
    string currentKit;
    string currentCeleb;
    string currentBall;

    AvatarController avatarController;
    GameObject avatarCam;

    /// <summary>
    /// Decides what `OnBtnBuyClicked` does. Only `BecomePurchaseBtn` and `BecomePlayBtn` set it.
    /// </summary>
    public enum BuyBtnState
    {
        PURCHASE,
        PLAY
    }
    public BuyBtnState BtnState;
    [SerializeField] GameObject nextBtn;
    [SerializeField] GameObject prevBtn;
    [SerializeField] Text txtPage;
    [SerializeField] Button btnWatchAds;
    [SerializeField] GameObject btnDailyReward;
    [SerializeField] Text txtProgress;
    [SerializeField] WatchAdsProgressBar progressFill;
    [SerializeField] EnterSectionIV enterSectionIvShop;
    Camera uiCam;
    Vector2 firstPressPos;
    Vector2 secondPressPos;
    Vector2 currentSwipe;
    Vector3 swipeVpPoint;
    /// <summary>
    /// Set to false once Play is pressed, so arrows and swipes cannot change the character while
    /// the game starts. `OnEnable` sets it back to true.
    /// </summary>
    bool canNavigate = true;

    void Awake()
    {
        // These tag lookups need objects tagged Avatar, AvatarCamera and UICamera to exist when
        // the page wakes.
        avatarController = GameObject.FindGameObjectWithTag("Avatar").GetComponent<AvatarController>();
        avatarCam = GameObject.FindGameObjectWithTag("AvatarCamera");

        uiCam = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
    }

    void OnEnable()
    {
        // Navigation is unlocked again and the page reloads the saved selection each time it is
        // shown.
        canNavigate = true;
        OnShow();
    }

    void Start()
    {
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
        currentCharacter = InventoryManager.Instance.Selection.Character;
        currentKit = InventoryManager.Instance.Selection.Kit;
        currentCeleb = InventoryManager.Instance.Selection.Celeb;
        currentBall = InventoryManager.Instance.Selection.Ball;

        avatarController.ChangeFace(currentCharacter);
        avatarController.ChangeKit(currentKit);
        avatarController.ChangeBall(currentBall);
        // The int overload of `Random.Range` excludes the upper bound, so the idle index is 0, 1
        // or 2.
        avatarController.PlayIdle(Random.Range(0, 3));

        UpdateBuyButton();
        UpdatePagination();
        UpdateWatchAdsButton();
    }

    public void OnNextCharacter()
    {
        // Goes forward with wrap-around. With ids A, B, C, stepping from C goes to A.
        if (!canNavigate)
            return;

        if (!DataManager.Instance.IsLastCharacter(currentCharacter))
            currentCharacter = DataManager.Instance.NextCharacterId(currentCharacter);
        else
            currentCharacter = DataManager.Instance.FirstCharacterId();

        avatarController.ChangeFace(currentCharacter);
        avatarController.ChangeKit(currentKit);
        avatarController.ChangeBall(currentBall);
        SoundMgr.Instance.PlaySFX(SoundDefine.ID.UI_SKIN_SWITCH);

        UpdateBuyButton();
        UpdatePagination();
        UpdateWatchAdsButton();

        // Only unlocked characters become the saved selection. Locked ones stay preview only.
        if (InventoryManager.Instance.IsItemUnlocked(CustomType.CHARACTER, currentCharacter))
            InventoryManager.Instance.SetSelectedId(CustomType.CHARACTER, currentCharacter);
    }

    public void OnPrevCharacter()
    {
        if (!canNavigate)
            return;

        // Mirrors `OnNextCharacter`. Stepping back from the first id wraps to the last.
        if (!DataManager.Instance.IsFirstCharacter(currentCharacter))
            currentCharacter = DataManager.Instance.PrevCharacterId(currentCharacter);
        else
            currentCharacter = DataManager.Instance.LastCharacterId();
        SoundMgr.Instance.PlaySFX(SoundDefine.ID.UI_SKIN_SWITCH);
        avatarController.ChangeFace(currentCharacter);
        avatarController.ChangeKit(currentKit);
        avatarController.ChangeBall(currentBall);

        UpdateBuyButton();
        UpdatePagination();
        UpdateWatchAdsButton();

        if (InventoryManager.Instance.IsItemUnlocked(CustomType.CHARACTER, currentCharacter))
            InventoryManager.Instance.SetSelectedId(CustomType.CHARACTER, currentCharacter);
    }

    public void UpdateBuyButton()
    {
        // Fills the title and description through Localization, then sets the button. A locked
        // character gets purchase mode. An unlocked one gets Play mode, which also saves it as the
        // selection.
        CharacterData characterData = DataManager.Instance.GetCharacterData(currentCharacter);
        charTitle.text = Localization.Instance.GetString(characterData.Name);
        txtDescription.text = Localization.Instance.GetString(characterData.Description);
        skillIcon.sprite = characterData.SKillIcon;

        if (!InventoryManager.Instance.IsItemUnlocked(CustomType.CHARACTER, currentCharacter))
        {
            BecomePurchaseBtn();
            int price = DataManager.Instance.GetPrice(CustomType.CHARACTER, currentCharacter);
            // A daily-reward character can never be bought here, even with enough coins. For
            // example, price 500 with 300 coins also disables the button.
            if (!HaveEnoughMoney(price) || characterData.isDailyReward)
                BecomeDisabledBtn(characterData.isDailyReward);
        }
        else
            BecomePlayBtn();
    }

    void BecomeDisabledBtn(bool isDailyReward = false)
    {
        // Leaves `BtnState` and the labels alone, so callers set purchase mode first and then
        // disable it.
        btn.interactable = false;
        btnDailyReward.SetActive(isDailyReward);
    }

    void BecomePurchaseBtn()
    {
        BtnState = BuyBtnState.PURCHASE;
        btn.interactable = true;

        txtPrice.gameObject.SetActive(true);
        imgPlay.gameObject.SetActive(false);
        btnDailyReward.SetActive(false);
        txtPrice.text = DataManager.Instance.GetCharacterData(currentCharacter).Price.ToString();
    }

    void BecomePlayBtn()
    {
        BtnState = BuyBtnState.PLAY;
        btn.interactable = true;
        // Every switch to Play mode saves `currentCharacter` as the selected character.
        InventoryManager.Instance.SetSelectedId(CustomType.CHARACTER, currentCharacter);

        txtPrice.gameObject.SetActive(false);
        imgPlay.gameObject.SetActive(true);
        btnDailyReward.SetActive(false);
    }

    public void OnBtnBuyClicked()
    {
        if (BtnState == BuyBtnState.PLAY)
        {
            // Locks the button and navigation so a second tap or swipe cannot act on this page
            // once the game starts.
            btn.interactable = false;
            SoundMgr.Instance.PlaySFX(SoundDefine.ID.UI_CONFIRM);
            canNavigate = false;
            
            Play();
        }
        else if (BtnState == BuyBtnState.PURCHASE)
        {
            int price = DataManager.Instance.GetPrice(CustomType.CHARACTER, currentCharacter);
            // Money is checked again at click time. For example, price 500 with 800 coins unlocks
            // the character and leaves 300. With too few coins the click does nothing.
            if (HaveEnoughMoney(price))
            {
                InventoryManager.Instance.UnlockItem(CustomType.CHARACTER, currentCharacter);
                InventoryManager.Instance.AdjustTotalCoin(-1 * price);
                InventoryManager.Instance.SetSelectedId(CustomType.CHARACTER, currentCharacter);
                SoundMgr.Instance.PlaySFX(SoundDefine.ID.UI_SPEND_SC);
                SoundMgr.Instance.PlaySFX(SoundDefine.ID.UI_EARN_NEW_SKIN);
                avatarController.PlayRevealFaceVFX();

                BecomePlayBtn();
                GameEvent.UNLOCK_CHAR.Raise();
                TrackingGameEvent.TRACKING_CURRENCY_SPENT.Raise(currentCharacter, price, false);
            }
        }
    }

    bool HaveEnoughMoney(int price)
    {
        int totalCoin = InventoryManager.Instance.TotalCoin;
        // Inclusive check, so coins exactly equal to the price are enough.
        if (totalCoin >= price)
            return true;
        else
            return false;
    }

    void Play()
    {
        
        // Saves all four cached selections before `GameManager` starts the game.
        InventoryManager.Instance.SetSelectedId(CustomType.CHARACTER, currentCharacter);
        InventoryManager.Instance.SetSelectedId(CustomType.KIT, currentKit);
        InventoryManager.Instance.SetSelectedId(CustomType.CELEB, currentCeleb);
        InventoryManager.Instance.SetSelectedId(CustomType.BALL, currentBall);
        GameManager.Instance.OnGameStart();
        TrackingGameEvent.TRACKING_VISIT_SCREEN.Raise("SHOP", "ACTION_PHASE");
    }

    void UpdatePagination()
    {
        // `IndexOf` is zero-based, so 1 is added. The second of five characters shows "2/5", and
        // an id not in the list shows "0/5".
        int currentCharIndex = DataManager.Instance.orderedCharacterIds.IndexOf(currentCharacter) + 1;
        int totalChar = DataManager.Instance.orderedCharacterIds.Count;
        txtPage.text = currentCharIndex.ToString() + "/" + totalChar.ToString();
    }

    //---------------- swipe screen logics -----------------
    public void Swipe()
    {
        // The press position is stored on mouse-down. Every frame the code returns unless that
        // press began in the middle area, with x from 0.25 to 0.75 and y from 0.3 to 0.8 of the UI
        // camera viewport.
        if (Input.GetMouseButtonDown(0))
            firstPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

        swipeVpPoint = uiCam.ScreenToViewportPoint(firstPressPos);
        if (swipeVpPoint.y < 0.3f || swipeVpPoint.y > 0.8f)
            return;
        if (swipeVpPoint.x < 0.25f || swipeVpPoint.x > 0.75f)
            return;

        if (Input.GetMouseButtonUp(0))
        {
            secondPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            // The drag is normalized, and it counts as horizontal only when the y part is between
            // -0.5 and 0.5. For example, (-100, 20) becomes about (-0.98, 0.2), a left swipe that
            // goes to the next character. A zero drag normalizes to zero and triggers nothing.
            currentSwipe = new Vector2(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);
            currentSwipe.Normalize();

            if (currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
                OnNextCharacter();

            if (currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
                OnPrevCharacter();
        }
    }

    //-------------------- WatchAds Logics-------------
    public void UpdateWatchAdsButton()
    {
        // Returns early while the page's own object is inactive.
        if (!gameObject.activeSelf)
            return;

        if (!InventoryManager.Instance.IsItemUnlocked(CustomType.CHARACTER, currentCharacter))
        {
            // A locked character that needs ads shows the ads button instead of the buy button,
            // with progress such as "2 / 5". That button is clickable only once
            // `enterSectionIvShop` reports DONE.
            int numberOfAdsWatch = DataManager.Instance.GetNumberOfAdsToWatch(CustomType.CHARACTER, currentCharacter);
            if (numberOfAdsWatch > 0)
            {
                btnWatchAds.gameObject.SetActive(true);
                btn.gameObject.SetActive(false);

                int numberOfAdsWatched = InventoryManager.Instance.GetNumberOfAdsWatched(CustomType.CHARACTER, currentCharacter);
                txtProgress.text = string.Format("{0} / {1}", numberOfAdsWatched, numberOfAdsWatch);

                if (enterSectionIvShop.GetAdsCheckingProgress() == AdsCheckingProgress.DONE)
                    btnWatchAds.interactable = true;
                else
                    btnWatchAds.interactable = false;
            }
            else
            {
                btnWatchAds.gameObject.SetActive(false);
                btn.gameObject.SetActive(true);
            }
        }
        else
        {
            // An unlocked character always shows the regular button in Play mode.
            btnWatchAds.gameObject.SetActive(false);
            btn.gameObject.SetActive(true);
            BecomePlayBtn();
        }
    }

    public void OnAdsReward()
    {
        // Counts the watched ad for the current character. When no ads are left it unlocks the
        // character without charging coins. For example, 3 required with 2 watched reaches 0 left
        // on this reward.
        if (gameObject.activeSelf)
        {
            InventoryManager.Instance.IncreaseNumberOfAdsWatched(currentCharacter);
            if (InventoryManager.Instance.GetNumberOfAdsLeft(CustomType.CHARACTER, currentCharacter) <= 0)
            {
                InventoryManager.Instance.UnlockItem(CustomType.CHARACTER, currentCharacter);
                TrackingGameEvent.TRACKING_ITEM_EARNED.Raise(currentCharacter, "ad_reward", "");
            }
            UpdateWatchAdsButton();
            // Saves after the count and unlock change so the progress is kept.
            GameSaveMgr.Instance.Save();
        }
    }
}
