/*
 * Crowd member driven by an Animator. On BEGIN_STAGE it takes a random material from
 * CrowdController and clears Celebrating, and a successful shot sets Celebrating.
 */
using UnityEngine;

public class AudienceAnim : MonoBehaviour
{
    [SerializeField] private SkinnedMeshRenderer skinMeshRenderer;
    [SerializeField] private Animator animator;

    // Start is called before the first frame update
    void Start()
    {
        // Replaces any inspector references by a fixed hierarchy: the Animator on the first child
        // and the renderer on that child's second child.
        skinMeshRenderer = transform.GetChild(0).transform.GetChild(1).GetComponent<SkinnedMeshRenderer>();
        animator = transform.GetChild(0).GetComponent<Animator>();
    }

    private void OnEnable() 
    {
        GameEvent.BEGIN_STAGE += OnBeginStage;
        GameEvent.SHOOT_SUCCESS += OnShootSuccess;
    }

    private void OnDisable() 
    {
        GameEvent.BEGIN_STAGE -= OnBeginStage;
        GameEvent.SHOOT_SUCCESS -= OnShootSuccess;
    }

    private void Update() 
    {
        
    }

    private void OnBeginStage() 
    {
        // assign material
        int i = Random.Range(0, CrowdController.Instance.pickableMaterials.Length);
        skinMeshRenderer.sharedMaterial = CrowdController.Instance.pickableMaterials[i];
        animator.SetBool("Celebrating", false);
    }

    private void OnShootSuccess() 
    {
        animator.SetBool("Celebrating", true);
    }
}
