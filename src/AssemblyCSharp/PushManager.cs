/*
 * Connects the game to the Growthbeat and GrowthPush services as a singleton component.
 * AwakeSingleton initializes Growthbeat, requests a push device token and starts it. Start then
 * clears the badge, tracks a Launch event and sets device tags, and OnDisable stops Growthbeat.
 * The static Send methods log each call and record events or set tags through the GrowthPush
 * instance.
 */
using UnityEngine;
using System;

namespace Sentai
{
    class PushManager : Sentai.SingletonMonoBehaviour<Sentai.PushManager>
    {
        private static string APPLICATION_ID() { return "YOUR_GROWTHBEAT_APPLICATION_ID"; }
        private static string CREDENTIAL_ID() { return "YOUR_GROWTHBEAT_CREDENTIAL_ID"; }
        private static string SENDER_ID() { return "YOUR_PUSH_SENDER_ID"; }


        override protected void AwakeSingleton()
        {
            Debug.Log("Push Notification init");
            Growthbeat.GetInstance().Initialize(APPLICATION_ID(), CREDENTIAL_ID());
            // Debug builds register the token with the development environment and release builds
            // with production.
            GrowthPush.GetInstance().RequestDeviceToken(SENDER_ID(), Debug.isDebugBuild ? GrowthPush.Environment.DEVELOPMENT : GrowthPush.Environment.PRODUCTION);
            Growthbeat.GetInstance().Start();
        }

        void Start()
        {
            Debug.Log("Push Notification start");
            GrowthPush.GetInstance().ClearBadge();
            // Start already records Launch once, so a SendLaunchEvent call during startup records
            // it a second time.
            GrowthPush.GetInstance().TrackEvent("Launch");
            GrowthPush.GetInstance().SetDeviceTags();
        }

        void Update()
        {
        }

        void OnDisable()
        {
            Debug.Log("Push Notification stop");
            Growthbeat.GetInstance().Stop();
        }

        public static void SendLaunchEvent()
        {
            Debug.Log("Launch");
            GrowthPush.GetInstance().TrackEvent("Launch");
        }
        public static void SendLoginEvent()
        {
            Debug.Log("Login");
            GrowthPush.GetInstance().TrackEvent("Login");
        }

        public static void SendCreateAccountEvent()
        {
            Debug.Log("CreateAccount");
            GrowthPush.GetInstance().TrackEvent("CreateAccount");
        }

        public static void SendHeroPowerTag(int heroPower)
        {
            Debug.Log("HeroPower" + heroPower);
            // Tag values are strings, so integers are sent through ToString.
            GrowthPush.GetInstance().SetTag("HeroPower", heroPower.ToString());
        }

        public static void SendUidTag(int uid)
        {
            Debug.Log("UID" + uid);
            GrowthPush.GetInstance().SetTag("UID", uid.ToString());
        }

        public static void SendNotificationTag(bool on)
        {
            Debug.Log("Notification" + on);
            // The flag is stored as the tag value "ON" or "OFF".
            if (on)
            {
                GrowthPush.GetInstance().SetTag("PushNotification", "ON");
            }
            else
            {
                GrowthPush.GetInstance().SetTag("PushNotification", "OFF");
            }
             
        }
    }
}
