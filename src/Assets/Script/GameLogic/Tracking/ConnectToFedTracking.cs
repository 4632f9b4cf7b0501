/*
 * Reports the outcome of connecting to Fed services as one tracking event, with a static status
 * that suppresses repeat reports. RegisterSuccess resets the status and hands Track to LoopWrapper
 * as the connect callback. RegisterFailure marks the status WAITING and schedules Track(1) through
 * JobScheduler with a delay value of 60.
 */
using System;
using GartaNix;
using UnityEngine;

public class ConnectToFedTracking
{
    public static ConnectToFedStatus status;
    static Action<int> fx;
    static Action fy;
    
    public static void RegisterSuccess()
    {
        status = ConnectToFedStatus.NONE;
        GartaNix.Singleton<LoopWrapper>.Instance.RegisterConnectToFedCallback(Track);
    }
    
    public static void RegisterFailure()
    {
        status = ConnectToFedStatus.WAITING;
        JobScheduler.AddJobs(() => Track(1), 60);
    }
    
    public static void Track(int result)
    {
        Debug.Log("ConnectToFedTracking result = " + result);
        LoopWrapper.TrackingEvent tev = GartaNix.Singleton<LoopWrapper>.Instance.CreateTrackingEvent((int)TrackingEvents.TRACKING_EVENTS.TRACKING_EVENTS_CONNECT_TO_FED_SERVICES);
        if (result == 0)
        {
            // A result of 0 is success and is reported once; a later success while status is
            // already SUCCESS returns without sending.
            if (status == ConnectToFedStatus.SUCCESS) return;
            status = ConnectToFedStatus.SUCCESS;
            
            tev.AddParameter("interaction_result", (int)TrackingEvents.TRACKING_INTERACTION_RESULT.TRACKING_INTERACTION_RESULT_SUCCESS);
        }
        else
        {
            // A result of -1 skips the guard and always reports failure, even after SUCCESS. Any
            // other non-zero result is dropped once status is SUCCESS or FAILURE, so the delayed
            // Track(1) sends nothing if a final result already came in.
            if (result != -1)
            {
                if (status == ConnectToFedStatus.SUCCESS || status == ConnectToFedStatus.FAILURE) return;
            }
            status = ConnectToFedStatus.FAILURE;
            
            tev.AddParameter("interaction_result", (int)TrackingEvents.TRACKING_INTERACTION_RESULT.TRACKING_INTERACTION_RESULT_FAILURE);
        }
        
        tev.Send();
    }
    
    public enum ConnectToFedStatus
    {
        NONE,
        WAITING,
        SUCCESS,
        FAILURE
    }
}
