/*
 * Shows a coin above the player for a limited time and awards it if a pass finishes while this
 * player holds the ball. Enabling resets the timer, shows the coin and subscribes to the pass
 * events, and disabling unsubscribes. Update hides the coin once the time runs out, and a
 * completed phase hides it at once. On a successful collect, coins go to the inventory and a
 * flying-coin effect is placed on the UI canvas at the coin's screen position.
 */
using UnityEngine;

public class PlayerCoin : MonoBehaviour
{
    [SerializeField] private Transform headCoin;
    [SerializeField] private Animator coinAnimator;
    [SerializeField] private float coinDuration = 3f;

    /// <summary>
    /// Seconds since this component was last enabled; only OnEnable resets it, so TurnOnCoin alone
    /// does not restart the countdown.
    /// </summary>
    private float coinTime;
    private bool isActivated;

    private PlayerController playerController;

    [SerializeField] private GameObject vfxCoinFly;
    private Camera uiCam;
    private RectTransform canvasUIRect;

    private const string ANIM_COLLECT = "Collect";
    private const string ANIM_DRAIN = "Drain";

    void Awake()
    {
        playerController = GetComponent<PlayerController>();
        uiCam = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
        canvasUIRect = GameObject.FindGameObjectWithTag("CanvasUI").GetComponent<RectTransform>();
    }

    private void OnEnable()
    {
        if (GameSetting.Instance != null)
        {
            coinDuration = GameSetting.Instance.TimeToEarnCoin;
        }
        coinTime = 0;
        TurnOnCoin();
        GameEvent.PASS_FINISH += CheckCoin;
        GameEvent.PASS_PHASE_COMPLETE += TurnOffCoin;
    }

    private void OnDisable()
    {
        GameEvent.PASS_FINISH -= CheckCoin;
        GameEvent.PASS_PHASE_COMPLETE -= TurnOffCoin;
    }

    void Update()
    {
        if (isActivated)
        {
            // The check runs before the increment, so the coin hides on the first frame after the
            // elapsed time passes the duration.
            if (coinTime > coinDuration)
            {
                TurnOffCoin();
            }
            coinTime += Time.deltaTime;
        }
    }

    private void CheckCoin()
    {
        if (playerController.HasTheBall && isActivated)
        {
            coinAnimator.SetTrigger(ANIM_COLLECT);
            SpawnFlyCoinVFX();
            if (PlayerManager.Instance.Skill == PlayerSkill.EXTRA_COIN_1)
            {
                InventoryManager.Instance.AdjustCurrentCoin(2);
                Invoke(nameof(SpawnFlyCoinVFX), 0.1f);
            }
            else
            {
                InventoryManager.Instance.AdjustCurrentCoin(1);
            }
            // Clearing the flag blocks a second award on a later pass, but the coin object stays
            // visible here.
            isActivated = false;
        }
    }

    void SpawnFlyCoinVFX()
    {
        Vector2 viewportPosition = Camera.main.WorldToViewportPoint(headCoin.position);
        // Viewport coordinates (0 to 1) are scaled to canvas size; for example, (0.5, 0.25) on a
        // 1080x1920 canvas gives (540, 480).
        float posX = canvasUIRect.rect.width * viewportPosition.x;
        float posY = canvasUIRect.rect.height * viewportPosition.y;
        var flyCoin = vfxCoinFly.Spawn(Vector3.zero);
        flyCoin.transform.parent = canvasUIRect.transform; // So that the flyCoin display within the canvas UI. No need to be render on the first screen
        flyCoin.transform.localScale = Vector3.one;
        RectTransform rectTransform = flyCoin.GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(posX, posY);
        // Forces Z to zero so the effect sits on the canvas plane.
        rectTransform.localPosition = new Vector3(rectTransform.localPosition.x, rectTransform.localPosition.y, 0);
    }

    public void TurnOnCoin()
    {
        isActivated = true;
        headCoin.gameObject.SetActive(true);
        // The trigger is only set when the animator's object is active.
        if (coinAnimator.gameObject.activeSelf)
        {
            coinAnimator.SetTrigger(ANIM_DRAIN);
        }
    }

    public void TurnOffCoin()
    {
        isActivated = false;
        headCoin.gameObject.SetActive(false);
    }
}
