/*
 * Fills this object with one opponent flag per kit, in the order of orderedKitIds. This happens on
 * the first enable only.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuChooseOpponent : MonoBehaviour {

    [SerializeField] GameObject nationPrefab;
    bool isInit;

    void OnEnable()
    {
        // Later enables skip the build, so re-opening the menu adds no duplicate flags.
        if (isInit) return;
        List<string> allKits = DataManager.Instance.orderedKitIds;
        for (int i = 0; i < allKits.Count; i++)
        {
            CheatFlag cheatFlag = Instantiate(nationPrefab, transform).GetComponent<CheatFlag>();
            cheatFlag.UpdateInfo(DataManager.Instance.GetKitData(allKits[i]));
            cheatFlag.gameObject.SetActive(true);
        }
        isInit = true;
    }

}
