/*
 * Startup entry point. Awake silences Unity's logger, then Start starts the loading-time timer,
 * boots LoopAppUnity with 0.05f and loads the save, in that order.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using GartaNix;

public class LoopStartUp : MonoBehaviour
{
    private void Awake()
    {
        Debug.unityLogger.filterLogType = LogType.Exception;
        Debug.unityLogger.logEnabled = false;
    }

    private void Start()
    {
        LoadingTimesTracking.StartTimer();
        // Init LoopAppUnity now
        LoopAppUnity loopApp = MonoSingleton<LoopAppUnity>.Instance;
        loopApp.Boot(0.05f);
        GameSaveMgr.Instance.LoadSave();
    }

    private void Update()
    {

    }
}
