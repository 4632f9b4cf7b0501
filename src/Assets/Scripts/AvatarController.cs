using UnityEngine;
using UnityEngine.UI;

public class AvatarController : MonoBehaviour
{
	[SerializeField] private GameObject vfxRevealKit;
	[SerializeField] private GameObject vfxRevealCeleb;
	[SerializeField] private GameObject vfxRevealFace;

	[SerializeField] private SkinnedMeshRenderer ballRenderer;
	[SerializeField] private SkinnedMeshRenderer kitRenderer;

	[SerializeField] private Transform heads;

	public Animator animator;
	[SerializeField] private Animator kitAnimator;
	[SerializeField] private Texture blankKitTexture;
	[SerializeField] private Material defaultKitMat;

	private void Awake()
	{
		// swappingClip must be assigned in the inspector, or Awake throws before Start runs.
		swappingClipLength = swappingClip.length;
	}

	[SerializeField] private AnimationClip swappingClip;

	[SerializeField] private ShadowComponent shadow;

	private float swappingClipLength;

	private GameObject cachedChild;
	private string cachedModelName;

	private void Start()
	{
		// Start shows the saved inventory selection. A kit id of "empty" starts the kit swap
		// animation instead of loading a texture.
		ChangeFace(InventoryManager.Instance.Selection.Character);
		ChangeKit(InventoryManager.Instance.Selection.Kit);
		ChangeBall(InventoryManager.Instance.Selection.Ball);

		// Random.Range with ints excludes the upper bound, so the starting idle is 3, 4 or 5.
		PlayIdle(Random.Range(3, 6));
	}

	/// <summary>
	/// Trigger screenshot when celebratation.
	/// </summary>
	public void TriggerScreenShotWhenCelebratation()
	{
	}

	/// <summary>
	/// Plays the dress idle.
	/// </summary>
	public void PlayDressIdle()
	{
		if (!animator)
			return;

		animator.SetTrigger("Idle");
		// IdleIndex -1 and -2 select the dress idles, and 6 the cup idle. None of them can come
		// from the random range used in Start.
		animator.SetInteger("IdleIndex", -1);
	}

	/// <summary>
	/// Plays the dress selection.
	/// </summary>
	public void PlayDressSelection()
	{
		if (!animator)
			return;

		animator.SetTrigger("Idle");
		animator.SetInteger("IdleIndex", -2);
	}

	/// <summary>
	/// Runs the swapping.
	/// </summary>
	public void RunSwapping()
	{
		if (!kitAnimator)
			return;

		kitAnimator.SetBool("Run", true);
	}

	/// <summary>
	/// Forces to stop kit animaiton.
	/// </summary>
	public void ForceStopKitAnim()
	{
		if (!kitAnimator)
			return;

		kitAnimator.SetBool("Run", false);
	}

	/// <summary>
	/// Stops the swapping.
	/// </summary>
	/// <param name="finalKitId">Final kit identifier.</param>
	public void StopSwapping(string finalKitId, bool isReveal = false)
	{
		if (!kitAnimator)
			return;

		kitAnimator.SetBool("Run", false);

		// The materials getter returns a copy of the array, so the edited array must be assigned
		// back. The new Material copies defaultKitMat so that the shared asset's texture is left
		// alone.
		var materials = kitRenderer.materials;
		materials[0] = new Material(defaultKitMat);
		materials[0].mainTexture = DataManager.Instance.GetKitData(finalKitId).texture;
		kitRenderer.materials = materials;

		if (isReveal)
			Instantiate(vfxRevealKit, transform.position, Quaternion.identity);
	}

	/// <summary>
	/// Plays the reveal celeb vfx.
	/// </summary>
	public void PlayRevealCelebVFX()
	{
		Instantiate(vfxRevealCeleb, transform.position, Quaternion.identity);
	}

	/// <summary>
	/// Plays the reveal face vfx.
	/// </summary>
	public void PlayRevealFaceVFX()
	{
		Instantiate(vfxRevealFace, transform.position, Quaternion.identity);
	}

	/// <summary>
	/// Changes the face.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void ChangeFace(string id)
	{
		if (!heads)
			return;

		// Every head is hidden first, so exactly one stays active after the switch.
		for (int i = 0; i < heads.childCount; i++)
		{
			cachedChild = heads.GetChild(i).gameObject;

			if (cachedChild.activeSelf)
				cachedChild.SetActive(false);
		}

		cachedModelName = DataManager.Instance.GetCharacterData(id).modelName;
		// heads needs a child named exactly as the character's modelName, or this line throws.
		cachedChild = heads.Find(cachedModelName).gameObject;

		cachedChild.SetActive(true);
	}

	/// <summary>
	/// Changes the kit.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void ChangeKit(string id)
	{
		// "empty" means no kit is chosen. The kit animator keeps cycling until StopSwapping sets a
		// real kit.
		if (id == "empty")
		{
			RunSwapping();
			return;
		}
		StopSwapping(id);
	}

	/// <summary>
	/// Changes the ball.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void ChangeBall(string id)
	{
		if (!ballRenderer)
			return;

		var materials = ballRenderer.materials;
		// Only the first material slot carries the ball texture.
		materials[0].mainTexture = DataManager.Instance.GetBallData(id).texture;
		ballRenderer.materials = materials;
	}

	/// <summary>
	/// Plays the celebration.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void PlayCelebration(string id)
	{
		var animName = DataManager.Instance.GetCelebData(id).animName;
		// animName must match a state name in the animator controller.
		animator.Play(animName);
	}

	/// <summary>
	/// Plays the idle.
	/// </summary>
	/// <param name="index">Index.</param>
	public void PlayIdle(int index = 0)
	{
		if (!animator)
			return;

		animator.SetTrigger("Idle");
		animator.SetInteger("IdleIndex", index);
	}

	/// <summary>
	/// Plaies the idle with cup.
	/// </summary>
	public void PlayIdleWithCup()
	{
		if (!animator)
			return;

		animator.SetTrigger("Idle");
		animator.SetInteger("IdleIndex", 6);
	}
}
