/*
 * Tracks the two on-field players, MainPlayer and NextPlayer, and spawns them from a pooled prefab
 * in response to game events. BEGIN_STAGE places one player at the first left spawn point and one
 * at the first right spawn point. Each PASS_BEGIN brings a new player in from x = ±20 to a random
 * spawn point on the ball's side, and the old NextPlayer moves into MainPlayer. GAME_REVIVE
 * respawns both players at the last used points. These handlers share the occupied point indices,
 * the FirstAllySide toggle and the Allies queue, which ProgressionManager also reads to decide
 * when the pass phase ends.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class PlayerManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it is usable only after this component has awoken.
    /// </summary>
    public static PlayerManager     Instance;

    /// <summary>
    /// Created in Awake with capacity 2. SpawnPlayer dequeues one entry per pass and Revive2Player
    /// rotates entries, so the queue must hold items whenever those run.
    /// </summary>
    public Queue<OnFieldAllies>     Allies;
    public Side                     FirstAllySide;

    public PlayerSkill              Skill;
    public KitColorTag              KitTag;

    public Transform                MainPlayer = null;
    public Transform                NextPlayer = null;

    [SerializeField]
    private GameObject              playerPrefab;
    [SerializeField]
    private Transform[]             leftSpawnPoints;
    [SerializeField]
    private Transform[]             rightSpawnPoints;

    /// <summary>
    /// Index of the last point a player was sent to on each side. SpawnPlayer avoids reusing it,
    /// while RespawnNext and Revive2Player reuse it.
    /// </summary>
    private int                     occupiedLeftPoint;
    private int                     occupiedRightPoint;

    public bool                     UsedFirstDribble;
    public bool                     IsInvincibleDribble;

    // Revive related.
    private bool                    reviveOnShootPhase;

    private void Awake()
    {
        Instance = this;
        Allies = new Queue<OnFieldAllies>(2);
    }

    private void OnEnable()
    {
        // These are reset on every enable, so the first pass afterwards avoids index 0, which
        // Spawn2Player uses on both sides.
        occupiedLeftPoint = 0;
        occupiedRightPoint = 0;
        UsedFirstDribble = false;
        IsInvincibleDribble = false;

        GameEvent.PASS_BEGIN += SpawnPlayer;
        GameEvent.NEW_GAME_BEGIN += AcquireSkill;

        GameEvent.BEGIN_STAGE += Spawn2Player;

        GameEvent.SHOOT_PHASE_FAILED += OnShootPhaseFailed;

        GameEvent.GAME_REVIVE += Revive2Player;
    }

    private void OnDisable()
    {
        GameEvent.PASS_BEGIN -= SpawnPlayer;
        GameEvent.NEW_GAME_BEGIN -= AcquireSkill;

        GameEvent.BEGIN_STAGE -= Spawn2Player;

        GameEvent.SHOOT_PHASE_FAILED -= OnShootPhaseFailed;

        GameEvent.GAME_REVIVE -= Revive2Player;
    }

    private void OnShootPhaseFailed()
    {
        reviveOnShootPhase = true;
    }

    private void AcquireSkill()
    {
        string character = InventoryManager.Instance.Selection.Character;
        string kit = InventoryManager.Instance.Selection.Kit;
        Skill = DataManager.Instance.GetCharacterData(character).Skill;
        KitTag = DataManager.Instance.GetKitData(kit).ColorTag;
    }

    /// <summary>
    /// Chooses by the sign of MainPlayer's x position: if it is negative, MainPlayer is the left
    /// one and NextPlayer is taken to be the right one. MainPlayer must be set.
    /// </summary>
    public Transform LeftPlayer
    {
        get
        {
            return (this.MainPlayer.transform.position.x < 0) ? this.MainPlayer : this.NextPlayer;
        }
    }

    public Transform RightPlayer
    {
        get
        {
            return (this.MainPlayer.transform.position.x < 0) ? this.NextPlayer : this.MainPlayer;
        }
    }

    /// <summary>
    /// Spawns a replacement NextPlayer on the side opposite the ball, at that side's last occupied
    /// point. Unlike SpawnPlayer, it picks no new point and leaves MainPlayer, the Allies queue and
    /// the coin untouched.
    /// </summary>
    public void RespawnNext()
    {
        Vector3 spawnPos = Vector3.zero;
        Vector3 worldPos = Vector3.zero;
        if (BallController.Instance.CurrentSide == Side.RIGHT) // Spawn 1 player on the left.
        {
            worldPos = leftSpawnPoints[occupiedLeftPoint].position;
            // The player starts at x = -20 with the target's y and z, so only x differs from the
            // point MoveIn sends it to.
            spawnPos = new Vector3(-20, worldPos.y, worldPos.z);
        }
        else // Spawn 1 player on the right.
        {
            worldPos = rightSpawnPoints[occupiedRightPoint].position;
            spawnPos = new Vector3(20, worldPos.y, worldPos.z);
        }

        GameObject player = playerPrefab.Spawn(spawnPos);
        player.GetComponent<PlayerController>().MoveIn(worldPos);
        player.GetComponent<PlayerAppearance>().UpdateDisplay();
        NextPlayer = player.transform;
    }

    private void SpawnPlayer()
    {
        Vector3 spawnPos = Vector3.zero;
        Vector3 worldPos = Vector3.zero;
        // Unlike RespawnNext, this puts the new player on the same side as the ball.
        if (BallController.Instance.CurrentSide == Side.LEFT) // Spawn 1 player on the left.
        {
            int randIdx = Random.Range(0, leftSpawnPoints.Length);
            // Re-rolls until the index differs from the one last used on this side. For example,
            // with 3 points and a last index of 1, only 0 or 2 is accepted.
            while (randIdx == occupiedLeftPoint)
            {
                randIdx = Random.Range(0, leftSpawnPoints.Length);
            }
            occupiedLeftPoint = randIdx;
            worldPos = leftSpawnPoints[randIdx].position;
            spawnPos = new Vector3(-20, worldPos.y, worldPos.z);
        }
        else // Spawn 1 player on the right.
        {
            int randIdx = Random.Range(0, rightSpawnPoints.Length);
            while (randIdx == occupiedRightPoint)
            {
                randIdx = Random.Range(0, rightSpawnPoints.Length);
            }
            occupiedRightPoint = randIdx;
            worldPos = rightSpawnPoints[randIdx].position;
            spawnPos = new Vector3(20, worldPos.y, worldPos.z);
        }

        GameObject player = playerPrefab.Spawn(spawnPos);
        player.GetComponent<PlayerController>().MoveIn(worldPos);
        player.GetComponent<PlayerAppearance>().UpdateDisplay();
        player.GetComponent<PlayerCoin>().TurnOnCoin();

        // Shifts the pair: the previous NextPlayer becomes MainPlayer and the new arrival becomes
        // NextPlayer. The old MainPlayer is no longer referenced here.
        MainPlayer = NextPlayer;
        NextPlayer = player.transform;

        // The side flag flips on every pass, so it alternates in step with the dequeue below.
        FirstAllySide = (FirstAllySide == Side.RIGHT) ? Side.LEFT : Side.RIGHT;

        // Uses up one Allies entry per pass. Queue.Dequeue throws if the queue is empty.
        Instance.Allies.Dequeue();
    }

    private void Spawn2Player()
    {
        // Clears the flag that SHOOT_PHASE_FAILED sets, so a later revive swaps roles only if the
        // shoot phase failed during this stage.
        this.reviveOnShootPhase = false;

        this.UsedFirstDribble = false;
        this.Allies.Clear();
        GameObject player = playerPrefab.Spawn(leftSpawnPoints[0].position);
        player.GetComponent<PlayerAppearance>().UpdateDisplay();
        // The left player starts as MainPlayer with its coin off, and the right one becomes
        // NextPlayer with its coin on.
        player.GetComponent<PlayerCoin>().TurnOffCoin();

        FirstAllySide = Side.LEFT;
        MainPlayer = player.transform;

        // Another one.
        player = playerPrefab.Spawn(rightSpawnPoints[0].position);
        player.GetComponent<PlayerAppearance>().UpdateDisplay();
        player.GetComponent<PlayerCoin>().TurnOnCoin();

        NextPlayer = player.transform;
        // Ends as RIGHT, so the first SpawnPlayer flips it to LEFT.
        FirstAllySide = Side.RIGHT;
    }

    /// <summary>
    /// Respawns both players at the last occupied points and assigns roles from FirstAllySide. When
    /// it is LEFT, the left player becomes NextPlayer and the right one MainPlayer, and Allies is
    /// rotated twice (front moved to back each time), so [A,B] goes to [B,A] and back to [A,B].
    /// Otherwise the roles are reversed and the queue is not touched.
    /// </summary>
    private void Revive2Player()
    {
        if (this.FirstAllySide == Side.LEFT)
        {
            var ally = this.Allies.Dequeue();
            this.Allies.Enqueue(ally);
        }
        // Left ally
        GameObject player = playerPrefab.Spawn(leftSpawnPoints[occupiedLeftPoint].position);
        player.GetComponent<PlayerAppearance>().UpdateDisplayRevive();

        if (FirstAllySide == Side.LEFT)
        {
            NextPlayer = player.transform;
        }
        else
        {
            MainPlayer = player.transform;
        }

        // Right ally
        player = playerPrefab.Spawn(rightSpawnPoints[occupiedRightPoint].position);
        player.GetComponent<PlayerAppearance>().UpdateDisplayRevive();

        if (FirstAllySide == Side.LEFT)
        {
            var ally = this.Allies.Dequeue();
            this.Allies.Enqueue(ally);
        }

        if (FirstAllySide == Side.LEFT)
        {
            MainPlayer = player.transform;
        }
        else
        {
            NextPlayer = player.transform;
        }

        // Switch Main-Next if we move to the shooting phase.
        if (this.reviveOnShootPhase)
        {
            var tmpMain = this.MainPlayer;
            MainPlayer = NextPlayer;
            this.NextPlayer = tmpMain;
        }

        // Reset coin.
        this.MainPlayer.GetComponent<PlayerCoin>().TurnOffCoin();
        // Together with the line above, this sets coins by the final roles after any swap: off for
        // MainPlayer and on for NextPlayer, as Spawn2Player does.
        this.NextPlayer.GetComponent<PlayerCoin>().TurnOnCoin();
    }
}
