/*
 * Drives the ball's visual effects from game events, subscribing in OnEnable and unsubscribing in
 * OnDisable. It swaps the renderer's first material between the normal and super-mode materials,
 * spawns kick and goal-hit effects, and shows the shot trails tinted with the selected ball's
 * trail colour. It also plays one combo trail at a time, tinted with the selected kit's colour.
 * The normal material gets the selected ball's texture at each new game, and DeactivateFire puts
 * that material back.
 */
using System.Collections.Generic;
using UnityEngine;

public class BallAppearance : MonoBehaviour
{
	[SerializeField] private Transform vfxKick;
	[SerializeField] private Transform vfxFireball;
	[SerializeField] private Transform vfxGoalHit;
	[SerializeField] private ParticleSystem vfxGoalTrail;
	[SerializeField] private TrailRenderer vfxSolidTrail;
	[SerializeField] private List<ParticleSystem> vfxComboTrail;
	[SerializeField] private Material matNormal;
	[SerializeField] private Material matSuperMode;
	[SerializeField] private Renderer renderer;

	Color comboTrailColor;
	private GameObject cachedKickVFX;

	private void UpdateBallSkin()
	{
		// This writes into the matNormal material object itself, so any renderer sharing that
		// material shows the new texture too.
		matNormal.mainTexture = DataManager.Instance.
			GetBallData(InventoryManager.Instance.Selection.Ball).texture;
	}

	private void OnEnable()
	{
		GameEvent.NEW_GAME_BEGIN += UpdateBallSkin;

		GameEvent.PASS_BEGIN += Kick;

		GameEvent.SUPER_MODE_ENABLED += ActivateFire;
		GameEvent.SUPER_MODE_DISABLED += DeactivateFire;

		GameEvent.BEGIN_STAGE += DeactivateFire;

		GameEvent.PASS_PHASE_START += ResetComboTrail;
		GameEvent.GAME_REVIVE += ResetComboTrail;

		GameEvent.GAIN_COMBO += ActiveComboTrail;
		GameEvent.SHOOT_SUCCESS += OnGoalHit;
		GameEvent.SHOOT_BEGIN += OnBeginShoot;
		GameEvent.PASS_PHASE_FAILED += OnPassFail;

		// Every combo trail is stopped on enable so that none is still playing from an earlier
		// run.
		foreach (var comboTrail in vfxComboTrail)
		{
			comboTrail.Stop();
		}
	}

	private void OnDisable()
	{
		GameEvent.NEW_GAME_BEGIN -= UpdateBallSkin;

		GameEvent.PASS_BEGIN -= Kick;

		GameEvent.SUPER_MODE_ENABLED -= ActivateFire;
		GameEvent.SUPER_MODE_DISABLED -= DeactivateFire;

		GameEvent.BEGIN_STAGE -= DeactivateFire;

		GameEvent.PASS_PHASE_START -= ResetComboTrail;
		GameEvent.GAME_REVIVE -= ResetComboTrail;

		GameEvent.GAIN_COMBO -= ActiveComboTrail;
		GameEvent.SHOOT_SUCCESS -= OnGoalHit;
		GameEvent.SHOOT_BEGIN -= OnBeginShoot;
		GameEvent.PASS_PHASE_FAILED -= OnPassFail;
	}

	private void ResetComboTrail()
	{
		// Runs at pass-phase start and on revive; it hides both shot trails and stops any playing
		// combo trail.
		vfxGoalTrail.Stop();
		vfxGoalTrail.gameObject.SetActive(false);
		vfxSolidTrail.gameObject.SetActive(false);

		foreach (var comboTrail in vfxComboTrail)
		{
			if (comboTrail.isPlaying)
				comboTrail.Stop();
		}
	}

	private void Kick()
	{
		// The template's world position is added to the ball's position as an offset, so the
		// template should be placed relative to the origin.
		cachedKickVFX = vfxKick.gameObject.Spawn(transform.position + vfxKick.position, vfxKick.rotation, Vector3.one);
		cachedKickVFX.GetComponent<ParticleSystem>().Play();

	}

	public void ActiveComboTrail(int combo)
	{
		// The combo maps to a trail index as combo minus 2, capped at the last trail. For example,
		// combo 1 gives -1 and no trail plays; combo 2 gives 0; combo 9 with three trails gives
		// min(2, 7) = 2. With an empty list the loop does nothing.
		int vfxIndex = -1;

		if (combo > 1)
		{
			vfxIndex = combo - 2;
			vfxIndex = Mathf.Min(vfxComboTrail.Count - 1, vfxIndex);
		}

		for (int i = 0; i < vfxComboTrail.Count; i++)
		{
			if (vfxComboTrail[i].isPlaying)
			{
				vfxComboTrail[i].Stop();
			}

			if (vfxIndex == i)
			{
				// The cheer plays 0.3 s later; OnPassFail cancels it if the pass phase fails
				// first.
				Invoke("PlayCrowCheersCombo", 0.3f);

				var currentKitId = InventoryManager.Instance.Selection.Kit;
				comboTrailColor = DataManager.Instance.GetKitData(currentKitId).kitColor;

				// The combo trail takes the kit's colour, while the shot trails below use the
				// ball's trail colour.
				vfxComboTrail[i].startColor = comboTrailColor;
				vfxComboTrail[i].Play();
			}
		}
	}

	public void ActivateFire()
	{
		vfxFireball.gameObject.SetActive(true);
		// The sharedMaterials getter returns an array copy, so the slot is changed on that copy
		// and the array is assigned back.
		var superMaterials = renderer.sharedMaterials;
		superMaterials[0] = matSuperMode;
		renderer.sharedMaterials = superMaterials;
	}

	public void DeactivateFire()
	{
		vfxFireball.gameObject.SetActive(false);
		var normalMaterials = renderer.sharedMaterials;
		normalMaterials[0] = matNormal;
		renderer.sharedMaterials = normalMaterials;
	}

	public void OnGoalHit()
	{
		vfxGoalHit.gameObject.Spawn(transform.position + vfxGoalHit.position, vfxGoalHit.rotation, Vector3.one);
	}

	private void OnBeginShoot()
	{
		// The object is activated before Play, since a particle system on an inactive object does
		// not run.
		vfxGoalTrail.gameObject.SetActive(true);
		vfxGoalTrail.startColor = DataManager.Instance.GetBallData(InventoryManager.Instance.Selection.Ball).trailColor;
		vfxGoalTrail.Play();

		vfxSolidTrail.startColor = DataManager.Instance.GetBallData(InventoryManager.Instance.Selection.Ball).trailColor;
		vfxSolidTrail.gameObject.SetActive(true);
	}

	private void OnPassFail()
	{
		// With no arguments this cancels every pending Invoke on this component; here that is the
		// delayed crowd cheer.
		CancelInvoke();
	}

	private void PlayCrowCheersCombo()
	{
		SoundMgr.Instance.PlaySFX(SoundDefine.ID.AP_CROWD_CHEERS);
	}
}
