/*
 * A static publish/subscribe hub keyed by event name strings. Listeners register per name, and
 * Notify calls Handle on each registered listener in registration order, synchronously, with a new
 * NotificationData for each call. The registry is shared process-wide and keeps no history, so a
 * listener only receives notifications sent after it registered. NotificationType holds the name
 * constants used as keys.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ETModel
{
    public class NotificationManager
    {
        private static Dictionary<string, List<INotificationListener>> All = new Dictionary<string, List<INotificationListener>>();
        
        public static void Regist(string eventName, INotificationListener listener)
        {
            // Duplicates are not checked: registering the same listener twice under one name makes
            // Notify call it twice.
            if(All.ContainsKey(eventName))
            {
                All[eventName].Add(listener);
            }
            else
            {
                All.Add(eventName, new List<INotificationListener>()
                {
                    listener
                });
            }
        }

        public static void UnRegist(string eventName, INotificationListener listener)
        {
            if(All.ContainsKey(eventName))
            {
                var list = All[eventName];
                list.Remove(listener);
                // Remove deletes only the first match. Removing the last listener drops the key,
                // so a later Notify for that name just logs the missing-event message.
                if(list.Count == 0)
                {
                    All.Remove(eventName);
                }
            }
            else
            {
                Debug.Log("There is no event named " + eventName);
            }
        }

        public static void Notify(string eventName, object content = null, string contentType = "")
        {
            if (All.ContainsKey(eventName))
            {
                var list = All[eventName];
                // Handle must not register or unregister listeners for this same event name, since
                // this list is being enumerated and List<T> throws when modified during a foreach.
                foreach(INotificationListener listener in list)
                {
                    listener.Handle(new NotificationData()
                    {
                        Type = eventName,
                        ContentType = contentType,
                        Content = content
                    });
                }
            }
            else
            {
                Debug.Log("There is no event named " + eventName);
            }
        }
    }
    public class NotificationData
    {
        public string Type;
        public string ContentType;
        public object Content;
    }
    public interface INotificationListener
    {
        void Handle(NotificationData data);
    }
    /// <summary>
    /// The values are plain strings, and two constants with the same text would share one listener
    /// list.
    /// </summary>
    public class NotificationType
    {
        public const string App_Start = "NotificationType_App_Start";
        public const string App_End = "NotificationType_App_End";

        public const string Lobby_Start = "NotificationType_Lobby_Start";
        public const string Lobby_End = "NotificationType_Lobby_End";

        public const string Game_Start = "NotificationType_Game_Start";
        public const string Game_End = "NotificationType_Game_End";
        public const string Game_Stop = "NotificationType_Game_Stop";
        public const string Game_Pause = "NotificationType_Game_Pause";
        public const string Game_Resume = "NotificationType_Game_Resume";
        public const string Game_Continue = "NotificationType_Game_Continue";

        public const string Player_Change_Score = "NotificationType_Player_Change_Score";
        public const string Player_Change_Gold = "NotificationType_Player_Change_Gold";
    }
}
