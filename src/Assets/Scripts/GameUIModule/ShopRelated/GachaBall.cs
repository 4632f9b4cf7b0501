/*
 * Once MoveUp is called, flies a ball toward the object tagged AvatarCamera for moveTime seconds
 * while it spins. It then spawns the reveal effect and deactivates itself. OnEnable returns it to
 * the position saved in Awake, so the same ball can be reused.
 */
using UnityEngine;

public class GachaBall : MonoBehaviour {

	float time;
    bool canMove;
    Vector3 dir;
    Vector3 rotFactor;
	[SerializeField] float moveTime = 1;
	[SerializeField] float moveSpeed = 5;
	[SerializeField] float rotateSpeed = 5;
	[SerializeField] GameObject vfxBallReveal;
	[SerializeField] Texture texDefault;
	[SerializeField] Texture texGold;
	MeshRenderer render;
    Vector3 oldPos;

	void Awake() {
        oldPos = transform.position;
        render = GetComponent<MeshRenderer>();
	}

	void OnEnable() {
		time = 0;
        canMove = false;
        transform.position = oldPos;
	}

	void Update() {
        if (!canMove)
            return;
                
        if (time < moveTime)
        {
            time += Time.deltaTime;
            transform.position += dir * moveSpeed * Time.deltaTime;
            transform.Rotate(rotFactor * rotateSpeed * Time.deltaTime);
        }
        else
        {
            GameObjectExtensions.Spawn(vfxBallReveal, transform.position);
            canMove = false;
            gameObject.SetActive(false);
        }
	}

    public void MoveUp()
    {
        // The direction is fixed when MoveUp runs and is not updated while the ball flies.
        dir = (GameObject.FindGameObjectWithTag("AvatarCamera").transform.position - transform.position).normalized;
        // Integer Random.Range excludes the max, so each axis gets 0 or 1: each axis either spins
        // at rotateSpeed or does not spin at all.
        rotFactor = new Vector3(Random.Range(0,2), Random.Range(0, 2), Random.Range(0, 2));
        canMove = true;
    }

	public void BecomeDefault() {
		// Renderer.materials gives this renderer its own material copies, so other objects that
		// share the material are unaffected.
		render.materials[0].mainTexture = texDefault;
	}

	public void BecomeGold() {
		render.materials[0].mainTexture = texGold;
	}
	
}
