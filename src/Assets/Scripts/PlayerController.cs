/*
 * Controls one on-field player through a stage: passing, dribbling away from enemies, shooting and
 * the reaction after the shot. Input and game events arrive through GameEvent subscriptions made
 * in OnEnable. Each handler checks State, and whether this is the main player of PlayerManager and
 * holds the ball, before acting. Movement runs in coroutines for entering the field and dribbling,
 * or in Update once State is MOVING_OUT. The outcome of a shot is stored in myPosShootingState and
 * played out when the timeline stops, or at once if the shot went outside the goal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
	public PlayerState State = PlayerState.PASSING;
	public Animator animator;

	[SerializeField]
	private float playerInOutSpeed = 15;

	[SerializeField]
	private float playerRunSpeedInShootPhase = 5f;
	
	[SerializeField]
	private Transform ballPointLeft;
	[SerializeField]
	private Transform ballPointRight;
	[SerializeField]
	private Transform markingPointLeft;
	[SerializeField]
	private Transform markingPointRight;
	
	private Transform ballTrans;
	private Transform goalTrans;
	private Vector3 goalTarget;
	
    private Vector3 onFieldPosition = new Vector3(-8f, 0f, 6f);
	private bool isDribbling = false;
	private WaitForSeconds wfsDribbleBackDelay = new WaitForSeconds(1f);

	[SerializeField]
	private GameObject CupAttached;

	private bool isShootOutside = false;
	private POST_SHOOTING_STATE myPosShootingState;
	private PlayerAppearance myAppearance;
	private enum POST_SHOOTING_STATE
	{
		NONE,
		WIN,
		LOSE
	}
	private void Awake ()
	{
		myAppearance = GetComponent<PlayerAppearance> ();
		// Bound in Awake and released in OnDestroy, so stage speed settings still arrive while the
		// object is disabled.
		GameEvent.STAGE_CHANGE += LoadSetting;
	}

	private void LoadSetting(StageData stageData)
	{
		playerInOutSpeed = stageData.PlayerInOutSpeed;
		playerRunSpeedInShootPhase = stageData.PlayerRunSpeedInShootPhase;
	}

	private void Start ()
	{
		ballTrans = GameObject.FindGameObjectWithTag ("Ball").transform;
		goalTrans = GameObject.FindGameObjectWithTag ("Goal").transform;
		goalTarget = new Vector3 (goalTrans.position.x, transform.position.y, goalTrans.position.z);
	}

	private void OnEnable ()
	{
		// Reset each time the object is enabled, so a re-enabled player starts in PASSING with no
		// pending shot result.
		State = PlayerState.PASSING;
		isDribbling = false;

		GameEvent.INPUT_PASS += PassTheBall;
		GameEvent.INPUT_SHOOT += ShootTheBall;
		GameEvent.SHOOTING_OUTSIDE_GOAl += OnShootingOutside;
		GameEvent.PASS_PHASE_COMPLETE += OnPassPhaseComplete;
		GameEvent.SHOOT_SUCCESS += OnWinScore;
		GameEvent.SHOOT_UNSUCCESS += OnLoseScore;
		GameEvent.TIMELINE_DIRECTOR_STOP += OnTimelineDirectorEnd;
		GameEvent.END_STAGE += KillSelf;
		GameEvent.GAME_RESET += KillSelf;
		GameEvent.PASS_PHASE_FAILED += GetTackled;
		GameEvent.SHOOT_PHASE_START += KillSelfIfNotMain;

		myPosShootingState = POST_SHOOTING_STATE.NONE;
	}

	private void KillSelf()
	{
		gameObject.Kill();
	}

	private void KillSelfIfNotMain()
	{
		if (!IsMainPlayer)
		{
			KillSelf();
		}
	}

	private void OnDisable ()
	{
		GameEvent.INPUT_PASS -= PassTheBall;
		GameEvent.INPUT_SHOOT -= ShootTheBall;
		GameEvent.SHOOTING_OUTSIDE_GOAl -= OnShootingOutside;
		GameEvent.PASS_PHASE_COMPLETE -= OnPassPhaseComplete;
		GameEvent.SHOOT_SUCCESS -= OnWinScore;
		GameEvent.SHOOT_UNSUCCESS -= OnLoseScore; 
		GameEvent.TIMELINE_DIRECTOR_STOP -= OnTimelineDirectorEnd;
		GameEvent.END_STAGE -= KillSelf;
		GameEvent.GAME_RESET -= KillSelf;
		GameEvent.PASS_PHASE_FAILED -= GetTackled;
		GameEvent.SHOOT_PHASE_START -= KillSelfIfNotMain;
	}

	private void OnDestroy ()
	{
		GameEvent.STAGE_CHANGE -= LoadSetting;
	}

	private void Update ()
	{
		if (State == PlayerState.MOVING_OUT) {
			MovingOut ();
		}
	}

	public Transform BallPoint {
		get { 
			// Players with x < 0 use the right-hand points and all others use the left-hand ones;
			// MarkingPoint and PlayAnimPass follow the same split.
			if (transform.position.x < 0) {
				return ballPointRight;
			} else {
				return ballPointLeft;
			}
		}
	}

	public Transform MarkingPoint {
		get { 
			if (transform.position.x < 0) {
				return markingPointRight;
			} else {
				return markingPointLeft;
			}
		}
	}

	public bool HasTheBall { 
		get {  
			// Possession is judged by distance alone: anything within 5 units of the ball counts,
			// so more than one player can report having it.
			if (Vector3.Distance (transform.position, BallController.Instance.transform.position) < 5) {
				return true;
			} else {
				return false;
			}
		}
	}

	public bool IsMainPlayer {
		get { return transform == PlayerManager.Instance.MainPlayer; }
	}
	public bool IsNextPlayer {
		get { return transform == PlayerManager.Instance.NextPlayer; }
	}

	public void MoveIn (Vector3 onFieldPos)
	{
		// Setting isDribbling while the player enters makes Dribble ignore enemy contacts until
		// the player arrives.
		isDribbling = true;
	    onFieldPosition = onFieldPos;
		StartCoroutine (MovingIn ());
	}

	IEnumerator MovingIn ()
	{
		while (Vector3.Distance (transform.position, onFieldPosition) > 0.01f) {
			transform.position = Vector3.MoveTowards (transform.position, onFieldPosition, playerInOutSpeed * Time.deltaTime);
			yield return null;
		}
		isDribbling = false;
	}

	public void MoveOut ()
	{
		State = PlayerState.MOVING_OUT;
	}

	void MovingOut ()
	{
		// Moves outward, away from x = 0, every frame and has no end condition here.
		if (transform.position.x < 0f) {
			transform.position += Vector3.left * playerInOutSpeed * Time.deltaTime;
		} else {
			transform.position += Vector3.right * playerInOutSpeed * Time.deltaTime;
		}
	}
		
	void PassTheBall ()
	{
		if (State != PlayerState.PASSING || BallController.Instance.State != BallState.AT_FEET)
			return;

		if (!HasTheBall || !IsMainPlayer)
			return;

		GameEvent.PASS_BEGIN.Raise ();

		PlayAnimPass ();

		// Invoke finds MoveOut by its name string, so renaming that method breaks this call
		// without a compile error. The player starts leaving 0.25 s after the pass.
		Invoke ("MoveOut", 0.25f);
	}

	void OnPassPhaseComplete ()
	{
		// Every player except the main player holding the ball walks off; that one player waits in
		// RUNNING for the shoot input.
		if (!IsMainPlayer || !HasTheBall) {
			MoveOut ();
		} else {
			animator.SetTrigger ("ShootIdle");
			State = PlayerState.RUNNING;
		}
	}

	void ShootTheBall ()
	{
		if (State != PlayerState.RUNNING)
			return;

		if (!HasTheBall || !IsMainPlayer)
			return;
		
		PlayAnimShoot ();

		// SHOOT_BEGIN and the SHOT_TAKEN state follow 0.1 s after the kick animation starts, and
		// State stays RUNNING until then.
		Invoke ("RaiseEventShoot", 0.1f);
	}
	void RaiseEventShoot ()
	{
		State = PlayerState.SHOT_TAKEN;
		GameEvent.SHOOT_BEGIN.Raise ();
	}

	public void Dribble (EnemyHeavy heavy = null)
	{
		if (isDribbling)
			return;

		// A player without the ball starts a dribble only when heavy is null, meaning the enemy is
		// not an EnemyHeavy. For the ball carrier, skills decide: FIRST_DRIBBLE_1 grants one
		// guaranteed invincible dribble, tracked by UsedFirstDribble, and the EXTRA chance skills
		// roll. A ball carrier without those skills gets no dribble.
		if (!HasTheBall) {
			if (heavy == null) {
				isDribbling = true;
				StartCoroutine (Dribbling ());
			}
		} else {
			if (PlayerManager.Instance.Skill == PlayerSkill.FIRST_DRIBBLE_1 && !PlayerManager.Instance.UsedFirstDribble)
			{
				isDribbling= true;
				PlayerManager.Instance.UsedFirstDribble  = true;
				StartCoroutine(Dribbling());
				PlayerManager.Instance.IsInvincibleDribble = true;
			}
			else if (PlayerManager.Instance.Skill == PlayerSkill.EXTRA_DRIBBLE_CHANCE_1 || PlayerManager.Instance.Skill == PlayerSkill.EXTRA_DRIBBLE_CHANCE_2) {
				// Random.Range over floats includes both ends. With ExtraDribbleChance_Lvl_1 at
				// 0.1, a roll of 0.07 dribbles and a roll of 0.35 does not.
				float roll = Random.Range(0f, 1f);
				float dribbleChance = 0;
				if (PlayerManager.Instance.Skill == PlayerSkill.EXTRA_DRIBBLE_CHANCE_1) {
					dribbleChance = GameSetting.Instance.ExtraDribbleChance_Lvl_1 ;	
				} else if (PlayerManager.Instance.Skill == PlayerSkill.EXTRA_DRIBBLE_CHANCE_2) {
					dribbleChance = GameSetting.Instance.ExtraDribbleChance_Lvl_2;	
				}
				
				if (roll <= dribbleChance ) {
					isDribbling= true;
					StartCoroutine(Dribbling());
					PlayerManager.Instance.IsInvincibleDribble = true;
				}
			}

		}
	}
		
	public IEnumerator Dribbling ()
	{
		PlayAnimDribble ();

		Vector3 oldPosition = transform.position;
		Vector3 target = oldPosition;
		// Steps 5 units further from the centre line, pauses 1 s, then returns. Either leg ends
		// early if State leaves PASSING, and the flags are cleared after both legs.
		if (transform.position.x < 0) {
			target.x -= 5f;
		} else {
			target.x += 5f;
		}

		while (Vector3.Distance (transform.position, target) > 0.01f && State == PlayerState.PASSING) {
			transform.position = Vector3.MoveTowards (transform.position, target, GameSetting.Instance.DribbleSpeed * Time.deltaTime);
			yield return null;
		}

		yield return wfsDribbleBackDelay;

		while (Vector3.Distance (transform.position, oldPosition) > 0.01f && State == PlayerState.PASSING) {
			transform.position = Vector3.MoveTowards (transform.position, oldPosition, GameSetting.Instance.DribbleSpeed * Time.deltaTime);
			yield return null;
		}
		isDribbling = false;
		PlayerManager.Instance.IsInvincibleDribble = false;
	}

	void OnTimelineDirectorEnd ()
	{
		// Plays the outcome stored by OnWinScore or OnLoseScore; when NONE is stored, nothing
		// plays.
		if (myPosShootingState == POST_SHOOTING_STATE.WIN) {
			Celebrate ();
		}else if(myPosShootingState == POST_SHOOTING_STATE.LOSE){
			LoseGoal ();
		}
		isShootOutside = false;
	}

	void OnWinScore ()
	{
		myPosShootingState = POST_SHOOTING_STATE.WIN;

		// A shot outside the goal resolves at once instead of waiting for the timeline to stop.
		if (isShootOutside) 
			OnTimelineDirectorEnd ();
	}

	void Celebrate ()
	{
		myAppearance.ShowConfeti ();
		PlayAnimCelebrate ();
		myPosShootingState =  POST_SHOOTING_STATE.NONE;
		if (IsMainPlayer) {
			GameEvent.USE_CELEBRATION_CAMERA.Raise ();
			SoundMgr.Instance.PlaySFX (SoundDefine.ID.SHOOT_SUCCESS);
		}
	}

	void OnLoseScore ()
	{
		myPosShootingState = POST_SHOOTING_STATE.LOSE;

		if (isShootOutside)
			OnTimelineDirectorEnd ();
	}

	void LoseGoal ()
	{
		PlayAnimLoseGoal ();
		myPosShootingState = POST_SHOOTING_STATE.NONE;
		if (IsMainPlayer) {
			SoundMgr.Instance.PlaySFX (SoundDefine.ID.SHOOT_LOSE);
			// Only the main player raises SHOOT_PHASE_FAILED, 2 s after the lose animation starts.
			Invoke("RaiseShootingFailedEvent", 2f);
		}
	}

	void RaiseShootingFailedEvent ()
	{
		// CancelInvoke with no argument drops every pending Invoke on this component, not just
		// this one.
		CancelInvoke ();
		GameEvent.SHOOT_PHASE_FAILED.Raise ();
	}

	void OnShootingOutside ()
	{
		isShootOutside = true;

	}

	void PlayAnimLoseGoal ()
	{
		animator.SetTrigger ("LoseGoal");
	}

	void PlayAnimCelebrate ()
	{
		string animCelebrate = string.Empty;
		// On the max stage the cup animation replaces the celebration selected in the inventory.
		if (StageManager.Instance.IsMaxStage()) {
			animCelebrate = "Celebrate_Cup";
		}else{
			string itemId = InventoryManager.Instance.Selection.Celeb;
			animCelebrate = DataManager.Instance.GetCelebData(itemId).animName;
		}

		animator.Play(animCelebrate);
	}

	
	void PlayAnimPass ()
	{
		if (transform.position.x < 0) {
			animator.SetTrigger ("PassRight");
		} else {
			animator.SetTrigger ("PassLeft");
		}
		SoundMgr.Instance.PlaySFX (SoundDefine.ID.AP_PASSING_BALL);
	}

	void PlayAnimShoot ()
	{
		animator.SetTrigger ("Kick");
		SoundMgr.Instance.PlaySFX (SoundDefine.ID.AP_SHOOTING_BALL);
	}

	void PlayAnimDribble ()
	{
		animator.SetTrigger ("Dribble");
	}

	void GetTackled ()
	{
		// Only players within ball range react to a failed pass phase.
		if (HasTheBall) {
			animator.SetTrigger ("GetTackled");
			SoundMgr.Instance.PlaySFX (SoundDefine.ID.AP_CROWD_BOO);
		}
	}
}
