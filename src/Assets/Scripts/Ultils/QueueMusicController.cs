using UnityEngine;

// A queue of music clips; SoundMgr only lists them (QueueMusicList).
public class QueueMusicController : MonoBehaviour
{
}
