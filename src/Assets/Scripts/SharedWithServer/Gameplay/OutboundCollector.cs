/*
 * Calls Kill on any player, enemy or item whose collider enters this object's trigger.
 */
using UnityEngine;

public class OutboundCollector : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") || other.CompareTag("Enemy") || other.CompareTag("Item"))
        {
            other.gameObject.Kill();
        }
    }
}
