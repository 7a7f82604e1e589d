/*
 * The notification hook only writes the received message to the Unity log; Init and
 * ScheduleLocalNotification have empty bodies and do nothing when called.
 */
using System.Collections.Generic;

using UnityEngine;

namespace TTB.Services
{
    public class NotificationService
    {
        public NotificationService()
        {

        }

        public void Init(string appId, string googleProjectId = null)
        {
        }

        private static void OnNotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive)
        {
            Debug.Log("recevie notification: " + message);
        }

        public void ScheduleLocalNotification()
        {
        }
    }
}
