/*
 * Base behaviour for the enemy types. Each frame Update runs the subclass steering in
 * UpdateDirection, then Move along currentDirection at speed, then MarkingPlayer and MovingOut.
 * Each enable resets State to CHASING and calls InitAttack so subclasses can set speed and
 * targets. A completed pass phase, a shot starting or a knock-out sets MOVING_OUT, and END_STAGE
 * or GAME_RESET hand the object to Kill.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public EnemyState State;
    public bool IsKnockedOut;

    [SerializeField] protected Animator animator;
    [SerializeField] private SkinnedMeshRenderer kitRenderer;
    [SerializeField] private SpriteRenderer circleRenderer;

    protected Vector3 currentDirection;
    protected Transform target;
    protected Rigidbody rb;
    protected CapsuleCollider capsuleCollider;

    private Transform cachedTransform;
    private float thresholdZ;
    protected float speed = 10f;
    protected float outSpeed = 15f;

    protected virtual void Awake()
    {
        rb = GetComponent<Rigidbody>();
        capsuleCollider = GetComponent<CapsuleCollider>();
        // Subscribed in Awake and removed only in OnDestroy, so LoadSetting still receives stage
        // changes while the object is disabled.
        GameEvent.STAGE_CHANGE += LoadSetting;
        cachedTransform = transform;
    }

    protected virtual void OnEnable()
    {
        State = EnemyState.CHASING;
        // DODGE_ENEMY fires when the enemy crosses z = 10, once per enable.
        thresholdZ = 10f;
        IsKnockedOut = false;
        InitAttack();
        GameEvent.PASS_PHASE_FAILED += OnPassPhaseFailed;
        GameEvent.PASS_PHASE_COMPLETE += MoveOut;
        GameEvent.SHOOT_BEGIN += MoveOut;
        GameEvent.END_STAGE += KillSelf;
        GameEvent.GAME_RESET += KillSelf;
        ChangeKit();
    }

    protected virtual void LoadSetting(StageData stageData) { }

    private void KillSelf()
    {
        gameObject.Kill(true);
    }

    protected virtual void OnDisable()
    {
        GameEvent.PASS_PHASE_FAILED -= OnPassPhaseFailed;
        GameEvent.PASS_PHASE_COMPLETE -= MoveOut;
        GameEvent.END_STAGE -= KillSelf;
        GameEvent.GAME_RESET -= KillSelf;
        GameEvent.SHOOT_BEGIN -= MoveOut;
    }

    protected virtual void OnDestroy()
    {
        GameEvent.STAGE_CHANGE -= LoadSetting;
    }

    protected virtual void Update()
    {
        UpdateDirection();
        Move();
        MarkingPlayer();
        MovingOut();
    }

    protected virtual void InitAttack() { }

    protected virtual void UpdateDirection() { }

    protected virtual void Move()
    {
        // No self-driven movement after game over, while marking or while leaving, since MovingOut
        // moves it then. END_CHASE still travels along the last direction.
        if (GameManager.Instance.State == GameState.OVER || State == EnemyState.MOVING_OUT || State == EnemyState.MARKING)
        {
            return;
        }

        cachedTransform.position += currentDirection * speed * Time.deltaTime;

        if (State != EnemyState.MOVING_OUT)
        {
            // rotate
            float angle = Vector3.SignedAngle(Vector3.back, currentDirection, Vector3.up);
            cachedTransform.eulerAngles = new Vector3(0, angle, 0);
        }

        // check to dodge
        if (cachedTransform.position.z < thresholdZ)
        {
            // Moved far below any reachable z, so the event cannot fire again until OnEnable
            // resets it.
            thresholdZ = -1000;
            GameEvent.DODGE_ENEMY.Raise(this);
        }
    }

    public virtual void MoveOut()
    {
        State = EnemyState.MOVING_OUT;
        // A trigger collider no longer produces physical collisions while the enemy leaves.
        capsuleCollider.isTrigger = true;
    }

    public virtual void MovingOut()
    {
        if (State == EnemyState.MOVING_OUT)
        {
            // It leaves toward its own side: x below 0 exits left, and x of 0 or more exits right,
            // at the current speed.
            if (cachedTransform.position.x < 0)
            {
                currentDirection = Vector3.left;
            }
            else
            {
                currentDirection = Vector3.right;
            }
            cachedTransform.position += currentDirection * speed * Time.deltaTime;
            if (!IsKnockedOut)
            {
                // rotate
                float angle = Vector3.SignedAngle(Vector3.back, currentDirection, Vector3.up);
                cachedTransform.eulerAngles = new Vector3(0, angle, 0);
            }
        }
    }

    private void OnPassPhaseFailed()
    {
        if (gameObject.activeSelf)
        {
            animator.SetBool("CanGetUp", false);
        }
    }

    public virtual void Mark()
    {

    }

    public virtual void MarkingPlayer()
    {

    }

    public virtual void Tackle()
    {
        // Tackles are ignored in super mode. END_CHASE makes subclass steering return early,
        // because it only runs in CHASING.
        if (GameManager.Instance.IsInSuperMode) { return; }
        State = EnemyState.END_CHASE;
        animator.SetTrigger("Tackle");
        SoundMgr.Instance.PlaySFX(SoundDefine.ID.AP_TACKLE);
    }

    public void KnockedOut()
    {
        // A knocked-out enemy slides away at 8 units/s through MovingOut instead of 10.
        speed = 8f;
        SoundMgr.Instance.PlaySFX(SoundDefine.ID.SUPER_STATE_HIT_ENEMY);
        PlayKnockOutAnim();
    }

    void PlayKnockOutAnim()
    {
        State = EnemyState.MOVING_OUT;
        IsKnockedOut = true;
        if (cachedTransform.position.x < 0)
        {
            animator.SetTrigger("KnockedOutLeft");
        }
        else
        {
            animator.SetTrigger("KnockedOutRight");
        }
    }

    private void ChangeKit()
    {
        // Puts EnemyManager's kit texture on the first material and writes the array back to the
        // renderer.
        Material[] mats = kitRenderer.materials;
        mats[0].mainTexture = EnemyManager.Instance.KitTexture;
        kitRenderer.materials = mats;

        string kitID = InventoryManager.Instance.Selection.Kit;
        if(DataManager.Instance  != null)
        {
            if (DataManager.Instance.kitDatas.Count == 0) return;

            KitData kitData = DataManager.Instance.GetKitData(kitID);
            if (kitData != null)
            {
                circleRenderer.color = kitData.kitColor;
            }
        }

        // Skill COMBO_AREA_1 scales the circle sprite to 1.2. Otherwise it is set back to 1,
        // because the scale otherwise stays as it was from an earlier enable.
        if(PlayerManager.Instance.Skill == PlayerSkill.COMBO_AREA_1)
        {
            circleRenderer.transform.localScale = Vector3.one * 1.2f;
            return;
        }

        circleRenderer.transform.localScale = Vector3.one;
    }
}
