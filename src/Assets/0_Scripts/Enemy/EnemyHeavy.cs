/*
 * Enemy that homes on a player's MarkingPoint, or on the midpoint between the players. Within 1
 * unit of its target it stops to mark: it sets MARKING, plays Turn, and after delayForAlly seconds
 * calls MoveOut. Its speed comes from the stage's HeavyEnemySpeed range and is set after
 * base.OnEnable has run InitAttack. It leaves straight back along -z during PASSING and sideways
 * otherwise.
 */
using UnityEngine;

public class EnemyHeavy : Enemy
{
    enum TargetType
    {
        MIDWAY,
        LEFT,
        RIGHT,
    }

    private TargetType targetType;

    private float delayForAlly;

    protected override void OnEnable()
    {
        base.OnEnable();
        speed = StageManager.Instance.CurrentStage.HeavyEnemySpeed.GetRandomValue();
        transform.eulerAngles = new Vector3(0, 0, 0);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        EnemyManager.Instance.HasHeavyOnField = false;
    }

    protected override void Update()
    {
        // Mark and MarkingPlayer here use new, not override, so base.Update calls Enemy's empty
        // versions. This class therefore calls its own MarkingPlayer itself.
        base.Update();
        MarkingPlayer();
        if (State == EnemyState.CHASING && target)
        {
            if (Vector3.Distance(target.position, transform.position) <= 1f)
            {
                Mark();
            }
        }
    }

    protected override void InitAttack()
    {
        base.InitAttack();
        targetType = (TargetType)Random.Range(0, 3);
    }

    protected override void LoadSetting(StageData stageData)
    {
        // The value is read from StageManager's current stage rather than from the stage data
        // passed in.
        delayForAlly = StageManager.Instance.CurrentStage.HeavyEnemyDelayForAlly;
    }

    public new void Mark()
    {
        // Move returns early while the state is MARKING, so the heavy stands still until
        // StopMarking runs.
        State = EnemyState.MARKING;
        animator.SetTrigger("Turn");
        Invoke(nameof(StopMarking), delayForAlly);
    }

    public new void MarkingPlayer()
    {
        if (State != EnemyState.MARKING) { return; }
    }

    public void StopMarking()
    {
        MoveOut();
    }

    public override void MovingOut()
    {
        if (State == EnemyState.MOVING_OUT)
        {
            if (GameManager.Instance.State == GameState.PASSING)
            {
                // It backs off along -z at a fixed 10 units/s, whatever its speed field holds.
                transform.position += Vector3.back * 10f * Time.deltaTime;

                if (IsKnockedOut)
                {
                    // rotate
                    transform.eulerAngles = new Vector3(0, 90f, 0);
                }
            }
            else
            {
                if (transform.position.x < 0)
                {
                    currentDirection = Vector3.left;
                }
                else
                {
                    currentDirection = Vector3.right;
                }
                transform.position += currentDirection * speed * Time.deltaTime;
            }
        }
    }

    protected override void UpdateDirection()
    {
        if(transform.position.z < 60)
        {
            TUTORIAL_EVENT.TUTORIAL_SHOW.Invoke(TutorialManager.TUTORIAL_STEPS.ENEMY_HEAVY);
        }
        base.UpdateDirection();
        if (State != EnemyState.CHASING) { return; }

        if (targetType == TargetType.LEFT)
        {
            target = PlayerManager.Instance.LeftPlayer.GetComponent<PlayerController>().MarkingPoint;
            // It steers until within 3 units along z, or 2 for MIDWAY, which is far closer than
            // the other enemies. That lets it come within the 1-unit marking distance.
            if (target.position.z < transform.position.z - 3f)
            {
                currentDirection = (target.position - transform.position).normalized;
            }
        }
        else if (targetType == TargetType.RIGHT)
        {
            target = PlayerManager.Instance.RightPlayer.GetComponent<PlayerController>().MarkingPoint;
            if (target.position.z < transform.position.z - 3f)
            {
                currentDirection = (target.position - transform.position).normalized;
            }
        }
        else if (targetType == TargetType.MIDWAY)
        {
            // This local shadows the field, so the MIDWAY path does not assign the field target
            // that Update's marking check reads.
            var target = (PlayerManager.Instance.LeftPlayer.position + PlayerManager.Instance.RightPlayer.position) / 2;
            if (target.z < transform.position.z - 2f)
            {
                currentDirection = (target - transform.position).normalized;
            }
        }
    }
}
