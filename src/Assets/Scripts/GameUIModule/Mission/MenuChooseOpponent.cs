using UnityEngine;
using System.Collections.Generic;

public class MenuChooseOpponent : MonoBehaviour {

    [SerializeField] GameObject nationPrefab;
    bool isInit;

    void OnEnable()
    {
        if (isInit) return;
        List<string> allKits = DataManager.Instance.orderedKitIds;
        for (int i = 0; i < allKits.Count; i++)
        {
            CheatFlag cf = Instantiate(nationPrefab, transform).GetComponent<CheatFlag>();
            cf.UpdateInfo(DataManager.Instance.GetKitData(allKits[i]));
            cf.gameObject.SetActive(true);
        }
        isInit = true;
    }

}
