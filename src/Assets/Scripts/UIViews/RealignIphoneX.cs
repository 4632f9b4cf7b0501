/*
 * Moves this object onto the target transform's position when the loop wrapper reports an iPhone
 * X.
 */
using UnityEngine;
using GartaNix;

public class RealignIphoneX : MonoBehaviour {

    public RectTransform IPhoneXTargetTransform;

    void Awake () {
        if (Singleton<LoopWrapper>.Instance.IsIPhoneX) {
            transform.position = IPhoneXTargetTransform.position;
        }
    }
}
