/*
 * Makes one crowd member sway on its z axis while idle and, after a successful shot, bounce its
 * first child up and down. BEGIN_STAGE returns it to idle and rolls a new material and delay.
 * Start caches the child and the rest and peak positions. The events set jumpSpeed to zero or to
 * 10, and Update chooses the sway branch or the bounce branch from that value.
 */
using UnityEngine;

public class Audience : MonoBehaviour
{
    private Transform childTransform;
    private MeshRenderer mesh;
    private Vector3 originalPos;
    private Vector3 highPos;
    private Vector3 currentTarget;
    /// <summary>
    /// Zero means idle; any positive value is the bounce speed in units per second.
    /// </summary>
    private float jumpSpeed;
    private float distanceTolerance;
    private float latency;

    // for idle animation
    private float idleAngleMax = 1f;
    private float idleAngleSpeed = 15;
    private float angle;

    // Start is called before the first frame update
    void Start()
    {
        childTransform = transform.GetChild(0);
        mesh = childTransform.GetComponent<MeshRenderer>();
        originalPos = childTransform.position;
        // The peak is 2.5 units above the child's world position at Start, and both ends stay
        // fixed in world space.
        highPos = originalPos + new Vector3(0, 2.5f, 0);
        currentTarget = originalPos;
        distanceTolerance = 0.2f;
        idleAngleSpeed += Random.Range(-0.5f, 0.5f);

        // add discrepancy + ClockWise/counterClockWise
        idleAngleSpeed *= (Random.Range(0, 2)*2 - 1);
        
    }

    private void OnEnable() 
    {
        GameEvent.BEGIN_STAGE += OnBeginStage;
        GameEvent.SHOOT_SUCCESS += OnShootSuccess;
    }

    private void OnDisable() 
    {
        GameEvent.BEGIN_STAGE -= OnBeginStage;
        GameEvent.SHOOT_SUCCESS -= OnShootSuccess;
    }

    private void Update() 
    {
        if (jumpSpeed <= 0f)
        {
            // PingPong gives a triangle wave 0→1→0 every two seconds. So angle*2-1 runs from -1 to
            // +1, the turn rate swings between minus and plus idleAngleSpeed, and the body rocks
            // one way and then back.
            angle = Mathf.PingPong(Time.time, idleAngleMax);
            transform.Rotate(0f, 0f, Time.deltaTime * idleAngleSpeed * ((angle * 2f) - 1f));
        }
        else 
        {
            transform.rotation = Quaternion.identity;
            if (Vector3.Distance(this.childTransform.position, this.currentTarget) > this.distanceTolerance) 
            {
                childTransform.position = Vector3.MoveTowards(childTransform.position, currentTarget, jumpSpeed * Time.deltaTime);
            }
            else 
            {
                // Within 0.2 units of an end the target flips, so the bounce repeats until
                // BEGIN_STAGE sets jumpSpeed back to 0.
                currentTarget = (currentTarget == highPos) ? originalPos : highPos;
            }
        }
    }

    private void OnBeginStage() 
    {
        // assign material && reset position
        childTransform.position = originalPos;
        int i = Random.Range(0, CrowdController.Instance.pickableMaterials.Length);
        mesh.sharedMaterial = CrowdController.Instance.pickableMaterials[i];
        currentTarget = originalPos;
        jumpSpeed = 0f;
        // Each member waits between 0 and 0.5 s before jumping, which staggers the crowd.
        latency = Random.Range(0f, 0.5f);
    }

    private void OnShootSuccess() 
    {
        Invoke("StartJumping", latency);
    }

    private void StartJumping() 
    {
        currentTarget = highPos;
        jumpSpeed = 10;
    }
}
