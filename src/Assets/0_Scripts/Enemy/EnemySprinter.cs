/*
 * Enemy that chases at normalSpeed toward the left player, the right player or their midpoint.
 * After normalChasingDuration seconds it switches once to sprintSpeed and plays Sprint. Steering
 * stops when the sprint starts, so the dash keeps its last heading in a straight line. OnEnable
 * reads all three values from the current stage, replacing the field defaults.
 */
using UnityEngine;

public class EnemySprinter : Enemy
{
    enum TargetType
    {
        MIDWAY,
        LEFT,
        RIGHT,
    }

    private TargetType targetType;
    private float normalTime;

    private bool isSprinting;
    private float normalChasingDuration = 5f;
    private float normalSpeed = 5f;
    private float sprintSpeed = 15f;

    protected override void LoadSetting(StageData stageData)
    {
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        isSprinting = false;
        normalSpeed = StageManager.Instance.CurrentStage.SprinterEnemyNormalSpeed;
        sprintSpeed = StageManager.Instance.CurrentStage.SprinterEnemySprintSpeed;
        normalChasingDuration = StageManager.Instance.CurrentStage.SprinterEnemyBeforeSprintDelay;
        this.speed = normalSpeed;
        // The sprint timer restarts on every enable.
        normalTime = 0;
    }

    protected override void Update()
    {
        base.Update();
        if(transform.position.z < 60)
        {
            TUTORIAL_EVENT.TUTORIAL_SHOW.Invoke(TutorialManager.TUTORIAL_STEPS.ENEMY_SPRINTER);
        }
        if (!isSprinting)
        {
            // The timer counts on every frame whatever the State is. For example, a 2 s delay
            // switches after about 120 frames at 60 fps, even while the enemy is moving out.
            normalTime += Time.deltaTime;
            if(normalTime >= normalChasingDuration)
            {
                isSprinting = true;
                animator.SetTrigger("Sprint");
                speed = sprintSpeed;
            }
        }
    }

    protected override void InitAttack()
    {
        base.InitAttack();
        LoadSetting(StageManager.Instance.CurrentStage);
        targetType = (TargetType)Random.Range(0, 3);
    }

    protected override void UpdateDirection()
    {
        base.UpdateDirection();
        if (State != EnemyState.CHASING) { return; }

        // Before the sprint it re-aims only while the target is more than 10 units further down
        // -z.
        if(!isSprinting)
        {
            if (targetType == TargetType.LEFT)
            {
                target = PlayerManager.Instance.LeftPlayer;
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
}
