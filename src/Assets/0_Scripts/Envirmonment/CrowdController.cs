/*
 * Singleton that holds the materials crowd members pick from. On each BEGIN_STAGE it shows a
 * random set of crowd layers: CurrentStageID + 1 distinct layers become active and the others are
 * hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrowdController : MonoBehaviour
{
    public static CrowdController Instance;

    [SerializeField] private GameObject[] layers;
    public Material[] pickableMaterials;

    private List<int> pickableLayerIndexes = new List<int>();
    private List<int> pickedLayerIndexes = new List<int>();

    private void Awake() 
    {
        // The first instance to wake keeps the slot, and later ones leave it unchanged.
        if (Instance == null)
        {
            Instance = this; 
        } 
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    private void OnEnable() 
    {
        GameEvent.BEGIN_STAGE += OnBeginStage;
    }

    private void OnDisable() 
    {
        GameEvent.BEGIN_STAGE -= OnBeginStage;
    }

    private void OnBeginStage() 
    {
        // random active layers
        pickableLayerIndexes.Clear();
        for (int i = 0; i < layers.Length; i++)
        {
            pickableLayerIndexes.Add(i);
        }

        pickedLayerIndexes.Clear();
        // Layers are drawn without replacement, so there must be at least CurrentStageID + 1 of
        // them. For example, with 4 layers at stage ID 1 the draws might pick index 2 and then
        // index 0.
        for (int i = 0; i <= StageManager.Instance.CurrentStageID; i++)
        {
            int r = Random.Range(0, pickableLayerIndexes.Count);
            pickedLayerIndexes.Add(pickableLayerIndexes[r]);
            pickableLayerIndexes.RemoveAt(r);
            
        }

        for (int i = 0; i < layers.Length; i++)
        {
            bool contains = pickedLayerIndexes.Contains(i);
            if (contains)
            {
                // SetActive is called only when a layer's state actually changes.
                if (!layers[i].activeSelf)
                {
                    layers[i].SetActive(true);
                }
            }
            else 
            {
                if (layers[i].activeSelf)
                {
                    layers[i].SetActive(false);
                }
            }
        }
    }
}
