using UnityEngine;

namespace GartaNix
{
    // Component singleton: its GameObject is created on first use and kept across scene loads.
    public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T s_instance;

        public static T Instance
        {
            get
            {
                if (s_instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    s_instance = go.AddComponent<T>();
                    DontDestroyOnLoad(go);
                }
                return s_instance;
            }
        }
    }
}
