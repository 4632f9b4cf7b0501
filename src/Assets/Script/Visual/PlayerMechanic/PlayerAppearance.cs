/*
 * Sets how a player model looks: which head is shown, the kit texture, and the super-mode,
 * confetti and super-tackle effects. ChangeFace uses the shared PlayerManager.Instance.Allies
 * queue to hand out on-field slots in the order MAIN, ALLY_1, ALLY_2, so each instance calling
 * UpdateDisplay claims the next slot not yet queued and shows that slot's head.
 * UpdateDisplayRevive instead rotates the queue to reuse a slot already taken. The super-mode
 * effect follows the super-mode events only while the component is enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerAppearance : MonoBehaviour
{
    [SerializeField] private SkinnedMeshRenderer kitRenderer;
    [SerializeField] private Transform heads;
    [SerializeField] private GameObject VFX_SuperMode;
    [SerializeField] private ParticleSystem VFX_Confetti;
    [SerializeField] private ParticleSystem VFX_SuperTackle;
    [SerializeField] private ShadowComponent shadow;

    private PlayerController playerController;
    /// <summary>
    /// Maps each child of heads by its object name; Dictionary.Add throws if two children share a
    /// name.
    /// </summary>
    private Dictionary<string, GameObject> headsDict;

    [SerializeField] private GameObject ally1;
    [SerializeField] private GameObject ally2;

    private GameObject currentHead;
    private string cachedModelName;

    void Awake()
    {
        playerController = GetComponent<PlayerController>();
        headsDict = new Dictionary<string, GameObject>();
        for (int i = 0; i < heads.childCount; i++)
        {
            headsDict.Add(heads.GetChild(i).name, heads.GetChild(i).gameObject);
        }
    }

    private void OnEnable()
    {
        GameEvent.SUPER_MODE_ENABLED += EnableSuperModeVFX;
        GameEvent.SUPER_MODE_DISABLED += DisableSuperModeVFX;
    }

    private void OnDisable()
    {
        GameEvent.SUPER_MODE_ENABLED -= EnableSuperModeVFX;
        GameEvent.SUPER_MODE_DISABLED -= DisableSuperModeVFX;
        // Turns the effect off so it is not left showing while no longer listening for the disable
        // event.
        DisableSuperModeVFX();
    }

    public void UpdateDisplay()
    {
        ChangeFace(InventoryManager.Instance.Selection.Character);
        ChangeKit(InventoryManager.Instance.Selection.Kit);
    }

    public void ChangeFace(string id,bool isRevived=false)
    {
        // Hides every head; afterwards currentHead holds the last child, and that child is what
        // gets shown when no branch below assigns another.
        for (int i = 0; i < heads.childCount; ++i)
        {
            currentHead = heads.GetChild(i).gameObject;
            if (currentHead.activeSelf)
            {
                currentHead.SetActive(false);
            }
        }

        // Based on queue apply correct face
        if (!isRevived)
        {
            if (!PlayerManager.Instance.Allies.Contains(OnFieldAllies.MAIN))
            {
                cachedModelName = DataManager.Instance.GetCharacterData(id).modelName;
                // A model name with no matching child keeps the last child from the loop above.
                if (headsDict.ContainsKey(cachedModelName))
                {
                    currentHead = headsDict[cachedModelName];
                }
                PlayerManager.Instance.Allies.Enqueue(OnFieldAllies.MAIN);
            }
            else if (!PlayerManager.Instance.Allies.Contains(OnFieldAllies.ALLY_1))
            {
                currentHead = ally1;
                PlayerManager.Instance.Allies.Enqueue(OnFieldAllies.ALLY_1);
            }
            else if (!PlayerManager.Instance.Allies.Contains(OnFieldAllies.ALLY_2))
            {
                currentHead = ally2;
                PlayerManager.Instance.Allies.Enqueue(OnFieldAllies.ALLY_2);
            }
        }
        else
        {
            // Since Resume the game is reset all appearance to default, the revived one must be special
            OnFieldAllies ally = PlayerManager.Instance.Allies.Dequeue();

            // The front slot is taken and enqueued again, so each revive call moves it to the
            // back: with MAIN, ALLY_1, ALLY_2 queued, the first call shows the main head and
            // leaves ALLY_1, ALLY_2, MAIN.
            if (ally == OnFieldAllies.MAIN)
            {
                cachedModelName = DataManager.Instance.GetCharacterData(id).modelName;
                if (headsDict.ContainsKey(cachedModelName))
                {
                    currentHead = headsDict[cachedModelName];
                }
                PlayerManager.Instance.Allies.Enqueue(OnFieldAllies.MAIN);
            }
            else if (ally == OnFieldAllies.ALLY_1)
            {
                currentHead = ally1;
                PlayerManager.Instance.Allies.Enqueue(OnFieldAllies.ALLY_1);
            }
            else if (ally == OnFieldAllies.ALLY_2)
            {
                currentHead = ally2;
                PlayerManager.Instance.Allies.Enqueue(OnFieldAllies.ALLY_2);
            }
        }

        currentHead.SetActive(true);
    }

    public void UpdateDisplayRevive()
    {
        ChangeFace(InventoryManager.Instance.Selection.Character, true);
        ChangeKit(InventoryManager.Instance.Selection.Kit);
    }

    public void ChangeKit(string id)
    {
        // The array is edited and then assigned back so the renderer uses the changed first
        // material.
        Material[] mtrs = kitRenderer.materials;
        mtrs[0].mainTexture = DataManager.Instance.GetKitData(id).texture;
        kitRenderer.materials = mtrs;
    }

    public void EnableSuperModeVFX()
    {
        VFX_SuperMode.SetActive(true);
    }

    public void DisableSuperModeVFX()
    {
        VFX_SuperMode.SetActive(false);
    }

    public void ShowConfeti()
    {
        if (playerController.IsMainPlayer)
        {
            Vector3 posEffect = transform.position;
            // Confetti appears only for the main player, spawned 20 units above it.
            posEffect.y += 20;
            Instantiate(VFX_Confetti.gameObject, posEffect, VFX_Confetti.transform.rotation);
            SoundMgr.Instance.PlaySFX(SoundDefine.ID.FIRE_WORK);
        }
    }

    public void ShowSuperTackleVFX(Transform tran)
    {
        var instance = VFX_SuperTackle.gameObject.Spawn(Vector3.zero, VFX_SuperTackle.transform.rotation, Vector3.one, tran, false, false);
        // The prefab's own position is reused as the instance's local position, so it acts as an
        // offset in the instance's parent space.
        instance.transform.localPosition = VFX_SuperTackle.transform.position;
    }
}
