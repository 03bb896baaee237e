// Stand-in for the device's local notifications (LocalNotification): prints what would be scheduled.
using UnityEngine;

public static class LocalNotification
{
    // ModelNotification: id, delay in seconds, title, text.
    public static void SendNotification(int id, long delay, string title, string message)
    {
        Debug.Log("[LocalNotification] #" + id + " in " + delay + " s: " + title + " - " + message);
    }
}
