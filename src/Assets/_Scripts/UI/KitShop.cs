/*
 * Runs the kit shop page. It browses only the kits the player has unlocked, in inventory order,
 * plus a special "empty" entry that stands for the gacha slot while locked kits remain. On the
 * gacha slot the button spends `DataManager.KitPrice` to unlock a random locked kit. On any other
 * kit it starts the game. `RecheckKitLists` rebuilds the locked list and sets `allKitsUnlocked`,
 * and both navigation and the button depend on that state. Closing the page puts the saved kit
 * back on the avatar.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class KitShop : MonoBehaviour
{
    //-----------  UI Component  -------------
    [SerializeField] Text txtPrice;
    [SerializeField] Image imgPlay;
    [SerializeField] Button btn;

    //-----------  Cache variables -----------
    string currentCharacter;
    string currentKit;
    string currentCeleb;
    string currentBall;

    AvatarController avatarController;

    public enum BuyBtnState
    {
        PURCHASE,
        PLAY
    }
    public BuyBtnState BtnState;
    
    [SerializeField] GameObject nextBtn;
    [SerializeField] GameObject prevBtn;
    [SerializeField] Text txtPage;
    [SerializeField] Text txtDescription;
    [SerializeField] Text txtTitle;
    [SerializeField] Image kitIcon;
    [SerializeField] Text txtRoll;
    /// <summary>
    /// Icon shown on the gacha slot.
    /// </summary>
    [SerializeField] Sprite GachaIcon;

    /// <summary>
    /// True only while `StopGacha` runs, so the `RefreshShop` it calls skips the Play branch of
    /// `UpdateBuyButton`.
    /// </summary>
    bool isGachaRunning = false;
    /// <summary>
    /// Set true only by `RecheckKitLists` and reset in `OnEnable`. While true, navigation skips the
    /// gacha slot.
    /// </summary>
    bool allKitsUnlocked = false;
    
    Camera uiCam;
    InventoryManager inventory;
    Vector2 firstPressPos;
    Vector2 secondPressPos;
    Vector2 currentSwipe;
    Vector3 swipeVpPoint;

    [Space(20)]
    [Header("Gacha Info")]
    [SerializeField] string GachaTitle = "Gacha Tittle";
    /// <summary>
    /// The gacha title and description are shown as written, without Localization.
    /// </summary>
    [SerializeField,TextArea] string GachaDescription = "Gacha Description";

    bool canNavigate = true;
    /// <summary>
    /// Ids of kits still locked, rebuilt by `RecheckKitLists` and used as the gacha draw pool.
    /// </summary>
    List<string> lockedKitsList = new List<string>();

    void Awake()
    {
        avatarController = GameObject.FindGameObjectWithTag("Avatar").GetComponent<AvatarController>();
        uiCam = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
    }

    void OnEnable()
    {
        // Resets the flags and rebuilds the locked list before `OnShow`, so `allKitsUnlocked` is
        // correct before any navigation.
        canNavigate = true;
        isGachaRunning = false;
        allKitsUnlocked = false;
        RecheckKitLists();
        OnShow();
    }

    void OnDisable()
    {
        // Stops the kit animation and restores the saved kit, so a previewed kit does not stay on
        // the avatar after leaving.
        currentKit = InventoryManager.Instance.Selection.Kit;
        avatarController.ForceStopKitAnim();
        avatarController.ChangeKit(currentKit);
    }

    void Update()
    {
        Swipe();
    }

    public void OnShow()
    {
        currentCharacter = InventoryManager.Instance.Selection.Character;
        currentCeleb = InventoryManager.Instance.Selection.Celeb;
        currentKit = InventoryManager.Instance.Selection.Kit;
        currentBall = InventoryManager.Instance.Selection.Ball;

        avatarController.ChangeFace(currentCharacter);
        avatarController.ChangeBall(currentBall);

        // `RefreshShop` applies the kit, so it is not set separately here.
        avatarController.PlayDressIdle();
        RefreshShop();
    }

    public void GoToGacha()
    {
        // Jumps to the gacha slot unless every kit is already unlocked.
        if (allKitsUnlocked) return;
        currentKit = "empty";
        avatarController.ChangeFace(currentCharacter);
        avatarController.ChangeBall(currentBall);
        RefreshShop();
    }

    public void OnNextKit()
    {
        if (!canNavigate)
            return;

        inventory = InventoryManager.Instance;
        int unlockedKitCount = inventory.GetUnlockedKitCount();
        
        // The cycle runs from gacha, to the first unlocked kit, through to the last unlocked kit,
        // then back to gacha. If all kits are unlocked it wraps to the first kit instead. For
        // example, with K1 and K2 unlocked and locks remaining: K2 goes to gacha, then to K1. From
        // gacha with no unlocked kits it stays on gacha.
        if (currentKit == "empty")
        {
            if (unlockedKitCount != 0)
                currentKit = inventory.FirstUnlockedKit();
        }
        else if (currentKit != inventory.LastUnlockedKit())
            currentKit = inventory.NextUnlockedKit(currentKit);
        else
        {
            if (!allKitsUnlocked)
                currentKit = "empty";
            else
                currentKit = inventory.FirstUnlockedKit();
        }
        
        SoundMgr.Instance.PlaySFX(SoundDefine.ID.UI_SKIN_SWITCH);
        RefreshShop();

        // Only an unlocked kit becomes the saved selection, never the gacha slot.
        if (InventoryManager.Instance.IsItemUnlocked(CustomType.KIT, currentKit))
            InventoryManager.Instance.SetSelectedId(CustomType.KIT, currentKit);
    }

    public void OnPrevKit()
    {
        if (!canNavigate)
            return;

        inventory = InventoryManager.Instance;
        int unlockedKitCount = inventory.GetUnlockedKitCount();

        // Mirrors `OnNextKit` backwards: K1 goes to gacha, then to K2. Here the selection is saved
        // before `RefreshShop`.
        if (currentKit == "empty")
            currentKit = inventory.LastUnlockedKit();
        else if (currentKit != inventory.FirstUnlockedKit())
            currentKit = inventory.PrevUnlockedKit(currentKit);
        else
        {
            if (!allKitsUnlocked)
                currentKit = "empty";
            else
                currentKit = inventory.LastUnlockedKit();
        }
        SoundMgr.Instance.PlaySFX(SoundDefine.ID.UI_SKIN_SWITCH);
        if (InventoryManager.Instance.IsItemUnlocked(CustomType.KIT, currentKit))
            InventoryManager.Instance.SetSelectedId(CustomType.KIT, currentKit);

        RefreshShop();
    }

    void RefreshShop()
    {
        // Refresh order: avatar kit, then button, then page label, then title, description and
        // icon.
        UpdateKit();
        UpdateBuyButton();
        UpdatePagination();
		UpdateFlags();
    }

    void UpdateKit()
    {
        avatarController.ChangeKit(currentKit);
    }

    public void UpdateBuyButton()
    {
        // On the gacha slot: shows the gacha texts and rebuilds the locked list. If locked kits
        // remain it sets purchase mode at `KitPrice`, disabled when coins are short. If none
        // remain the button is disabled. Any real kit goes to Play mode unless a gacha draw is
        // running.
        if (currentKit == "empty")
        {
            txtTitle.text = GachaTitle;
            txtDescription.text = GachaDescription;
            kitIcon.sprite = GachaIcon;
            bool checkAgain = RecheckKitLists();

            if (checkAgain)
            {
                int gachaPrice = DataManager.Instance.KitPrice;
                BecomePurchaseBtn();
                if (!HaveEnoughMoney(gachaPrice))
                    BecomeDisabledBtn();
            }
            else
            {
                BecomeDisabledBtn();
            }
        }
        else if (!isGachaRunning)
        {
            UpdateFlags();
            BecomePlayBtn();
        }
    }

    void BecomeDisabledBtn()
    {
        // Changes only interactability and keeps the labels and `BtnState` already set.
        btn.interactable = false;
    }

    void BecomePurchaseBtn()
    {
        BtnState = BuyBtnState.PURCHASE;
        btn.interactable = true;
        // Shows the roll label and the shared kit price instead of the Play icon.
        txtRoll.gameObject.SetActive(true);
        txtPrice.gameObject.SetActive(true);
        imgPlay.gameObject.SetActive(false);
        txtPrice.text = DataManager.Instance.KitPrice.ToString();
    }

    void BecomePlayBtn()
    {
        BtnState = BuyBtnState.PLAY;
        btn.interactable = true;
        txtRoll.gameObject.SetActive(false);
        // Entering Play mode saves `currentKit` as the selected kit.
        InventoryManager.Instance.SetSelectedId(CustomType.KIT, currentKit);

        txtPrice.gameObject.SetActive(false);
        imgPlay.gameObject.SetActive(true);
    }

    public void OnBtnBuyClicked()
    {
        if (BtnState == BuyBtnState.PLAY)
        {
            SoundMgr.Instance.PlaySFX(SoundDefine.ID.UI_CONFIRM);
            // Locks the button and navigation once the game is starting.
            btn.interactable = false;
            canNavigate = false;
            
            Play();
        }
        else if (BtnState == BuyBtnState.PURCHASE)
        {
            int gachaPrice = DataManager.Instance.KitPrice;
            // Coins are taken before the draw. For example, `KitPrice` 200 with 250 coins leaves
            // 50 after unlocking a random kit.
            if (HaveEnoughMoney(gachaPrice))
            {
                InventoryManager.Instance.AdjustTotalCoin(-1 * gachaPrice);
                SoundMgr.Instance.PlaySFX(SoundDefine.ID.UI_SPEND_SC);
                SoundMgr.Instance.PlaySFX(SoundDefine.ID.UI_EARN_NEW_SKIN);
                StopGacha(gachaPrice);
            }
        }
    }

    bool HaveEnoughMoney(int price)
    {
        int totalCoin = InventoryManager.Instance.TotalCoin;
        // Inclusive: coins equal to the price are enough.
        if (totalCoin >= price)
            return true;
        else
            return false;
    }

    void Play()
    {
        InventoryManager.Instance.SetSelectedId(CustomType.CHARACTER, currentCharacter);
        InventoryManager.Instance.SetSelectedId(CustomType.KIT, currentKit);
        InventoryManager.Instance.SetSelectedId(CustomType.CELEB, currentCeleb);
        InventoryManager.Instance.SetSelectedId(CustomType.BALL, currentBall);
        GameManager.Instance.OnGameStart();

        TrackingGameEvent.TRACKING_VISIT_SCREEN.Raise("SHOP", "ACTION_PHASE");
    }

    bool RecheckKitLists()
    {
        // Rebuilds the list from `orderedKitIds`. With 6 kits and 4 unlocked the list has 2
        // entries and the method returns true. With none locked it sets `allKitsUnlocked` and
        // returns false. It never sets the flag back to false.
        lockedKitsList.Clear();

        foreach (string kitId in DataManager.Instance.orderedKitIds)
        {
            if (!InventoryManager.Instance.IsItemUnlocked(CustomType.KIT, kitId))
                lockedKitsList.Add(kitId);
        }

        if (lockedKitsList.Count == 0)
        {
            allKitsUnlocked = true;
            return false;
        }

        return true;
    }

    void StopGacha(int price)
    {
        isGachaRunning = true;
        // The int `Range` excludes the upper bound, so with 3 locked kits the index is 0, 1 or 2.
        // This is reached only through purchase mode, which needs a non-empty list.
        int rand = UnityEngine.Random.Range(0, lockedKitsList.Count);
        currentKit = lockedKitsList[rand];
        avatarController.StopSwapping(currentKit, true);
        avatarController.PlayDressSelection();
        InventoryManager.Instance.UnlockItem(CustomType.KIT, currentKit);
        InventoryManager.Instance.SetSelectedId(CustomType.KIT, currentKit);

        // After unlocking and selecting the kit, the method rebuilds the list and reloads
        // `currentKit` from the saved selection. The refresh runs with `isGachaRunning` set, and
        // Play mode is then applied explicitly before the flag is cleared.
        RecheckKitLists();
        currentKit = InventoryManager.Instance.Selection.Kit;
        Debug.Log("SELECTED KIT ID IN GACHA: " + currentKit);
        RefreshShop();
        BecomePlayBtn();
        isGachaRunning = false;
        GameEvent.UNLOCK_KIT.Raise();
        TrackingGameEvent.TRACKING_CURRENCY_SPENT.Raise(currentKit, price, true);
    }

    void UpdateFlags()
    {
        // On the gacha slot, the gacha texts set by `UpdateBuyButton` are kept. Kit name and
        // description are shown without Localization.
        if (currentKit.Equals("empty"))
        {
            return;
        }
        KitData kit = DataManager.Instance.GetKitData(currentKit);
        txtTitle.text = kit.Name;
        txtDescription.text = kit.Description;
        kitIcon.sprite = kit.kitIcon;
    }

    void UpdatePagination()
    {
        int totalKit = DataManager.Instance.orderedKitIds.Count;
        // The position counts among unlocked kits, while the total counts all kits. The third
        // unlocked kit of 10 shows "3/10". An index of -1, as on the gacha slot, shows "? /10".
        int currentKitIndex = InventoryManager.Instance.GetIndexOfUnlockedKit(currentKit) + 1;

        if (currentKitIndex != 0)
            txtPage.text = currentKitIndex.ToString() + "/" + totalKit.ToString();
        else
            txtPage.text = "? /" + totalKit.ToString();
    }

    //---------------- swipe screen logics -----------------
    public void Swipe()
    {
        // Same swipe rule as the character page: the press must start in the central viewport
        // area, and a mostly horizontal left drag goes to the next kit while a right drag goes to
        // the previous kit.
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
            currentSwipe = new Vector2(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);
            currentSwipe.Normalize();

            if (currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
                OnNextKit();

            if (currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
                OnPrevKit();
        }
    }
}
