/*
 * Holds inspector references to a debug panel and an array of grouped objects, with no behaviour
 * of its own.
 */
using UnityEngine;

public class CheatMenu : MonoBehaviour
{
    public GameObject debugPanel;
    public GameObject[] groupObjects;
}
