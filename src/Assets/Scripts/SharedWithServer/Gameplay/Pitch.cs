/*
 * Turns texture scrolling on when the pass phase starts and off when the shoot phase starts, and
 * gives the first material a random texture at each stage start; Start caches both components
 * before subscribing.
 */
using UnityEngine;

public class Pitch : MonoBehaviour
{
    private ScrollTexture   scrollTexture;

    [SerializeField]
    private Texture[]       textures;

    private MeshRenderer    meshRenderer;

    private void Start()
    {
        meshRenderer = GetComponent<MeshRenderer>();
        scrollTexture = GetComponent<ScrollTexture>();

        GameEvent.PASS_PHASE_START  += EnableScrolling;
        GameEvent.SHOOT_PHASE_START += DisableScrolling;

        GameEvent.BEGIN_STAGE       += ChangeTexture;
    }

    private void EnableScrolling()
    {
        scrollTexture.enabled = true;
    }

    private void DisableScrolling()
    {
        scrollTexture.enabled = false;
    }

    private void ChangeTexture()
    {
        // The int overload of Random.Range excludes its upper bound, so three textures give an
        // index of 0, 1 or 2.
        int randIdx = Random.Range(0, textures.Length);

        // Single material
        Material[] mats = meshRenderer.materials;
        mats[0].mainTexture = textures[randIdx];
        meshRenderer.materials = mats;
    }
}
