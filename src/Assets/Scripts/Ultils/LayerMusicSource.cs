using UnityEngine;

// A layer of the in-game music; SoundMgr only lists them (LayerMusicSourceList).
public class LayerMusicSource : MonoBehaviour
{
}
