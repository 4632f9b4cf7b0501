/*
 * Enemy whose speed comes from the stage's MagnetEnemySpeed range. It heads for the main player
 * once he has the ball and re-aims while he is more than 10 units further down -z. Disabling it
 * clears EnemyManager's HasMagnetOnField flag.
 */
using UnityEngine;

public class EnemyMagnet : Enemy
{
    protected override void LoadSetting(StageData stageData)
    {
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        EnemyManager.Instance.HasMagnetOnField = false;
    }

    protected override void InitAttack()
    {
        base.InitAttack();
        speed = StageManager.Instance.CurrentStage.MagnetEnemySpeed.GetRandomValue();
    }

    protected override void UpdateDirection()
    {
        // The magnet tutorial step is invoked on every frame that the enemy is below z = 60.
        if(transform.position.z < 60)
        {
            TUTORIAL_EVENT.TUTORIAL_SHOW.Invoke(TutorialManager.TUTORIAL_STEPS.ENEMY_MAGNET);
        }
        base.UpdateDirection();
        if (State != EnemyState.CHASING) { return; }

        if (PlayerManager.Instance.MainPlayer.GetComponent<PlayerController>().HasTheBall)
        {
            target = PlayerManager.Instance.MainPlayer;
        }

        if (!target) {return;}

        if (target.position.z < transform.position.z - 10f)
        {
            currentDirection = (target.position - transform.position).normalized;
        }
    }
}
