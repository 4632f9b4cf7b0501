/*
 * Moves the main camera between a fixed passing-phase view and a view that follows the "Cam Point"
 * child of the main player during shooting. Event handlers only set flags and reset a shared
 * timer, and Update then blends position, rotation and field of view toward the target using that
 * timer. Stage events restore the pose stored in Awake, and passing completion starts the shooting
 * blend. SwitchToDummyPoint runs a short coroutine that glides to a given transform while looking
 * at the ball. The new-game and back-to-home events toggle only the Camera component, so this
 * script keeps running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameCamera : MonoBehaviour
{
	private Camera mainCam;
	[SerializeField]
	private float switchToShootDuration = 5f;
	[SerializeField]
	private float shootPhaseFOV = 60f;

	private Vector3 defaultPassingPhasePosition;
	private Quaternion defaultPassingRotation;

	private bool isFollowPlayer;
	private bool isSwitchingToShooting;
	private float switchingTimer;

	private Transform CamPoint;
    
	private void Awake ()
	{
		mainCam = GetComponent <Camera> ();
		// The pose at Awake becomes the passing-phase view that SwitchToPassingCamera restores.
		defaultPassingPhasePosition = transform.position;
		defaultPassingRotation = transform.rotation;
	}

	private void Start(){

		// Stage events are bound in Start and released in OnDestroy rather than in
		// OnEnable/OnDisable, so they still reset the pose while this component is disabled.
		GameEvent.BEGIN_STAGE += SwitchToPassingCamera;
		GameEvent.PASS_PHASE_START += SwitchToPassingCamera;
		GameEvent.END_STAGE += SwitchToPassingCamera;
	}

	private void OnDestroy ()
	{
		GameEvent.BEGIN_STAGE -= SwitchToPassingCamera;
		GameEvent.PASS_PHASE_START -= SwitchToPassingCamera;
		GameEvent.END_STAGE -= SwitchToPassingCamera;
	}
	
	private void OnEnable ()
	{
		GameEvent.PASS_PHASE_COMPLETE += SwitchToShootingPhase;

		GameEvent.NEW_GAME_BEGIN += EnableCamera;
		UIEvent.UI_BACK_TO_HOME += DisableCamera;
	}

	private void OnDisable ()
	{
		GameEvent.PASS_PHASE_COMPLETE -= SwitchToShootingPhase;

		GameEvent.NEW_GAME_BEGIN -= EnableCamera;
		UIEvent.UI_BACK_TO_HOME -= DisableCamera;
	}

	private void EnableCamera () { mainCam.enabled = true; }
	private void DisableCamera () { mainCam.enabled = false; }

	private void Update ()
	{
		if (isFollowPlayer || isSwitchingToShooting) {
			switchingTimer += Time.deltaTime;
		}
		if (isFollowPlayer) {
			Vector3 aimAnotherPosition = CamPoint.position;
			// Each frame closes a fraction timer/duration of the remaining gap, so the approach
			// speeds up and snaps onto CamPoint once the timer passes the duration. With a
			// duration of 5 s, at 2.5 s the camera closes half of the remaining distance per
			// frame. isFollowPlayer stays set afterwards, which keeps the camera locked to
			// CamPoint.
			transform.position = Vector3.Lerp (transform.position, CamPoint.position, switchingTimer / switchToShootDuration);
			if (!isSwitchingToShooting) {
				transform.rotation =  CamPoint.rotation;
			}
		}
		if (isSwitchingToShooting) {
			transform.rotation = Quaternion.Lerp (transform.rotation, CamPoint.rotation, switchingTimer / switchToShootDuration);
			mainCam.fieldOfView = Mathf.Lerp (mainCam.fieldOfView, shootPhaseFOV, switchingTimer / switchToShootDuration);
			if (switchingTimer > switchToShootDuration) {
				isSwitchingToShooting = false;
			}
		}
	}
    

	private void SwitchToPassingCamera ()
	{
		// Stops a running dummy-point glide so it cannot keep moving the camera after the reset.
		StopAllCoroutines ();
		transform.position = defaultPassingPhasePosition;
		transform.rotation = defaultPassingRotation;
		isFollowPlayer = false;
		isSwitchingToShooting = false;
		switchingTimer = 0f;
	}

	private void SwitchToShootingPhase ()
	{
		SoundMgr.Instance.PlaySFX (SoundDefine.ID.AP_CROWD_CHEERS);
		CamPoint = PlayerManager.Instance.MainPlayer.Find ("Cam Point");
		isFollowPlayer = true;
		isSwitchingToShooting = true;
	}

	public void SwitchToDummyPoint (Transform tran)
	{
		// Clears both follow flags so that Update does not compete with the coroutine over the
		// transform.
		isFollowPlayer = false;
		isSwitchingToShooting = false;
		switchingTimer = 0f;
		StartCoroutine(SwitchingToDummy(tran));
	}

	private IEnumerator SwitchingToDummy (Transform tran) { 
		Transform camPoint = tran;
		Transform ball = GameObject.FindGameObjectWithTag ("Ball").transform;
        
		float switchingTime = 0.5f;
		float time = 0f;
		while (true) {
			time += Time.deltaTime;
			transform.position = Vector3.Lerp (transform.position, camPoint.position, time / switchingTime);
			transform.LookAt (ball);
			if (time > switchingTime) {
				yield break;
			}
			yield return null;
		}
	}

	private IEnumerator SwitchingToShootingPhase ()
	{
		Transform camPoint = PlayerManager.Instance.MainPlayer.Find ("Cam Point");
		Vector3 targetPosition = camPoint.position;
		Quaternion targetRotation = camPoint.rotation;

		float time = 0f;
		while (true) {
			time += Time.deltaTime;
			transform.position = Vector3.Lerp (transform.position, camPoint.position, time / switchToShootDuration);
			transform.rotation = Quaternion.Lerp (transform.rotation, camPoint.rotation, time / switchToShootDuration);
			mainCam.fieldOfView = Mathf.Lerp (mainCam.fieldOfView, shootPhaseFOV, time / switchToShootDuration);
			if (time > switchToShootDuration) {
				yield break;
			}
			yield return null;
		}
	}
}
