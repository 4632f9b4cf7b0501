/*
 * Keeps a pool of coin elements made in Awake and launches all of them when UI_FLYING_COINS fires
 * or when needFly is ticked. Before the launch it plays a sound and updates snapUI's position.
 * Each coin gets a random value between 1 and 2 and the callback that adds reward coins to the
 * inventory total.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Random = UnityEngine.Random;

public class FlyingCoinController : MonoBehaviour {

	[SerializeField] bool needFly;
	[SerializeField] int TotalCoins = 10;
	[SerializeField] GameObject FlyingCoinPrefab;

	List<FlyingUIElement> myCoins;
    [SerializeField] SnapWithUIPosition snapUI;

	void Awake() {
		myCoins = new List<FlyingUIElement>();

		for (int i = 0; i < TotalCoins; i++) {
			FlyingUIElement coin = Instantiate(FlyingCoinPrefab, transform).GetComponent<FlyingUIElement>();
			coin.transform.localPosition = Vector3.zero;
			myCoins.Add(coin);
			coin.gameObject.SetActive(false);
		}

        UIEvent.UI_FLYING_COINS += FlyAllCoins;
	}

	void OnDestroy() {
		UIEvent.UI_FLYING_COINS -= FlyAllCoins;
	}

	void Update() {
		// An inspector toggle for test launches that resets itself after one launch.
		if (needFly) {
			needFly = false;
			FlyAllCoins();
		}
	}

	void FlyAllCoins() {
		SoundMgr.Instance.PlaySFX(SoundDefine.ID.UI_FLYING_COINS);

        snapUI.UpdatePosition();

		for (int i = 0; i < myCoins.Count; i++) {
			myCoins[i].Fly(UnityEngine.Random.Range(1f, 2f), InventoryManager.Instance.PushRewardCoinsToTotal);
		}
	}
}
