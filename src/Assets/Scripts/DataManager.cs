/*
 * Holds catalogs of character, kit, ball and celebration data loaded from Resources and keyed by
 * asset name. Alongside them it keeps ordered id lists used for browsing, plus separate
 * daily-reward and gacha id lists. LoadData builds each catalog, places daily-reward items near
 * the front of the ordered list, unlocks default items in the inventory, and then applies remote
 * store settings. OnGameSettingUpdate also runs whenever GameDB raises GAME_SETTING_UPDATE,
 * overwriting prices, ad counts and daily flags on the loaded data objects. The lookup and
 * navigation methods fall back to the first ordered id for unknown ids. GetLowestPrice scans
 * locked items for the cheapest price.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataManager : MonoBehaviour
{
	public static DataManager Instance;

	/// <summary>
	/// Keyed by asset name; two assets of the same category with the same name make Dictionary.Add
	/// throw during LoadData.
	/// </summary>
	public Dictionary<string, CharacterData> characterDatas = new Dictionary<string, CharacterData>();
	public Dictionary<string, KitData> kitDatas = new Dictionary<string, KitData>();
	public Dictionary<string, BallData> ballDatas = new Dictionary<string, BallData>();
	public Dictionary<string, CelebData> celebDatas = new Dictionary<string, CelebData>();
	
	public List<string> orderedCharacterIds = new List<string>();
	public List<string> orderedKitIds = new List<string>();
	public List<string> orderedBallIds = new List<string>();
	public List<string> orderedCelebIds = new List<string>();

	public List<string> dailyCharacterIds = new List<string>();
	public List<string> dailyKitIds = new List<string>();
	public List<string> dailyBallIds = new List<string>();
	public List<string> dailyCelebIds = new List<string>();

	public List<string> gachaCharacterIds = new List<string>();
	public List<string> gachaKitIds = new List<string>();
	public List<string> gachaBallIds = new List<string>();
	public List<string> gachaCelebIds = new List<string>();
	/// <summary>
	/// Single price shared by all kits, set from the remote GACHA store entry and used by
	/// GetLowestPrice.
	/// </summary>
	public int KitPrice;
	
	void Awake()
	{
		Instance = this;
		// Subscribed in Awake, so an update can arrive before Start's LoadData; in that case the
		// handler finds no ids in the ordered lists and only logs warnings.
		GameDB.GAME_SETTING_UPDATE += OnGameSettingUpdate;
	}
	
	// Use this for initialization
	void Start ()
	{
		LoadData ();

		Localization.Instance.SetLanguage(Language.English);
	}
	
	private void LoadData ()
	{
		// The load order returned by LoadAll decides orderedCharacterIds[0], which every fallback
		// in this class returns.
		CharacterData[] loadedCharacters = Resources.LoadAll<CharacterData> ("Data/Character Data");
		
		foreach (var characterData in loadedCharacters)
		{
			characterDatas.Add(characterData.name, characterData);

			if (characterData.isDailyReward)
			{
				// Insert at 1 needs at least one entry already in the list, so the first asset
				// loaded must not be a daily reward. Later daily items land ahead of earlier ones:
				// loading A, D1, D2 gives [A, D2, D1].
				orderedCharacterIds.Insert(1, characterData.name);
				dailyCharacterIds.Add(characterData.name);
			}
			else
			{
				orderedCharacterIds.Add(characterData.name);	
				gachaCharacterIds.Add(characterData.name);
			}
			// Default unlocks are re-applied each time LoadData runs.
			if (characterData.unlockByDefault)
            	InventoryManager.Instance.UnlockItem(CustomType.CHARACTER, characterData.name);
		}
		
		KitData[] loadedKits = Resources.LoadAll<KitData> ("Data/Kit Data");
		
		foreach (var kitData in loadedKits)
		{
			kitDatas.Add(kitData.name, kitData);

			if (kitData.isDailyReward)
			{
				orderedKitIds.Insert(1, kitData.name);
				dailyKitIds.Add(kitData.name);
			}
			else
			{
				orderedKitIds.Add(kitData.name);
				gachaKitIds.Add(kitData.name);
			}
			if (kitData.unlockByDefault)
            	InventoryManager.Instance.UnlockItem(CustomType.KIT, kitData.name);
		}

		BallData[] loadedBalls = Resources.LoadAll<BallData>("Data/Ball Data");
		
		foreach (var ballData in loadedBalls)
		{
			ballDatas.Add(ballData.name, ballData);

			if (ballData.isDailyReward)
			{
				orderedBallIds.Insert(1, ballData.name);
				dailyBallIds.Add(ballData.name);
			}
			else
			{
				orderedBallIds.Add(ballData.name);
				gachaBallIds.Add(ballData.name);
			}
			if (ballData.unlockByDefault)
            	InventoryManager.Instance.UnlockItem(CustomType.BALL, ballData.name);
		}
		
		CelebData[] loadedCelebs = Resources.LoadAll<CelebData>("Data/Celeb Data");
		
		foreach (var celebData in loadedCelebs)
		{
			celebDatas.Add(celebData.name, celebData);

			if (celebData.isDailyReward)
			{
				orderedCelebIds.Insert(1, celebData.name);
				dailyCelebIds.Add(celebData.name);
			}
			else
			{
				orderedCelebIds.Add(celebData.name);
				gachaCelebIds.Add(celebData.name);
			}
			if (celebData.unlockByDefault)
            	InventoryManager.Instance.UnlockItem(CustomType.CELEB, celebData.name);
		}

		// load remote data
		OnGameSettingUpdate();
	}
	
	/// <summary>
	/// Unknown ids, including null, return the first ordered entry rather than throwing; Contains
	/// is a linear search over the list.
	/// </summary>
	public CharacterData GetCharacterData(string id)
	{
		if (orderedCharacterIds.Contains(id))
			return characterDatas[id];
		return characterDatas[orderedCharacterIds[0]];
	}
	
	public KitData GetKitData(string id)
	{
		if (orderedKitIds.Contains(id))
			return kitDatas[id];
		return kitDatas[orderedKitIds[0]];
	}
	
	public BallData GetBallData(string id)
	{
		if (orderedBallIds.Contains(id))
			return ballDatas[id];
		return ballDatas[orderedBallIds[0]];
	}
	
	public CelebData GetCelebData(string id)
	{
		if (orderedCelebIds.Contains(id))
			return celebDatas[id];
		return celebDatas[orderedCelebIds[0]];
	}
	
	public bool IsFirstCharacter(string id)
	{
		return id == orderedCharacterIds[0];
	}
	
	public bool IsLastCharacter(string id)
	{
		return id == orderedCharacterIds[orderedCharacterIds.Count - 1];
	}

	public string FirstCharacterId()
	{
		return orderedCharacterIds[0];
	}

	public string LastCharacterId()
	{
		return orderedCharacterIds[orderedCharacterIds.Count - 1];
	}
	
	/// <summary>
	/// Wraps around: with three ids, the one at index 2 fails index &lt;= 1 and returns index 0.
	/// Unknown ids also return index 0.
	/// </summary>
	public string NextCharacterId(string id)
	{
		if (orderedCharacterIds.Contains(id))
		{
			var index = orderedCharacterIds.IndexOf(id);
			if (index <= orderedCharacterIds.Count - 2)
				return orderedCharacterIds[index + 1];
		}
		
		return orderedCharacterIds[0];
	}
	
	/// <summary>
	/// Does not wrap: the first id, like an unknown id, returns index 0 instead of the last id.
	/// </summary>
	public string PrevCharacterId(string id)
	{
		if (orderedCharacterIds.Contains(id))
		{
			var index = orderedCharacterIds.IndexOf(id);
			if (index >= 1)
				return orderedCharacterIds[index - 1];
		}
		
		return orderedCharacterIds[0];
	}
	
	public string FirstKitId()
	{
		return orderedKitIds[0];
	}
	
	public bool IsFirstKit(string id)
	{
		return id == orderedKitIds[0];
	}
	
	public bool IsLastKit(string id)
	{
		return id == orderedKitIds[orderedKitIds.Count - 1];
	}
	
	public string NextKitId(string id)
	{
		if (orderedKitIds.Contains(id))
		{
			var index = orderedKitIds.IndexOf(id);
			if (index <= orderedKitIds.Count - 2)
				return orderedKitIds[index + 1];
		}
		
		return orderedKitIds[0];
	}
	
	public string PrevKitId(string id)
	{
		if (orderedKitIds.Contains(id))
		{
			var index = orderedKitIds.IndexOf(id);
			if (index >= 1)
				return orderedKitIds[index - 1];
		}
		
		return orderedKitIds[0];
	}
	
	public bool IsFirstCeleb(string id)
	{
		return id == orderedCelebIds[0];
	}
	
	public bool IsLastCeleb(string id)
	{
		return id == orderedCelebIds[orderedCelebIds.Count - 1];
	}
	
	public string NextCelebId(string id)
	{
		if (orderedCelebIds.Contains(id))
		{
			var index = orderedCelebIds.IndexOf(id);
			if (index <= orderedCelebIds.Count - 2)
				return orderedCelebIds[index + 1];
		}
		
		return orderedCelebIds[0];
	}
	
	public string PrevCelebId(string id)
	{
		if (orderedCelebIds.Contains(id))
		{
			var index = orderedCelebIds.IndexOf(id);
			if (index >= 1)
				return orderedCelebIds[index - 1];
		}
		
		return orderedCelebIds[0];
	}
	
	public string FirstCelebId ()
	{
		return orderedCelebIds [0];
	}
	
	public string LastCelebId ()
	{
		return orderedCelebIds [orderedCelebIds.Count - 1];
	}

	public bool IsFirstBall(string id)
	{
		return id == orderedBallIds[0];
	}

	public bool IsLastBall(string id)
	{
		return id == orderedBallIds[orderedBallIds.Count - 1];
	}

	public string NextBallId(string id)
	{
		if (orderedBallIds.Contains(id))
		{
			var index = orderedBallIds.IndexOf(id);
			if (index <= orderedBallIds.Count - 2)
				return orderedBallIds[index + 1];
		}
		
		return orderedBallIds[0];
	}

	public string PrevBallId(string id)
	{
		if (orderedBallIds.Contains(id))
		{
			var index = orderedBallIds.IndexOf(id);
			if (index >= 1)
				return orderedBallIds[index - 1];
		}
		
		return orderedBallIds[0];
	}

	public string FirstBallId ()
	{
		return orderedBallIds [0];
	}
	
	public string LastBallId ()
	{
		return orderedBallIds [orderedBallIds.Count - 1];
	}
	
	public int KitCount
	{
		get { return orderedKitIds.Count; }
	}

	public int BallCount
	{
		get { return orderedBallIds.Count; }
	}

	public int CharacterCount
	{
		get { return orderedCharacterIds.Count; }
	}

	public int CelebCount
	{
		get { return orderedCelebIds.Count; }
	}

	/// <summary>
	/// KIT has no case here and falls to the 99999 default; the shared kit price is held in
	/// KitPrice.
	/// </summary>
	public int GetPrice (CustomType customType, string id)
	{
		switch (customType) {
		case CustomType.CHARACTER:
			return GetCharacterData (id).Price;
		case CustomType.BALL:
			return GetBallData (id).Price;
		case CustomType.CELEB:
			return GetCelebData (id).Price;
		default:
			return 99999;
		}
	}

	private void OnGameSettingUpdate ()
	{
		if (GameDB.Instance == null)
			return;
		SimpleJSON.JSONArray tempStoreItemArray = GameDB.Instance.CRM_HEAD ["StoreItemList"].AsArray;
		SimpleJSON.JSONArray tempRewardsArray = GameDB.Instance.CRM_HEAD ["DailyReward"].AsArray;

		List<string> DailyList = new List<string>();

		// Collects the ID of every non-GOLD daily reward without recording its type, so a matching
		// ID in any category below is flagged as daily.
		for (int i = 0; i < tempRewardsArray.Count; i++) {
			var item = tempRewardsArray[i];

			if (!item["Type"].Value.Equals("GOLD"))
			{
				DailyList.Add(item["ID"].Value);
			}
		}

		for (int i = 0; i < tempStoreItemArray.Count; i++) {
			SimpleJSON.JSONNode storeItemNode = tempStoreItemArray [i];
			string type = storeItemNode ["Type"].Value;
			string id = storeItemNode ["ID"].Value;
			var price = storeItemNode ["Price"].AsInt;
			var ads = storeItemNode ["AdsToWatch"].AsInt;
			// Whenever AdsToWatch is positive, the coin price is replaced with 999999 and the ad
			// count is stored separately.
			if (ads > 0)
			{
				price = 999999;
			}
			// A GACHA entry sets only the shared KitPrice; there is no per-kit branch, so kit ad
			// counts are never updated here.
			if (type.Equals ("GACHA"))
			{
				KitPrice = price;
			}
			else if (type.Equals ("CHARACTER"))
			{
				if (orderedCharacterIds.Contains (id))
				{
					// Writes into the shared data object held in the dictionary, so every holder
					// of that object sees the new values.
					GetCharacterData (id).Price = price;
					GetCharacterData(id).numberOfAdsToWatch = ads;
					// The daily flag is cleared first so that an item dropped from the remote
					// daily list stops being daily. The daily id lists and the ordering built by
					// LoadData are not changed.
					GetCharacterData(id).isDailyReward = false;
					
					for (var ind = 0; ind < DailyList.Count; ind++)
					{
						if (id.Equals(DailyList[ind]))
						{
							GetCharacterData(id).isDailyReward = true;
							GetCharacterData(id).Price = 999999;
						}
					}
				}
				else
				{
					Debug.LogWarning ("ID " + id + " not found!");
				}
			}
			else if (type.Equals ("ANIMATION"))
			{
				if (orderedCelebIds.Contains (id))
				{
					GetCelebData (id).Price = price;
					GetCelebData(id).numberOfAdsToWatch = ads;
					GetCelebData(id).isDailyReward = false;
					
					for (var ind = 0; ind < DailyList.Count; ind++)
					{
						if (id.Equals(DailyList[ind]))
						{
							GetCelebData(id).isDailyReward = true;
							GetCelebData(id).Price = 999999;
						}
					}
				}
				else
				{
					Debug.LogWarning ("ID " + id + " not found!");
				}
			}
			else if (type.Equals ("BALL"))
			{
				if (orderedBallIds.Contains (id))
                {
                    GetBallData(id).Price = price;
                    GetBallData(id).numberOfAdsToWatch = ads;
                    GetBallData(id).isDailyReward = false;
					
					for (var ind = 0; ind < DailyList.Count; ind++)
					{
						if (id.Equals(DailyList[ind]))
						{
							GetBallData(id).isDailyReward = true;
							GetBallData(id).Price = 999999;
						}
					}
				}
				else
				{
					Debug.LogWarning ("ID " + id + " not found!");
				}
			}
		}
	}

	public int GetLowestPrice()
	{
		// A value of -1 means nothing has been found yet, and it is returned if every item is
		// unlocked. Example: locked prices 300 and 150, with kits left at KitPrice 200, gives 150.
		var lowestPrice = -1;
		foreach (var characterId in orderedCharacterIds)
		{
			// 999999 placeholder prices from daily or ad-gated items take part in the comparison
			// like any other price.
			if (!InventoryManager.Instance.IsItemUnlocked(CustomType.CHARACTER, characterId))
			{
				var character = GetCharacterData(characterId);
				var price = character.Price;
				if (lowestPrice > price || lowestPrice == -1)
				{
					lowestPrice = price;
				}
			}
		}

		foreach (var celebId in orderedCelebIds)
		{
			var celeb = GetCelebData(celebId);
			var price = celeb.Price;
			if (!InventoryManager.Instance.IsItemUnlocked(CustomType.CELEB, celebId))
			{
				if (lowestPrice > price || lowestPrice == -1)
				{
					lowestPrice = price;
				}
			}
		}

		foreach (var ballId in orderedBallIds)
		{
			var price = GetBallData(ballId).Price;
			if (!InventoryManager.Instance.IsItemUnlocked(CustomType.BALL, ballId))
			{
				if (lowestPrice > price || lowestPrice == -1)
				{
					lowestPrice = price;
				}
			}
		}
		
		// Kits are counted as one group: if any remain locked, KitPrice enters the comparison.
		if (InventoryManager.Instance.GetUnlockedKitCount() < orderedKitIds.Count)
		{
			if (lowestPrice > KitPrice || lowestPrice == -1)
			{
				lowestPrice = KitPrice;
			}
		}

		return lowestPrice;
	}
	
	/// <summary>
	/// Unlike GetPrice, KIT is handled here; any type not listed returns 99999.
	/// </summary>
	public int GetNumberOfAdsToWatch(CustomType customType, string id)
	{
		switch (customType)
		{
			case CustomType.CHARACTER:
				return GetCharacterData(id).numberOfAdsToWatch;
			case CustomType.BALL:
				return GetBallData(id).numberOfAdsToWatch;
			case CustomType.CELEB:
				return GetCelebData(id).numberOfAdsToWatch;
			case CustomType.KIT:
				return GetKitData(id).numberOfAdsToWatch;
		}
		
		return 99999;
	}
}
