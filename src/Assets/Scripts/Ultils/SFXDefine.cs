/*
 * Asset table linking sound IDs to SFXData assets; SoundMgr searches it by ID and uses the first
 * matching entry.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SoundDefine {
    [System.Serializable]
    public class SoundMapping {
        public SFXData data;
        public ID id;
    }

    [CreateAssetMenu()]
    public class SFXDefine : ScriptableObject {
        public List<SoundMapping> soundMappingList;
    }
}
