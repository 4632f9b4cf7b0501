/*
 * Moves a UI element from a start point to an end point over a set time, along a quadratic curve
 * or a straight line. One of the SetPoints overloads fixes the path, or Fly derives one itself,
 * finding the target by name if no transform is assigned. Fly then arms the per-frame movement in
 * Update. When time runs out, an optional end animation plays and the object waits for its
 * particles to finish. It then hides itself and returns to the position it had in Awake, ready to
 * fly again.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FlyingUIElement : MonoBehaviour {

    public Animator m_animator;

    public string m_startAnimName;
    public string m_loopAnimName;
    public string m_endAnimName;

    public bool isRotate = false;
    public bool isScale = false;

    public string EndTranformName;
    public Transform startTransform;
    public Transform endTransform;

    private Vector3 defaultPosition;
    private Action m_callback;

    private Vector3 startPoint;
    private Vector3 controlStartPoint;
    private Vector3 controlEndPoint;
    private Vector3 endPoint;

    private bool isFlying;
    private bool isEnd;
    private bool isSetPoints;
    public bool isCurve = true;
    public float time = 1f;

    public MinMaxFloat randomRangeValueX;
    public MinMaxFloat randomRangeValueY;

    private float currentTime;

    private Action endAction;

    public ParticleSystem m_pSystem;

    /// <summary>
    /// Quadratic Bezier from startPoint through controlStartPoint to endPoint. It expands to (1-t)
    /// squared times start plus 2t(1-t) times control plus t squared times end, so t = 0.5 gives
    /// 0.25 start + 0.5 control + 0.25 end.
    /// </summary>
    private Vector3 SimpleBezier (float t) {
        var one = 1.0f - t;
        var startAttraction = one * (one * startPoint + t * controlStartPoint);
        var endAttraction = t * (one * controlStartPoint + t * endPoint);
        return startAttraction + endAttraction;
    }

    void Awake () {
        // Remembered once so Reset can send the element back here after each flight.
        defaultPosition = transform.position;
    }

    public void SetPoints (Vector3 start, Vector3 controlPointStart, Vector3 controlPointEnd, Vector3 end, bool setRandomLittle) {
        this.startPoint = start;

        // Shifts each control point sideways by a random whole-number offset so repeated flights
        // do not overlap exactly.
        controlPointStart.x += UnityEngine.Random.Range (-2, 2);
        this.controlStartPoint = controlPointStart;

        controlPointEnd.x += UnityEngine.Random.Range (-2, 2);
        this.controlEndPoint = controlPointEnd;
        
        this.endPoint = end;

        isSetPoints = true;
    }

    public void SetPoints (Vector3 startPoint, Vector3 endPoint) {
        this.startPoint = startPoint;
        this.endPoint = endPoint;
        // The control point sits 70 percent of the way to the end, then is pushed up to 5 units
        // left and down, bending the path near its end.
        controlStartPoint = startPoint + (endPoint - startPoint) * 0.7f;
        controlStartPoint.x += UnityEngine.Random.Range (0f, -5);
        controlStartPoint.y += UnityEngine.Random.Range (-5f, 0);
        isSetPoints = true;
    }

    public void SetPoints (Vector3 endPoint) {
        startPoint = transform.position;
        this.endPoint = endPoint;
        // The control point starts at the midpoint and is jittered by up to 2 units each way on x
        // and y.
        controlStartPoint = startPoint + (endPoint - startPoint) / 2f;
        controlStartPoint.x += UnityEngine.Random.Range (-2f, 2f);
        controlStartPoint.y += UnityEngine.Random.Range (-2f, 2f);
        isSetPoints = true;
    }

    public void Fly (float delayTime, float flyingTime, System.Action callback = null) {
        // The object is activated before the coroutine starts because Unity cannot run coroutines
        // on an inactive object. The delay uses real time, so Time.timeScale does not affect it.
        gameObject.SetActive (true);
        StartCoroutine (FlyDelay (delayTime, flyingTime, callback));
    }

    IEnumerator FlyDelay (float timeDelay, float flyingTime, System.Action callback) {
        yield return new WaitForSecondsRealtime (timeDelay);
        Fly (flyingTime, callback);
    }

    public void Fly (float flyTime = 1f, System.Action callback = null) {
        gameObject.SetActive (true);
        // If the source element is hidden, the flight is cancelled and the element is parked at
        // the source position instead.
        if (startTransform != null && !startTransform.gameObject.activeSelf) {
            gameObject.SetActive (false);
            transform.position = startTransform.position;
            return;
        }

        // Without an assigned target, the end is searched for by name, and if it is not found the
        // element hides and does not fly. A target found this way also overrides endPoint.
        if (endTransform == null) {
            var endObject = GameObject.Find (EndTranformName);
            if (endObject == null) {
                gameObject.SetActive (false);
                return;
            } else {
                endTransform = endObject.transform;
                endPoint = endTransform.position;
            }
        }

        if (!isSetPoints) {
            Debug.Log ("FlyingUIElement isn't set startPoint");
            startPoint = transform.position;
            endPoint = endTransform.position;

            // Default path: the control point is placed half the distance behind the start, away
            // from the target, so the curve first swings backwards before heading to the end. A
            // random offset from the configured ranges is then added.
            controlStartPoint = startPoint - (endPoint - startPoint) / 2f;
            controlStartPoint.x += UnityEngine.Random.Range (randomRangeValueX.minValue, randomRangeValueX.maxValue);
            controlStartPoint.y += UnityEngine.Random.Range (randomRangeValueY.minValue, randomRangeValueY.maxValue);
        }

        isFlying = true;
        currentTime = 0f;
        // Calling Fly again restarts the flight from time zero and replaces any pending callback.
        time = flyTime;
        gameObject.SetActive (true);
        m_callback = callback;
    }

    private Vector3 CurveFly (float progress) {
        return SimpleBezier (progress);
    }
    private Vector3 StraightFly (float progress) {
        return startPoint + (endPoint - startPoint) * progress;
    }

    void Update () {
        if (isFlying) {
            float deltaTime = Time.deltaTime;
            currentTime += Time.deltaTime;
            // Clamping makes currentTime reach time exactly, which the equality check below needs
            // in order to finish.
            currentTime = Mathf.Min (time, currentTime);
            var progress = currentTime / time;
            transform.position = isCurve ? CurveFly (progress) : StraightFly (progress);
            if (isScale) {
                // Scale shrinks as 1 - progress, floored at 0.2, and stops updating at 80 percent
                // progress, so it ends near 0.2; at progress 0.5 the scale is 0.5.
                if (progress < 0.8f) {
                    transform.localScale = Vector3.one * Mathf.Max (1f - progress, 0.2f);
                }

            }

            if (isRotate) {
                // Each frame rotates by its share of 360 degrees, giving one full turn over the
                // flight.
                transform.Rotate (Vector3.forward, deltaTime / time * 360f);
            }

            // The callback fires once, just before arrival, and is cleared so later frames do not
            // repeat it.
            if (progress > 0.99f && m_callback != null) {
                m_callback ();
                m_callback = null;
            }
            if (currentTime == time) {
                isFlying = false;

                // With an animator, the end animation gets half a second before EndLife; otherwise
                // the end phase starts at once.
                if (m_animator != null) {
                    m_animator.enabled = true;
                    m_animator.Play(m_endAnimName);
                    Invoke("EndLife", 0.5f);
                }
                else
                {
                    EndLife();
                }
            }
        }

        if (isEnd) {
            // Hiding waits until any attached particle system has no live particles, so trails
            // finish before the element disappears and is reset.
            if (m_pSystem == null || m_pSystem.particleCount < 1)
            {
                gameObject.SetActive(false);
                Reset();
            }
        }
    }

    public void EndLife()
    {
        isEnd = true;
    }

    private void Reset () {
        transform.position = defaultPosition;

        isFlying = false;
        currentTime = 0;
        isEnd = false;
    }

}
