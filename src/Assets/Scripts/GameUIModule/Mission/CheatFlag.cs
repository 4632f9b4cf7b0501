using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Cheat tile of MenuChooseOpponent: shows a kit's flag; its button makes that kit the opponent of the current stage.
/// </summary>
public class CheatFlag : MonoBehaviour
{
    [SerializeField] Image flag;
    [SerializeField] Text txtName;

    KitData kit;

    public void UpdateInfo(KitData kit)
    {
        this.kit = kit;
        flag.sprite = kit.kitIcon;
        txtName.text = kit.Name;
    }

    public void OnFlagClicked()
    {
        InventoryManager.Instance.GetEnemyCountries()[StageManager.Instance.CurrentStageID] = kit.name;
        Debug.Log("Cheat opponent: " + kit.name);
    }
}
