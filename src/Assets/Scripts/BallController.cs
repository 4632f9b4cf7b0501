/*
 * Moves the ball through its states. In AT_FEET it follows a player's BallPoint each frame; in
 * MOVING a coroutine carries a pass to the next player; in FLYING it is a physics shot toward the
 * reticle; in AT_GK_HAND it follows the goalkeeper's hand; FINISHED ends the attempt. Game events
 * start each step, and results go out as events: PASS_FINISH when a pass arrives, SHOOT_SUCCESS on
 * entering the goal, SHOOT_UNSUCCESS on a catch, an outside-goal trigger or no net after hitting
 * something. Physics stays off except during a shot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BallController : MonoBehaviour
{
	public static BallController Instance;
	[SerializeField] private Animator animator;

	public BallState State;

	private Transform currentBallPoint;
	private ShotController shotController;

	private Rigidbody rb;
	private SphereCollider sphereCollider;

	private bool hasHitTheNet;

	private bool isAutoSnap;
	[SerializeField] private float tutorialX = 13;
	[SerializeField] private float tutorialY = 12;

	private void Awake()
	{
		Instance = this;
		rb = GetComponent<Rigidbody>();
		sphereCollider = GetComponent<SphereCollider>();
		shotController = GetComponent<ShotController>();

		// These two subscriptions live from Awake to OnDestroy, so unlike the OnEnable ones they
		// stay active while the ball is disabled.
		GameEvent.SHOOTING_TUTORIAL += StartAutoSnap;
		GameEvent.BEGIN_STAGE += StopAutoSnap;
	}

	private void OnDestroy()
	{
		GameEvent.SHOOTING_TUTORIAL -= StartAutoSnap;
		GameEvent.BEGIN_STAGE -= StopAutoSnap;
	}

	private void StartAutoSnap()
	{
		isAutoSnap = true;
	}

	private void StopAutoSnap()
	{
		isAutoSnap = false;
	}

	private void Start()
	{
		State = BallState.AT_FEET;
	}

	private void OnEnable()
	{
		hasHitTheNet = false;
		animator.enabled = true;
		TurnOffPhysics();

		GameEvent.PASS_BEGIN += MoveToNextPlayer;
		GameEvent.SHOOT_BEGIN += FlyToReticle;

		GameEvent.PASS_PHASE_START += ResetToPlayerFeet;
		GameEvent.PASS_PHASE_FAILED += OnGameFailed;
		GameEvent.SHOOT_PHASE_FAILED += OnGameFailed;

		GameEvent.SHOOT_PHASE_START += EnableShot;

		GameEvent.USE_SLOW_MOTION += DisableShot;

		GameEvent.GAME_RESET += Reset;
	}

	private void OnDisable()
	{
		GameEvent.PASS_BEGIN -= MoveToNextPlayer;
		GameEvent.SHOOT_BEGIN -= FlyToReticle;

		GameEvent.PASS_PHASE_START -= ResetToPlayerFeet;
		GameEvent.PASS_PHASE_FAILED -= OnGameFailed;
		GameEvent.SHOOT_PHASE_FAILED -= OnGameFailed;

		GameEvent.SHOOT_PHASE_START -= EnableShot;

		GameEvent.USE_SLOW_MOTION -= DisableShot;

		GameEvent.GAME_RESET -= Reset;
	}

	private void EnableShot()
	{
		shotController.enabled = true;
	}

	private void DisableShot()
	{
		shotController.enabled = false;
	}

	private void Reset()
	{
		TurnOffPhysics();
		shotController.enabled = false;
		hasHitTheNet = false;
		animator.enabled = true;
	}

	private void ResetToPlayerFeet()
	{
		Debug.Log("ResetToPlayerFeet");

		TurnOffPhysics();
		shotController.enabled = false;
		hasHitTheNet = false;
		animator.enabled = true;

		State = BallState.AT_FEET;
		// Both the body's position and the followed point are set to the main player's BallPoint,
		// so FollowPlayer keeps the ball there from the next frame.
		rb.MovePosition(PlayerManager.Instance.MainPlayer.GetComponent<PlayerController>().BallPoint.position);
		rb.MoveRotation(Quaternion.identity);

		currentBallPoint = PlayerManager.Instance.MainPlayer.GetComponent<PlayerController>().BallPoint;
	}

	private void Update()
	{
		FollowPlayer();

		CheckShootTuto();

		if (isAutoSnap)
			AutoSnapOnGoal();
	}

	/// <summary>
	/// A ball exactly at x = 0 counts as RIGHT.
	/// </summary>
	public Side CurrentSide { get { return transform.position.x < 0 ? Side.LEFT : Side.RIGHT; } }

	private void CheckShootTuto()
	{
		if (State != BallState.FLYING)
		{
			return;
		}

	}

	public void MoveToNextPlayer()
	{
		// A pass only starts from the feet, so a second pass begin while one is moving is ignored.
		if (State != BallState.AT_FEET)
		{
			return;
		}

		currentBallPoint = PlayerManager.Instance.NextPlayer.GetComponent<PlayerController>().BallPoint;
		StartCoroutine(MovingToNextPlayer(currentBallPoint));
	}

	public void SnapTheGKHand(Transform gkHand)
	{
		State = BallState.AT_GK_HAND;
		currentBallPoint = gkHand;
		animator.enabled = false;
	}

	private IEnumerator MovingToNextPlayer(Transform target)
	{
		State = BallState.MOVING;
		Vector3 moveDirection = target.position - transform.position;
		// The spin axis is perpendicular to both the travel direction and up, so the animated
		// child rolls forward. 720 degrees per second is two turns per second.
		Vector3 rotateVector = Vector3.Cross(moveDirection.normalized, Vector3.up);
		animator.enabled = false;

		// The loop ends on arrival within 0.01 units, when another handler changes State (tackle,
		// failure, goal) or at game over.
		while (Vector3.Distance(transform.position, target.position) >= 0.01f &&
			State == BallState.MOVING && State != BallState.TACKLED && GameManager.Instance.State != GameState.OVER)
		{
			if (PlayerManager.Instance.Skill == PlayerSkill.QUICK_PASS_1)
			{
				transform.position = Vector3.MoveTowards(transform.position, target.position, GameSetting.Instance.FastPassSpeed_Lvl_1 * Time.deltaTime);
			}
			else if (PlayerManager.Instance.Skill == PlayerSkill.QUICK_PASS_2)
			{
				transform.position = Vector3.MoveTowards(transform.position, target.position, GameSetting.Instance.FastPassSpeed_Lvl_2 * Time.deltaTime);
			}
			else
			{
				transform.position = Vector3.MoveTowards(transform.position, target.position, GameSetting.Instance.NormalPassSpeed * Time.deltaTime);
			}

			float degree = Time.deltaTime * 720;
			animator.transform.Rotate(rotateVector, degree);

			yield return null;
		}

		// An interrupted pass ends silently here, without PASS_FINISH or a return to the feet
		// state.
		if (State == BallState.TACKLED || State == BallState.FINISHED)
		{
			yield break;
		}

		State = BallState.AT_FEET;
		animator.enabled = true;
		GameEvent.PASS_FINISH.Raise();
	}

	private void FollowPlayer()
	{
		// The keeper-hand case has no null check on the point; SnapTheGKHand sets it together with
		// the state.
		if (State == BallState.AT_GK_HAND)
		{
			transform.position = currentBallPoint.position;
		}
		if (!currentBallPoint || State != BallState.AT_FEET)
		{
			return;
		}
		transform.position = currentBallPoint.position;
	}

	private void FlyToReticle()
	{
		State = BallState.FLYING;
		Vector3 reticlePosition = GameObject.FindGameObjectWithTag("Reticle").transform.position;
		Vector3 flyingVector = (reticlePosition - transform.position).normalized;
		// The raycast only raises a warning event; the shot is launched either way.
		if (!IsShootInsideGoal(flyingVector)) GameEvent.SHOOTING_OUTSIDE_GOAl.Raise();
		TurnOnPhysics();
		
		// The velocity is the unit direction times NormalShootSpeed, and gravity is now on, so the
		// ball drops along its path.
		rb.velocity = flyingVector * GameSetting.Instance.NormalShootSpeed;
	}

	private bool IsShootInsideGoal(Vector3 direction)
	{
		RaycastHit[] hits;
		// RaycastAll reports every collider along 300 units, so the goal counts as hit even behind
		// a keeper or an enemy.
		hits = Physics.RaycastAll(transform.position, direction, 300f);
		for (int i = 0; i < hits.Length; i++)
		{
			if (hits[i].collider.tag.Equals("InsideGoal"))
			{
				return true;
			}
		}
		return false;
	}

	private void TurnOnPhysics()
	{
		sphereCollider.isTrigger = false;
		rb.useGravity = true;
	}

	private void TurnOffPhysics()
	{
		sphereCollider.isTrigger = true;
		rb.useGravity = false;
		rb.velocity = Vector3.zero;
		rb.angularVelocity = Vector3.zero;
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("InsideGoal"))
		{
			// The shot controller is disabled on any goal entry, even if the ball is not flying.
			shotController.enabled = false;

			if (State != BallState.FLYING)
				return;

			hasHitTheNet = true;

			State = BallState.FINISHED;
			GameEvent.SHOOT_SUCCESS.Raise();
			GameEvent.NEED_CAMERA_SHAKE.Raise(0.5f);

			SoundMgr.Instance.PlaySFX(SoundDefine.ID.AP_CROWD_SCORE);
			SoundMgr.Instance.PlaySFX(SoundDefine.ID.AP_HIT_GOAL_NET);

			rb.useGravity = true;
			animator.enabled = false;
		}
		else if (other.CompareTag("PenaltyArea"))
		{
			GameEvent.ENTER_PENALTY_AREA.Raise();
		}

		// This is a separate check, so it also runs after either branch above.
		if (other.gameObject.CompareTag("OutsideGoal"))
		{
			RaiseUnsuccess();
			rb.useGravity = true;
			animator.enabled = false;
		}
	}

	private void OnCollisionEnter(Collision other)
	{
		// Any collision at all disables the shot controller before the tags are checked.
		shotController.enabled = false;
		if (other.gameObject.CompareTag("Goalkeeper") ||
			other.gameObject.CompareTag("Post") ||
			other.gameObject.CompareTag("Enemy"))
		{
			if (State != BallState.FLYING)
				return;

			GameEvent.SHOOTING_BALL_HIT_COLLIDER.Raise();

			if (other.gameObject.CompareTag("Goalkeeper"))
			{
				SoundMgr.Instance.PlaySFX(SoundDefine.ID.AP_BALL_STOPED);

				SnapTheGKHand(Goalkeeper.Instance.BallPoint);
				Goalkeeper.Instance.CatchTheBall();
				GameEvent.SHOOT_UNSUCCESS.Raise();

				SoundMgr.Instance.PlaySFX(SoundDefine.ID.AP_CROWD_BOO);

				animator.enabled = false;

				return;
			}

			if (other.gameObject.CompareTag("Enemy"))
			{
				StartCoroutine(WaitingAfterHitEnemy());
			}
			else
			{
				StartCoroutine(WaitingAfterHitObstacle(1.5f));
			}

			if (other.gameObject.CompareTag("Post"))
				SoundMgr.Instance.PlaySFX(SoundDefine.ID.BALL_HIT_POST);

			rb.useGravity = true;

			animator.enabled = false;
		}
	}

	private IEnumerator WaitingAfterHitEnemy()
	{
		yield return new WaitForSeconds(1.5f);

		// After 1.5 s, a ball behind z = 0 or beyond 30 units sideways fails at once. Otherwise it
		// gets another 1.5 s, 3 s in all, to reach the net.
		if (transform.position.z <= 0 || transform.position.x <= -30 || transform.position.x >= 30)
		{
			RaiseUnsuccess();
			yield break;
		}

		yield return new WaitForSeconds(1.5f);

		if (!hasHitTheNet)
		{
			RaiseUnsuccess();
		}
	}

	private IEnumerator WaitingAfterHitObstacle(float time)
	{
		yield return new WaitForSeconds(time);

		if (!hasHitTheNet)
		{
			RaiseUnsuccess();
		}
	}

	private void RaiseUnsuccess()
	{
		// The FINISHED guard means SHOOT_UNSUCCESS is raised at most once per attempt, and never
		// after a goal has set FINISHED.
		if (State == BallState.FINISHED)
			return;

		State = BallState.FINISHED;
		GameEvent.SHOOT_UNSUCCESS.Raise();

		SoundMgr.Instance.PlaySFX(SoundDefine.ID.AP_CROWD_BOO);
	}

	private void OnGameFailed()
	{
		State = BallState.FINISHED;
	}

	/// <summary>
	/// The ball is clamped inside the tutorial goal box: with tutorialX 13, x = 20 becomes 13, and
	/// y = −2 becomes 0.
	/// </summary>
	void AutoSnapOnGoal()
	{
		var newPos = transform.position;
		newPos.x = Mathf.Clamp(newPos.x, -tutorialX, tutorialX);
		newPos.y = Mathf.Clamp(newPos.y, 0, tutorialY);

		rb.MovePosition(newPos);
	}
}
