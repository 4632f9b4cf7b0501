/*
 * Enemy that picks one of three aims on each enable: the left player, the right player, or the
 * point midway between them. It steers toward that aim at a speed drawn from the stage's
 * DefaultEnemySpeed range.
 */
using UnityEngine;

public class EnemyDefault : Enemy
{
    enum TargetType
    {
        MIDWAY,
        LEFT,
        RIGHT,
    }

    private TargetType targetType;

    protected override void InitAttack()
    {
        base.InitAttack();
        speed = StageManager.Instance.CurrentStage.DefaultEnemySpeed.GetRandomValue();
        // Integer Random.Range excludes 3, so 0, 1 or 2 selects MIDWAY, LEFT or RIGHT in
        // declaration order.
        targetType = (TargetType)Random.Range(0, 3);
    }

    protected override void LoadSetting(StageData stageData) { }

    protected override void UpdateDirection()
    { 
        // This tutorial step is invoked on every frame that the enemy is below z = 60 on stage ID
        // 1 or later.
        if(transform.position.z < 60 && StageManager.Instance.CurrentStageID >= 1)
        {
            TUTORIAL_EVENT.TUTORIAL_SHOW.Invoke(TutorialManager.TUTORIAL_STEPS.FIRST_ENEMY);
        }
        base.UpdateDirection();
        if (State != EnemyState.CHASING) { return; }

        if (targetType == TargetType.LEFT)
        {
            target = PlayerManager.Instance.LeftPlayer;
            // It re-aims only while the target is more than 10 units further down -z, and
            // otherwise keeps its heading. For example, an enemy at z 30 steers toward a target at
            // z 15 but not toward one at z 25.
            if (target.position.z < transform.position.z - 10)
            {
                currentDirection = (target.position - transform.position).normalized;
            }
        }
        else if (targetType == TargetType.RIGHT)
        {
            target = PlayerManager.Instance.RightPlayer;
            if (target.position.z < transform.position.z - 10)
            {
                currentDirection = (target.position - transform.position).normalized;
            }
        }
        else if (targetType == TargetType.MIDWAY)
        {
            var target = (PlayerManager.Instance.LeftPlayer.position + PlayerManager.Instance.RightPlayer.position) / 2;
            if (target.z < transform.position.z - 10)
            {
                currentDirection = (target - transform.position).normalized;
            }
        }
    }
}
