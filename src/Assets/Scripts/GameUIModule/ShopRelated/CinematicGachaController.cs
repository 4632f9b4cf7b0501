using System.Collections;
using UnityEngine;

/// <summary>
/// Lucky draw cutscene: draws the rewards (GachaMgr), lets a gacha ball fly up per reward, then grants them.
/// isIV: the draw paid by a rewarded ad (main menu) rather than the free hourly one.
/// </summary>
public class CinematicGachaController : MonoBehaviour
{
    public static CinematicGachaController Instance;

    [SerializeField] GameObject cutsceneRoot;             // holds the gacha balls (and the cutscene camera)
    [SerializeField] GachaBall[] gachaBalls;              // one ball per drawn reward
    [SerializeField] GameObject[] hideDuringCutscene;     // e.g. the main menu UI
    [SerializeField] float introTime = 1f;
    [SerializeField] float revealInterval = 0.5f;
    [SerializeField] float outroTime = 1.5f;

    bool isPlaying;

    void Awake()
    {
        Instance = this;
    }

    public void PlayGachaCutscene(bool isIV)
    {
        if (isPlaying)
            return;

        StartCoroutine(Coroutine_PlayGacha(isIV));
    }

    IEnumerator Coroutine_PlayGacha(bool isIV)
    {
        isPlaying = true;
        if (isIV)
            GameManager.Instance.Resume();   // the ad paused the game; the draw runs as the hourly one does
        GameEvent.LUCKY_DRAW.Raise(isIV);

        RewardItem[] items = GachaMgr.Instance.GetGachaItem(Mathf.Max(1, gachaBalls.Length));

        SetCutsceneActive(true);
        for (int i = 0; i < gachaBalls.Length; i++)
        {
            gachaBalls[i].gameObject.SetActive(true);
            gachaBalls[i].BecomeDefault();
        }
        yield return new WaitForSeconds(introTime);

        for (int i = 0; i < gachaBalls.Length && i < items.Length; i++)
        {
            if (items[i].type == RewardType.GOLD)
                gachaBalls[i].BecomeGold();
            gachaBalls[i].MoveUp();
            yield return new WaitForSeconds(revealInterval);
        }
        yield return new WaitForSeconds(outroTime);

        SetCutsceneActive(false);
        GrantRewards(items, isIV);
        isPlaying = false;
    }

    void SetCutsceneActive(bool active)
    {
        cutsceneRoot.SetActive(active);
        for (int i = 0; i < hideDuringCutscene.Length; i++)
            hideDuringCutscene[i].SetActive(!active);
    }

    void GrantRewards(RewardItem[] items, bool isIV)
    {
        string from = isIV ? "ad_reward" : "hourly_reward";
        int gold = 0;

        foreach (RewardItem item in items)
        {
            if (item.type == RewardType.GOLD)
            {
                gold += item.valueAsInt;
                continue;
            }

            CustomType type = (CustomType)item.type; // CHARACTER, KIT, BALL, CELEB share their values
            InventoryManager.Instance.UnlockItem(type, item.value);
            InventoryManager.Instance.SetSelectedId(type, item.value);
            TrackingGameEvent.TRACKING_ITEM_EARNED.Raise(item.value, from, string.Empty);

            if (type == CustomType.CHARACTER) GameEvent.UNLOCK_CHAR.Raise();
            else if (type == CustomType.KIT) GameEvent.UNLOCK_KIT.Raise();
            else if (type == CustomType.CELEB) GameEvent.UNLOCK_CELEB.Raise();
        }

        if (gold > 0)
            InventoryManager.Instance.RewardHourly(gold);
    }
}
