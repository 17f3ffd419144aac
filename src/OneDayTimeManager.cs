/*
 * Classifies TimeManager's current hour as day or night. Night wraps past midnight, from 20:00
 * through 05:59, so hour 5 is night, hour 6 is day and hour 20 is night again.
 */
using UnityEngine;

public class OneDayTimeManager
{
    private static OneDayTimeManager instance;

    public static OneDayTimeManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new OneDayTimeManager();
            }

            return instance;
        }
    }

    private const int NightStartHour = 20;
    private const int NightEndHour = 6;

    public bool IsDay()
    {
        var tmgr = CommonBratalia.TimeManager.Instance;
        var hour = tmgr.Now().Hour;
        if (hour >= NightStartHour || hour < NightEndHour)
        {
            // 夜
            return false;
        }
        else
        {
            // 昼
            return true;
        }
    }
}
