/*
 * Scrolls one material's texture offset over time. Start applies the initial offset, then each
 * Update advances it by speed times frame time and hands it to Scroll.
 */
using UnityEngine;

public class ScrollTexture : MonoBehaviour
{
    [SerializeField]
    private int matIndex;
    [SerializeField]
    private Vector2 speed;
    [SerializeField]
    private Renderer render;
    [SerializeField]//add only for debug
    private Vector2 origin;
    [SerializeField]
    private string textureName = "_MainTex";

    void Start()
    {
        Debug.Log("MAT" + render.materials[matIndex]);
        render.materials[matIndex].SetTextureOffset(textureName, origin);
    }

    public void Scroll(Vector3 target)
    {
        if (render)
        {
            // The Vector3 converts to the Vector2 offset, dropping z.
            render.materials[matIndex].SetTextureOffset(textureName, target);
        }
    }

    void Update()
    {
        // With speed.x 0.5 at 60 fps, the offset grows about 0.0083 per frame, 0.5 per second.
        origin.x += speed.x * Time.deltaTime;
        origin.y += speed.y * Time.deltaTime;
        Scroll(origin);
    }
}
