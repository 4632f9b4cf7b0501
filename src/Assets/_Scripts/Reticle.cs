/*
 * Moves a sprite reticle along a path of waypoints during the shoot phase and tints it by whether
 * it sits inside an unsafe rectangle. Stage settings arrive through STAGE_CHANGE and overwrite the
 * serialized speeds, sizes and center. SHOOT_PHASE_START rebuilds the scaled path and starts the
 * movement coroutine. INPUT_SHOOT freezes the reticle. BEGIN_STAGE and GAME_REVIVE re-enable
 * movement. Run only moves the reticle while canMove is true, so a Reset must come between a
 * Freeze and the next Run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Reticle : MonoBehaviour
{
    [SerializeField]
    private List<ReticleWayPoint> wayPoints;
    [SerializeField]
    private Transform TopCorner;
    public Vector3 RecticleCenter;
    [SerializeField]
    private Vector2 ReticleMoveArea;
    [SerializeField]
    private float ReticleSpeedWhenRandom;
    [SerializeField]
    private float ReticleSpeedWhenToTopCorner;
    [SerializeField]
    private float minTimeBeforeGoToTopCorner;
    [SerializeField]
    private float maxTimeBeforeGoToTopCorner;
    [SerializeField]
    private float minTimeStayInTopCorner;
    [SerializeField]
    private float maxTimeStayInTopCorner;

    [SerializeField]
    private MinMaxFloat reticleSpeedInWaypoint;

    [SerializeField]
    private float reticleAccelerateInWaypoint;

    [SerializeField]
    private float wayPointsScale = 1;

    [SerializeField]
    private float UnSafeRectWidth = 8;

    [SerializeField]
    private float UnSafeRectHeight = 5;

    [SerializeField]
    private Color safeColor = Color.green;
    [SerializeField]
    private Color unsafeColor = Color.red;

    /// <summary>
    /// Area around x = 0 reaching from y = 0 up to its height; IsSafe reports false while the
    /// reticle is inside it.
    /// </summary>
    private MyRect UnsafeRect;

    [SerializeField]
    private SpriteRenderer myRenderer;
    private float defaultReticleZ;


    private float randomSeed;
    private float cacheTime;

    private bool canMove = true;

    private void Awake()
    {
        UnsafeRect = new MyRect();
        // Built here so IsSafe has bounds before any stage settings are loaded.
        UnsafeRect.UpdateRect(UnSafeRectWidth, UnSafeRectHeight, transform.position.z);
        myRenderer = GetComponent<SpriteRenderer>();
        myRenderer.enabled = false;

        // Requires at least one waypoint; the first one is also the anchor that SetupWaypoints
        // scales the others around.
        transform.position = wayPoints[0].point;
        RecticleCenter = transform.position;
        defaultReticleZ = RecticleCenter.z;

        GameEvent.STAGE_CHANGE += LoadSetting;
    }

    private void LoadSetting(StageData stageData)
    {

        ReticleSpeedWhenRandom = stageData.ReticleSpeedWhenRandom;
        ReticleSpeedWhenToTopCorner = stageData.ReticleSpeedWhenToTopCorner;
        minTimeBeforeGoToTopCorner = stageData.MinTimeBeforeTopCorner;
        maxTimeBeforeGoToTopCorner = stageData.MaxTimeBeforeTopCorner;
        minTimeStayInTopCorner = stageData.MinTimeOnTopCorner;
        maxTimeStayInTopCorner = stageData.MaxTimeOnTopCorner;

        ReticleMoveArea = stageData.ReticleMoveArea;
        RecticleCenter = stageData.ReticleCenter;
        reticleSpeedInWaypoint = stageData.ReticleSpeed;
        reticleAccelerateInWaypoint = stageData.ReticleAccelerate;
        wayPointsScale = stageData.WaypointsScale;

        // The stage center is taken as an offset in depth, so the reticle keeps the z it was
        // placed at in the scene.
        RecticleCenter.z += defaultReticleZ;

        UnSafeRectWidth = stageData.UnSafeRectWidth;
        UnSafeRectHeight = stageData.UnSafeRectHeight;
        if (PlayerManager.Instance.Skill == PlayerSkill.EXTRA_SCORE_CHANCE_1)
        {
            // Shrinks both sides by the skill fraction; for example, a width of 8 with a fraction
            // of 0.25 becomes 6.
            UnSafeRectWidth *= (1 - GameSetting.Instance.ExtraScoreChance_Lvl_1);
            UnSafeRectHeight *= (1 - GameSetting.Instance.ExtraScoreChance_Lvl_1);
        }
        UnsafeRect.UpdateRect(UnSafeRectWidth, UnSafeRectHeight, transform.position.z);
    }
    /// <summary>
    /// Clearing coroutines and restoring canMove lets the next Run start a fresh pass from distance
    /// zero.
    /// </summary>
    private void Reset()
    {
        StopAllCoroutines();
        canMove = true;
    }

    private void OnEnable()
    {
        GameEvent.INPUT_SHOOT += Freeze;
        GameEvent.SHOOT_PHASE_START += Run;
        GameEvent.BEGIN_STAGE += Reset;
        GameEvent.GAME_REVIVE += Reset;
    }

    private void OnDisable()
    {
        GameEvent.INPUT_SHOOT -= Freeze;
        GameEvent.SHOOT_PHASE_START -= Run;
        GameEvent.BEGIN_STAGE -= Reset;
        GameEvent.GAME_REVIVE -= Reset;
        StopAllCoroutines();
    }

    /// <summary>
    /// Setting canMove to false also ends the RunningWaypoints loop on its next check.
    /// </summary>
    void Freeze()
    {
        StopAllCoroutines();
        canMove = false;
    }

    Vector3 GetRandomPosition()
    {
        Vector3 retVal = RecticleCenter;
        Vector2 size = ReticleMoveArea;

        // Advancing the sample position by speed times frame time makes the noise drift faster at
        // higher speeds.
        cacheTime += Time.deltaTime * ReticleSpeedWhenRandom;

        // Perlin noise of about 0 to 1 is mapped to the range -size to +size; for example, noise
        // 0.75 with size.x 2 gives +1.
        retVal.x += (Mathf.PerlinNoise(cacheTime + randomSeed, randomSeed) * size.x * 2 - size.x);
        retVal.y += (Mathf.PerlinNoise(randomSeed, cacheTime + randomSeed) * size.y * 2 - size.y);
        return retVal;
    }

    void SetupWaypoints()
    {
        wayPointsList = new List<Vector3>();
        foreach (ReticleWayPoint point in wayPoints)
        {
            wayPointsList.Add(point.point);
        }

        // Scales each point's offset from the first point; for example, first (0,0), point (2,1),
        // scale 1.5 gives (3,1.5). Points that end below y = 0 are lifted onto it.
        for (int i = 1; i < wayPointsList.Count; i++)
        {
            Vector3 outlineVector = wayPointsList[i] - wayPointsList[0];
            wayPointsList[i] = wayPointsList[0] + outlineVector * wayPointsScale;
            if (wayPointsList[i].y < 0)
            {
                Vector3 vector = wayPointsList[i];
                vector.y = 0;
                wayPointsList[i] = vector;
            }
        }

        // Holds one segment length per pair of neighbouring points, so it has one entry fewer than
        // wayPointsList.
        waypointPath = new List<float>();
        for (int i = 0; i < wayPointsList.Count - 1; i++)
        {
            float distance = (wayPointsList[i] - wayPointsList[i + 1]).magnitude;
            waypointPath.Add(distance);
        }
    }

    private List<Vector3> wayPointsList;
    private List<float> waypointPath;

    void Run()
    {
        myRenderer.enabled = false;
        SetupWaypoints();
        StartCoroutine(RunningWaypoints());
    }

    IEnumerator RunningWaypoints()
    {
        float time = 0;
        // Speed starts at the minimum, grows by the acceleration each second and is capped at the
        // maximum.
        float speed = reticleSpeedInWaypoint.minValue;
        while (canMove)
        {
            time += Time.deltaTime;
            speed += Time.deltaTime * reticleAccelerateInWaypoint; // de tang toc do
            speed = Mathf.Min(speed, reticleSpeedInWaypoint.maxValue);
            // The distance along the path is the current speed times the total elapsed time.
            transform.position = GetWaypointPosition(speed * time);
            myRenderer.color = IsSafe() ? safeColor : unsafeColor;
            yield return null;
        }
    }

    /// <summary>
    /// Adds up segment lengths until the running sum passes the distance, then interpolates inside
    /// that segment. For example, with lengths 3 and 4, a distance of 5 falls in the second segment
    /// at t = (5-3)/4 = 0.5. Distances beyond the path's length return the last point, so the
    /// reticle stays there.
    /// </summary>
    private Vector3 GetWaypointPosition(float currentDistance)
    {
        float totalDistance = 0;
        for (int i = 0; i < waypointPath.Count; i++)
        {
            float subDistance = totalDistance + waypointPath[i];
            if (currentDistance < subDistance)
            {
                Vector3 startPoint = wayPointsList[i];
                Vector3 endPoint = wayPointsList[i + 1];
                return Vector3.Lerp(startPoint, endPoint, (currentDistance - totalDistance) / waypointPath[i]);
            }

            totalDistance = subDistance;
        }

        return wayPointsList[wayPointsList.Count - 1];
    }

    /// <summary>
    /// Super mode is always safe. Otherwise only x and y are tested, with inclusive edges.
    /// </summary>
    public bool IsSafe()
    {
        if (GameManager.Instance.IsInSuperMode)
        {
            return true;
        }
        Vector3 reticle = transform.position;
        if (reticle.x >= UnsafeRect.TopLeft.x &&
            reticle.x <= UnsafeRect.TopRight.x &&
            reticle.y >= UnsafeRect.BotLeft.y &&
            reticle.y <= UnsafeRect.TopLeft.y
        )
        {
            return false;
        }
        return true;
    }
    private void OnDrawGizmos()
    {
        
    }

    private class MyRect
    {
        public Vector3 TopLeft, TopRight, BotLeft, BotRight;

        /// <summary>
        /// For example, a width of 8 and a height of 5 span x from -4 to 4 and y from 0 to 5.
        /// </summary>
        public void UpdateRect(float width, float height, float z)
        {
            TopLeft = new Vector3(-width / 2, height, z);
            TopRight = new Vector3(width / 2, height, z);
            BotLeft = new Vector3(-width / 2, 0, z);
            BotRight = new Vector3(width / 2, 0, z);
        }
    }
}
