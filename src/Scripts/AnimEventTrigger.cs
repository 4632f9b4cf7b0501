/*
 * Relays an animation event by raising the celebration-screenshot game event.
 */
using UnityEngine;

public class AnimEventTrigger : MonoBehaviour
{
	public void TriggerScreenShotWhenCelebratation()
    {
        GameEvent.SCREENSHOT_WHEN_CELEBRATATION.Raise();
    }
}
