/*
 * Shows a super-mode screen effect. On the enable event it plays three sound effects, activates
 * the effect object and starts every listed particle system. On the disable event it stops the
 * particles but leaves the object active until LateUpdate finds all of them empty, so live
 * particles fade out instead of vanishing at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class SuperModeScreen : MonoBehaviour {
	[SerializeField]
	private GameObject VFX_SuperModeScreen;
	[SerializeField]
	private List<ParticleSystem> myParticles;

	/// <summary>
	/// Set by DisableMe and cleared only when no listed particle system has live particles left.
	/// </summary>
	private bool isChecking;

	// Use this for initialization
	void Start () {
		GameEvent.SUPER_MODE_ENABLED += EnableMe;
		GameEvent.SUPER_MODE_DISABLED += DisableMe;
	}

	void OnDestroy () {
		GameEvent.SUPER_MODE_ENABLED -= EnableMe;
		GameEvent.SUPER_MODE_DISABLED -= DisableMe;
	}

	private void DisableMe()
	{
		StopAllParticle();
		isChecking = true;
	}

	private void EnableMe()
	{
		SoundMgr.Instance.PlaySFX(SoundDefine.ID.AP_SUPER_STATE);
		SoundMgr.Instance.PlaySFX(SoundDefine.ID.AP_SUPER_STATE_HORN);
		SoundMgr.Instance.PlaySFX(SoundDefine.ID.AP_CROWD_SUPER_STATE);
		VFX_SuperModeScreen.SetActive(true);
		PlayAllParticle();
	}

	private void PlayAllParticle()
	{
		for (int i = 0; i < myParticles.Count; i++)
		{
			myParticles[i].Play();
		}
	}

	private void StopAllParticle()
	{
		for (int i = 0; i < myParticles.Count; i++)
		{
			myParticles[i].Stop();
		}
	}

	private void LateUpdate()
	{
		if (isChecking == true) {
			for (int i = 0; i < myParticles.Count; i++) {
				// Any system still holding particles defers the hide to a later frame.
				if (myParticles[i].particleCount != 0) {
					return;
				}
			}

			isChecking = false;
			VFX_SuperModeScreen.SetActive(false);
		}
	}
}
