/*
 * Tells whether more than 86400 seconds, one day, have passed since an event's stored trigger
 * time. It can also store the current Unix time for that event; both read and write through
 * GameDataRepository keyed by the event.
 */
using System;
using UnityEngine;

public class EventScheduler<T>
{
    public static bool DidPassedOneDayFromLastTimeTriggered(T TriggerEvent)
    {
        double currentTime = GetCurrentTimeInSeconds();
        float timeOfTriggering = GameDataRepository<T>.GetFloat(TriggerEvent);
        return (currentTime - timeOfTriggering) > 86400;
    }
    
    public static void SaveEventTimeUsed(T TriggerEvent)
    {
        var currentTime = GetCurrentTimeInSeconds();
        // The seconds are stored as a float, which keeps only about 7 significant digits.
        GameDataRepository<T>.SaveFloat(TriggerEvent, (float) currentTime);
    }

    private static double GetCurrentTimeInSeconds()
    {
        var startDate = new DateTime(1970, 1,1,0,0,0,DateTimeKind.Utc) ;
        return (DateTime.UtcNow - startDate).TotalSeconds;
    }
}
