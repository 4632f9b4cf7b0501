/*
 * On enable, the shop menu opens the character shop. On disable it hides all four sub-shops and
 * resets the avatar's face, kit and ball to the saved selection, so previews do not stay visible
 * outside the shop. `Awake` finds the avatar by tag before either of these is needed.
 */
using UnityEngine;

public class ShopMenu : MonoBehaviour
{
    AvatarController avatarController;

    [SerializeField] GameObject charShop;
    [SerializeField] GameObject kitShop;
    [SerializeField] GameObject ballShop;
    [SerializeField] GameObject celebShop;

    void OnEnable()
    {
        charShop.SetActive(true);
    }

    void OnDisable()
    {
        charShop.SetActive(false);
        kitShop.SetActive(false);
        ballShop.SetActive(false);
		celebShop.SetActive(false);
        avatarController.ChangeFace(InventoryManager.Instance.Selection.Character);
        avatarController.ChangeKit(InventoryManager.Instance.Selection.Kit);
        avatarController.ChangeBall(InventoryManager.Instance.Selection.Ball);
    }

    void Awake()
    {
        avatarController = GameObject.FindGameObjectWithTag("Avatar").GetComponent<AvatarController>();
    }


}
