/*
 * Drives the goalkeeper. It holds a static Instance and a GkState, can charge toward the ball, and
 * on GK_START_JUMP predicts where the ball crosses its own z plane and dives there. Stage settings
 * arrive through STAGE_CHANGE, and BEGIN_STAGE or GAME_REVIVE call Reset to return it to its
 * cached start pose in IDLING. The charge and the dive run as coroutines, and StartJump and Reset
 * stop running ones first so only one of them moves the transform. Ball contact either ends a
 * charge as a failed shot or, in super mode, plays a knock-out.
 */
using System.Collections.Generic;
using UnityEngine;

public class Goalkeeper : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so when several goalkeepers exist the last one to wake is the one
    /// referenced.
    /// </summary>
    public static Goalkeeper Instance;
    public GkState State;

    [SerializeField] private Transform topCornerPoint;
    /// <summary>
    /// Caps how far from its current position the keeper may dive; LoadSetting replaces it for each
    /// stage.
    /// </summary>
    [SerializeField] private float GKJumpRadius = 10f;
    [SerializeField] private Animator animator;

    /// <summary>
    /// Both captured once in Awake and restored by Reset.
    /// </summary>
    private Vector3 defaultPosition;
    private Quaternion defaultRotation;
    private Rigidbody rb;
    private Transform reticlePoint;
    private Reticle reticle;
    private Transform ballTrans;
    [SerializeField] private float GKChargeSpeed;
    [SerializeField] private AnimationCurve ScoreChanceAgainstGk;

    [SerializeField] private Collider MyCollider;
    [SerializeField] public Transform BallPoint;


    private bool isInShootingTutorial;

    private void Awake()
    {
        Instance = this;
        reticlePoint = GameObject.FindGameObjectWithTag("Reticle").transform;
        reticle = reticlePoint.GetComponent<Reticle>();
        ballTrans = GameObject.FindGameObjectWithTag("Ball").transform;
        rb = GetComponent<Rigidbody>();

        defaultPosition = transform.position;
        defaultRotation = animator.transform.rotation;

        // Subscribed in Awake and removed in OnDestroy, so stage settings and the tutorial flag
        // still arrive while the component is disabled, unlike the handlers hooked in OnEnable.
        GameEvent.STAGE_CHANGE += LoadSetting;
        GameEvent.SHOOTING_TUTORIAL += OnShootingTutorial;
    }

    private void OnDestroy()
    {
        GameEvent.STAGE_CHANGE -= LoadSetting;
        GameEvent.SHOOTING_TUTORIAL -= OnShootingTutorial;
    }

    private void OnShootingTutorial()
    {
        isInShootingTutorial = true;
    }

    private void LoadSetting(StageData stageData)
    {
        GKChargeSpeed = stageData.GKChargeSpeed;
        ScoreChanceAgainstGk = stageData.ScoreChanceAgainstGk;
        GKJumpRadius = stageData.GKJumpRadius;
    }

    private void Reset()
    {
        // Stopped first so a running charge or dive cannot move the keeper off the restored
        // position on the next frame.
        StopAllCoroutines();
        transform.position = defaultPosition;
        animator.transform.localRotation = defaultRotation;
        State = GkState.IDLING;
        // Clears triggers still queued so none of them fires after the forced Idle state.
        animator.ResetTrigger("Tackle");
        animator.ResetTrigger("JumpLeft");
        animator.ResetTrigger("JumpRight");
        animator.ResetTrigger("Run");
        animator.ResetTrigger("KnockOut");
        animator.ResetTrigger("Idle");
        animator.ResetTrigger("JumpToCatch");
        animator.ResetTrigger("Up");
        animator.Play("Idle");

        // Cleared on every stage start or revive, so SHOOTING_TUTORIAL has to be raised again for
        // the dive to miss.
        isInShootingTutorial = false;
    }

    private void OnEnable()
    {
        State = GkState.IDLING;
        GameEvent.GK_START_JUMP += StartJump;
        GameEvent.BEGIN_STAGE += Reset;
        GameEvent.GAME_REVIVE += Reset;
        GameEvent.SUPER_MODE_ENABLED += OnSupermodeEnable;
        GameEvent.SUPER_MODE_DISABLED += OnSupermodeDisable;
    }
    private void OnDisable()
    {
        GameEvent.GK_START_JUMP -= StartJump;
        GameEvent.BEGIN_STAGE -= Reset;
        GameEvent.GAME_REVIVE -= Reset;
        GameEvent.SUPER_MODE_ENABLED -= OnSupermodeEnable;
        GameEvent.SUPER_MODE_DISABLED -= OnSupermodeDisable;
    }

    void Update()
    {

    }

    private void StartCharge()
    {
        if (State != GkState.IDLING) return;
        animator.SetTrigger("Run");
        StartCoroutine(Charging());
    }

    private System.Collections.IEnumerator Charging()
    {
        State = GkState.CHARGING;
        // Ends when another method changes State, as StartJump does, or once within 4 units of the
        // ball; breaking on distance leaves State as CHARGING. The target keeps the keeper's own
        // y, so it slides along the ground.
        while (State == GkState.CHARGING)
        {
            if (Vector3.Distance(transform.position, ballTrans.position) <= 4) break;
            Vector3 targetPos = ballTrans.position;
            targetPos.y = transform.position.y;
            transform.position = Vector3.MoveTowards(transform.position, targetPos, GKChargeSpeed * Time.deltaTime);
            yield return null;
        }
    }

    private void StartJump()
    {
        // Ends any charge coroutine before the dive starts.
        StopAllCoroutines();
        State = GkState.JUMPING;

        Rigidbody ballRb = ballTrans.GetComponent<Rigidbody>();
        Vector3 ballVelocity = ballRb.velocity;

        // Calculate angle between ball velocity and straight direction
        float angle = Vector3.Angle(ballVelocity, Vector3.forward);

        // Calculate distance to project the position
        float distance = Mathf.Cos(Mathf.Deg2Rad * angle);
        float z = Mathf.Abs(transform.position.z - ballTrans.position.z);
        // With the keeper 20 units ahead in z and the ball flying 60 degrees off Vector3.forward,
        // cos is 0.5 and predictTime is 40; moving 40 units along the normalized velocity covers
        // the 20 units of z, so the projected point lies where the ball's line meets the keeper's
        // z.
        float predictTime = z / distance;
        // Calculate projected position
        Vector3 projectedPosition = ballTrans.position + ballVelocity.normalized * predictTime;
        projectedPosition.z = transform.position.z;
        Debug.DrawLine(ballTrans.position, projectedPosition, Color.green);
        // The configured normal shot speed is used here, not the ball's actual speed.
        float ballSpeed = GameSetting.Instance.NormalShootSpeed;


        Vector3 directionNormal = projectedPosition - transform.position;
        // If the predicted point is 15 units away and GKJumpRadius is 10, the keeper aims 10 units
        // in that direction.
        float dist = Mathf.Min(directionNormal.magnitude, GKJumpRadius);
        Vector3 pos = transform.position + directionNormal.normalized * dist;
        projectedPosition = pos;

        Vector3 dis = projectedPosition - ballTrans.position;
        // Time for a ball at normal shot speed to reach the clamped point; GkSpeed is set so the
        // dive covers its offset in that same time, e.g. 30 units at speed 60 gives 0.5 s, and an
        // 8-unit dive then moves at 16 units per second.
        float time = dis.magnitude / ballSpeed;

        Vector3 jumpOffset = pos - transform.position;
        float GkSpeed = jumpOffset.magnitude / time;
        StartCoroutine(Jumping(projectedPosition, GkSpeed, time));

    }

    private System.Collections.IEnumerator Jumping(Vector3 target, float speed, float t)
    {
        Vector3 landingPosition = target;
        bool canCatch = CanGKCatchTheBall();
        if (!canCatch)
        {
            // When it may not catch, the target becomes a point 5 units sideways from the keeper
            // at its own height, on +x when the aimed point has x below 0 and on -x otherwise, so
            // the dive heads away from the ball.
            if (target.x < 0)
            {
                target = new Vector3(transform.position.x + 5, transform.position.y, target.z);
            }
            else
            {
                target = new Vector3(transform.position.x - 5, transform.position.y, target.z);
            }
        }
        else
        {
            // When it may catch, the target is kept and a landing point is added 5 units further
            // out in the same x direction, at the start height.
            if (target.x < 0)
            {
                landingPosition = new Vector3(target.x - 5, defaultPosition.y, target.z);
            }
            else
            {
                landingPosition = new Vector3(target.x + 5, defaultPosition.y, target.z);
            }
        }
        Vector3 jumpDirection = target - transform.position;
        // Converting to Vector2 drops z; SignedAngle counts counterclockwise as positive, so the
        // negation makes a dive to the right positive, with straight right giving 90 and straight
        // up 0.
        float angle = -Vector2.SignedAngle(Vector2.up, jumpDirection);
        angle = Mathf.Clamp(angle, -90, 90);
        animator.SetFloat("AngleJump", angle);
        animator.SetTrigger("JumpToCatch");
        // A floor of 4 on y is applied to both goals and to every step, so the keeper never moves
        // below that height.
        target.y = Mathf.Max(4, target.y);
        landingPosition.y = Mathf.Max(4, landingPosition.y);
        while (Vector3.Distance(transform.position, target) > 0.01f)
        {
            Vector3 newPos = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
            newPos.y = Mathf.Max(4, newPos.y);
            transform.position = newPos;
            yield return null;
        }

        // The second leg toward the landing point runs only when a catch was allowed.
        while (Vector3.Distance(transform.position, landingPosition) > 0.01f && canCatch)
        {
            Vector3 newPos = Vector3.MoveTowards(transform.position, landingPosition, speed * Time.deltaTime);
            newPos.y = Mathf.Max(4, newPos.y);
            transform.position = newPos;
            yield return null;
        }

        animator.SetTrigger("Landing");
    }

    bool CanGKCatchTheBall()
    {
        return !isInShootingTutorial;
    }

    Vector3 GetPointOnLineByZ(Vector3 p1, Vector3 p2, float z)
    {
        Vector3 direction = p2 - p1;
        Vector3 dirNormalized = direction.normalized;
        // For p1 (0,0,0), p2 (3,0,4) and z 8, the direction normalizes to (0.6,0,0.8), t is 10,
        // and the result is (6,0,8).
        float t = (z - p1.z) / dirNormalized.z;
        float x = dirNormalized.x * t + p1.x;
        float y = dirNormalized.y * t + p1.y;
        return new Vector3(x, y, z);
    }

    private void OnTriggerEnter(Collider other)
    {
        // While charging, touching the ball counts as a tackle and fails the shot phase.
        if (State == GkState.CHARGING)
        {
            Debug.Log(State);
            if (other.gameObject.CompareTag("Ball"))
            {
                StopAllCoroutines();
                animator.SetTrigger("Tackle");
                GameEvent.SHOOT_UNSUCCESS.Raise();
                GameEvent.SHOOT_PHASE_FAILED.Raise();
            }
        }
        else if (other.gameObject.CompareTag("Ball"))
        {
            if (GameManager.Instance.IsInSuperMode)
            {
                animator.SetTrigger("KnockOut");
            }
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        // Handles solid contacts, which happen only while the collider is not a trigger, i.e.
        // outside super mode.
        if (other.gameObject.CompareTag("Ball"))
        {
            if (GameManager.Instance.IsInSuperMode)
            {
                animator.SetTrigger("KnockOut");
            }
        }
    }

    private void OnSupermodeEnable()
    {
        // In super mode the ball passes through and OnTriggerEnter plays the knock-out instead of
        // OnCollisionEnter.
        MyCollider.isTrigger = true;
    }
    private void OnSupermodeDisable()
    {
        MyCollider.isTrigger = false;
    }

    public void CatchTheBall()
    {
        animator.SetTrigger("CatchTheBall");
    }

    private void OnDrawGizmos()
    {
        Vector3 pos = Vector3.left * GKJumpRadius;
        Vector3 targetPos = transform.position;
        targetPos.y = 0;
        Quaternion rotation = Quaternion.Euler(0, 0, -1);
        // Rotates a GKJumpRadius-long vector by 1 degree about z before each draw, sweeping a half
        // circle from the left over the top to the right around the keeper's ground point; these
        // lines show only in the scene view.
        for (int i = 0; i < 180; i++)
        {
            pos = rotation * pos;
            Debug.DrawLine(targetPos, targetPos + pos, Color.red);
        }
    }
}
