/*
 * Draws random rewards by weight from a list of gacha elements. Each element is either a fixed
 * gold amount or a pool of item ids taken from the inventory's gacha list for its category. The
 * list starts as the serialized DefaultGachaList and is replaced by remote settings whenever
 * GameDB signals an update. Each draw first rebuilds GachaList with only the elements that can
 * still give something, then picks without replacement, so one call never returns two rewards from
 * the same element.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class RewardItem
{
    public RewardType type;
    public string value;
    public int valueAsInt;

    public RewardItem()
    {
        this.type = RewardType.GOLD;
        this.value = string.Empty;
        this.valueAsInt = 0;
    }
}

[Serializable]
public class GachaElement
{
    public RewardType type = RewardType.GOLD;
    [HideInInspector] public List<string> idItemList;
    public int itemValue;
    public float weight;

    public GachaElement()
    {
        this.type = RewardType.GOLD;
        this.idItemList = new List<string>();
        this.itemValue = 0;
        this.weight = 0;
    }

    /// <summary>
    /// GOLD always counts as one available item, whatever its id list holds.
    /// </summary>
    public int TotalAvailableItems
    {
        get
        {
            if (type == RewardType.GOLD)
                return 1;
            return idItemList.Count;
        }
        private set {}
    }

    public bool IsCanGacha()
    {
        if (type == RewardType.GOLD)
            return true;
        return idItemList.Count > 0;
    }

    /// <summary>
    /// Replaces the id list with the inventory's current gacha list for the category; GOLD keeps
    /// its existing list.
    /// </summary>
    public void UpdateIdItemList()
    {
        switch (type)
        {
            case RewardType.BALL:
                idItemList = InventoryManager.Instance.GetGachaItemList(CustomType.BALL);
                break;
            case RewardType.CELEB:
                idItemList = InventoryManager.Instance.GetGachaItemList(CustomType.CELEB);
                break;
            case RewardType.CHARACTER:
                idItemList = InventoryManager.Instance.GetGachaItemList(CustomType.CHARACTER);
                break;
            case RewardType.KIT:
                idItemList = InventoryManager.Instance.GetGachaItemList(CustomType.KIT);
                break;
            case RewardType.GOLD:
            default:
                break;
        }
    }
}

public class GachaMgr : MonoBehaviour
{
    public static GachaMgr Instance;

    [SerializeField] List<GachaElement> DefaultGachaList;

    List<GachaElement> GachaList = new List<GachaElement>();

    void Awake()
    {
        Instance = this;
        GameDB.GAME_SETTING_UPDATE += OnGameSettingUpdate;
    }

    void Start()
    {
        OnGameSettingUpdate();
    }

    public RewardItem[] GetGachaItem(int totalItem = 2)
    {
        return GachaNow(totalItem);
    }

    /// <summary>
    /// Elements are updated in place, so GachaList holds the same objects as DefaultGachaList.
    /// </summary>
    void UpdateGachaElements()
    {
        GachaList.Clear();
        
        for (var ind = 0; ind < DefaultGachaList.Count; ind++)
        {
            var gachaElement = DefaultGachaList[ind];
            gachaElement.UpdateIdItemList();
            if (gachaElement.IsCanGacha())
            {
                GachaList.Add(gachaElement);
            }
        }
    }

    RewardItem[] GachaNow(int totalItem)
    {
        UpdateGachaElements();

        var result = new RewardItem[totalItem];

        for (var i = 0; i < totalItem; ++i)
        {
            float totalWeight = 0;
            for (var elemInd = 0; elemInd < GachaList.Count; elemInd++)
            {
                totalWeight += GachaList[elemInd].weight;

                Debug.Log("Gacha" + GachaList[elemInd].type.ToString() + " " + elemInd + " weight " +
                          GachaList[elemInd].weight);
            }

            // Cumulative scan: with weights 2 and 3, rand 2.5 passes the first element (2) and
            // selects the second (5); rand exactly 2 selects the first. A total weight of 0 gives
            // rand 0, which selects the first element.
            float rand = UnityEngine.Random.Range(0, totalWeight);

            float currentRand = 0;

            Debug.Log("Gacha random value " + rand);

            // The fallback is used only when GachaList is empty, such as when more items are
            // requested than there are eligible elements; it produces GOLD with value 0.
            GachaElement gachaElement = new GachaElement();

            for (var elemInd = 0; elemInd < GachaList.Count; elemInd++)
            {
                GachaElement item = GachaList[elemInd];
                currentRand += item.weight;
                if (rand <= currentRand)
                {
                    gachaElement = item;
                    break;
                }
            }

            RewardItem rewardItem = new RewardItem();
            rewardItem.type = gachaElement.type;

            if (gachaElement.type == RewardType.GOLD)
            {
                rewardItem.valueAsInt = gachaElement.itemValue;
                rewardItem.value = rewardItem.valueAsInt.ToString();
            }
            else
            {
                // The integer Range excludes its upper bound, and the rebuilt list guarantees a
                // non-empty id list for non-GOLD elements.
                var randomIndex = UnityEngine.Random.Range(0, gachaElement.idItemList.Count);

                rewardItem.value = gachaElement.idItemList[randomIndex];

                rewardItem.valueAsInt = 0;
            }

            // Removing the chosen element takes its weight out of the next iteration's total.
            GachaList.Remove(gachaElement);

            result[i] = rewardItem;
        }

        return result;
    }

    void OnGameSettingUpdate()
    {
        if (GameDB.Instance == null)
            return;

        JSONArray gachaArray = GameDB.Instance.CRM_HEAD["Gacha"].AsArray;

        if (gachaArray.Count == 0)
            return;

        List<GachaElement> loadedGachaList = new List<GachaElement>();

        for (int i = 0; i < gachaArray.Count; i++)
        {
            JSONNode itemNode = gachaArray[i];
            GachaElement newElement = new GachaElement();
            // On a parse failure the type stays GOLD from the constructor, so a bad Type becomes a
            // gold entry worth its Value.
            try
            {
                newElement.type = ParseStringToEnum<RewardType>(itemNode["Type"].Value);
            }
            catch (ArgumentException)
            {
                Debug.LogError("Error when parse item " + itemNode["Type"].Value);
            }

            newElement.itemValue = itemNode["Value"].AsInt;

            newElement.weight = itemNode["Weight"].AsFloat;

            loadedGachaList.Add(newElement);
        }

        // Loaded elements have empty id lists until UpdateGachaElements fills them at draw time;
        // an empty remote array returns earlier and keeps the previous list.
        DefaultGachaList = loadedGachaList;
    }

    public static T ParseStringToEnum<T>(string enumString)
    {
        // Enum.Parse is case-sensitive and throws ArgumentException for unknown names, which
        // OnGameSettingUpdate catches.
        return (T) Enum.Parse(typeof(T), enumString);
    }
}
