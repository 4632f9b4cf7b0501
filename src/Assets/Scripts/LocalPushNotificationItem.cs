/*
 * Pairs a notification type with title and body text IDs; LocalPushNotificationData holds an array
 * of these pairs as an asset created from the menu.
 */
using UnityEngine;

[System.Serializable]
public class LocalPushNotificationItem{
    public LocalPushNotificationType Type; 
    public string TitleTextID;
    public string BodyTextID;

}

[CreateAssetMenu]
public class LocalPushNotificationData : ScriptableObject{

    public LocalPushNotificationItem[] items;
}
