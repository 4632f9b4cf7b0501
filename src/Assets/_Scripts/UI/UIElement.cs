/*
 * Base class with empty virtual `Awake`, `Update` and `Start` for subclasses to override.
 * `UpdateLocalization` does nothing here.
 */
using UnityEngine;

public class UIElement : MonoBehaviour
{
    public virtual void Awake()
    {

    }

    public virtual void Update()
    {

    }

    public virtual void Start()
    {

    }

    public void UpdateLocalization()
    {
        
    }
}
