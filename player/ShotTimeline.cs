// Stands in for the shot's cinematic timeline, a Unity Timeline of the game's scene that is not among these scripts:
// once the shot has its outcome (goal or not) it plays for its length, then raises TIMELINE_DIRECTOR_STOP as the
// director's stop does in the game (PlayerController then celebrates a goal, or gives up after a post or a save).
using System.Collections;
using UnityEngine;

public class ShotTimeline : MonoBehaviour
{
    [SerializeField] float length = 1f;

    void OnEnable()
    {
        GameEvent.SHOOT_SUCCESS += Play;
        GameEvent.SHOOT_UNSUCCESS += Play;
    }

    void OnDisable()
    {
        GameEvent.SHOOT_SUCCESS -= Play;
        GameEvent.SHOOT_UNSUCCESS -= Play;
    }

    void Play()
    {
        StopAllCoroutines();
        StartCoroutine(Playing());
    }

    IEnumerator Playing()
    {
        yield return new WaitForSeconds(length);
        GameEvent.TIMELINE_DIRECTOR_STOP.Raise();
    }
}
