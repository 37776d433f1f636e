/*
 * Reads the battery charge as a percentage on Android through the Java bridge. Returns 0 on any
 * other platform or when any step throws.
 */
using UnityEngine;

//バッテリー残量の取得
public class CheckBattery
{

    public static float GetBatteryLevel()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            try
            {
                using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    if (unityPlayer != null)
                    {
                        using (AndroidJavaObject context = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                        {
                            if (context != null)
                            {
                                using (AndroidJavaObject intent_filter = new AndroidJavaObject("android.content.IntentFilter", "android.intent.action.BATTERY_CHANGED"))
                                {
                                    // Registering with a null receiver returns the current sticky
                                    // battery intent without subscribing to later changes.
                                    using (AndroidJavaObject intent = context.Call<AndroidJavaObject>("registerReceiver", null, intent_filter))
                                    {
                                        int level = intent.Call<int>("getIntExtra", "level", -1);
                                        int scale = intent.Call<int>("getIntExtra", "scale", -1);

                                        // When the intent lacks level or scale, 50 is returned
                                        // instead. Otherwise level 45 with scale 100 gives (45 /
                                        // 100) * 100 = 45.
                                        if (level == -1 || scale == -1)
                                        {
                                            return 50.0f;
                                        }

                                        return ((float)level / (float)scale) * 100.0f;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        return 0.0f;
    }
}
