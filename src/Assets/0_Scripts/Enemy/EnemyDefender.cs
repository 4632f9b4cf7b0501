/*
 * Enemy timed to cover the distance to the ball in the stage's TimeToShoot, lengthened by the
 * extra-shoot-time skill. It heads for the main player only once he has the ball. When SHOOT_BEGIN
 * fires it freezes its Rigidbody and stays in place with an Idle animation instead of leaving the
 * field.
 */
using UnityEngine;

public class EnemyDefender : Enemy
{
    [SerializeField] private Transform display;

    private float runTime;
    private float timeForTuto;

    protected override void LoadSetting(StageData stageData)
    {
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        runTime = 0;
        rb.isKinematic = false;
        GameEvent.SHOOT_BEGIN += TurnOnKinematic;
        // While chasing only the height is locked; TurnOnKinematic freezes every axis once the
        // shot begins.
        rb.constraints = RigidbodyConstraints.FreezePositionY;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        EnemyManager.Instance.HasMagnetOnField = false;
        GameEvent.SHOOT_BEGIN -= TurnOnKinematic;
    }

    private void TurnOnKinematic()
    {
        rb.isKinematic = true;
        rb.constraints = RigidbodyConstraints.FreezeAll;
    }

    protected override void InitAttack()
    {
        base.InitAttack();
        runTime = StageManager.Instance.CurrentStage.TimeToShoot;

        if(PlayerManager.Instance.Skill == PlayerSkill.EXTRA_SHOOT_TIME_1)
        {
            runTime += GameSetting.Instance.ExtraShootTime_Lvl_1;
        }
        else if(PlayerManager.Instance.Skill == PlayerSkill.EXTRA_SHOOT_TIME_2)
        {
            runTime += GameSetting.Instance.ExtraShootTime_Lvl_2;
        }

        Vector3 ballPosition = GameObject.FindGameObjectWithTag("Ball").transform.position;
        // Speed is in units per second: 30 units away with a 3 s runTime gives 10. runTime has to
        // be above zero.
        speed = Vector3.Distance(ballPosition, transform.position) / runTime;
    }

    protected override void UpdateDirection()
    {
        base.UpdateDirection();
        if (State != EnemyState.CHASING) { return; }

        if (PlayerManager.Instance.MainPlayer.GetComponent<PlayerController>().HasTheBall)
        {
            target = PlayerManager.Instance.MainPlayer;
        }

        // There is no target until the main player has held the ball, so until then the enemy
        // keeps its last heading.
        if(!target) { return; }

        if (target.position.z < transform.position.z - 10)
        {
            currentDirection = (target.position - transform.position).normalized;
        }
    }

    public override void MoveOut()
    {
        State = EnemyState.MOVING_OUT;
        animator.SetTrigger("Idle");
    }

    public override void MovingOut()
    {
        // do nothing
    }
}
