/*
 * Keeps a clock based on a time fetched once from a web server. IEnGetServerTime, run as a
 * coroutine, stores the fetched time in appStartTime, or the device's UTC time on error, and
 * stores the realtimeSinceStartup of that moment in timeLapsed. Every getter returns appStartTime
 * plus the seconds elapsed since then, and the UTC8 variants add eight hours. The first instance
 * persists across scene loads, and later copies destroy themselves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System;
//=============================================

public class ServerTimeGetter : MonoBehaviour
{
    private DateTime appStartTime;
    private float timeLapsed;

    public static ServerTimeGetter singleton { get; private set; }
    
    private string TIME_URL = "http://time-server.example/GetTime.php";
    public bool serverTimeReceived { get; private set; }

    void Awake()
    {
        InitialiseSingleton();
    }

    private void InitialiseSingleton()
    {
        if (singleton == null)
        {
            singleton = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (singleton != this)
        {
            Destroy(gameObject);
        }
    }

    //=================================================

    public DateTime GetCurrentDateTime()
    {
        // Example: if the time was fetched as 10:00:00 when realtimeSinceStartup was 5, this
        // returns 10:01:00 at 65. Before any fetch both fields hold defaults, so the result is
        // DateTime's minimum value plus the seconds since startup.
        DateTime result = appStartTime.AddSeconds(Time.realtimeSinceStartup - timeLapsed);
        return result;
    }

    //=================
    //======================================
    //FOR PH TIME
    //=============
    public DateTime GetCurrentDateTimeInUTC8()
    {
        DateTime result = appStartTime.AddSeconds(Time.realtimeSinceStartup - timeLapsed);
        result = result.AddHours(8);

        return result;
    }

    public string GetCurrentDateTimeInUTC8String()
    {
        DateTime result = appStartTime.AddSeconds(Time.realtimeSinceStartup - timeLapsed);

        //use 8 hours to get the philippine time
        result = result.AddHours(8);
        // Fields are not zero-padded, so a month of 3 prints as 3; the layout is the same six
        // slash-separated fields the fetch parses.
        string result1 = String.Format("{0}/{1}/{2}/{3}/{4}/{5}", result.Year, result.Month, result.Day, result.Hour, result.Minute, result.Second);

        return result1;
    }

    public long GetCurrentDateTimeInUTC8Long()
    {
        DateTime result = appStartTime.AddSeconds(Time.realtimeSinceStartup - timeLapsed);

        //use 8 hours to get the philippine time
        result = result.AddHours(8);
        return result.Ticks;
    }

    //=================

    public IEnumerator IEnGetServerTime(Action _onSuccess = null, Action _onFail = null)
    {
        serverTimeReceived = false;

        WWW serverUrl = new WWW(TIME_URL);
        yield return serverUrl;

        if (serverUrl.error != null)
        {
            appStartTime = DateTime.UtcNow;
            serverTimeReceived = false;
            if (_onFail != null) _onFail();
                
        }
        else
        {
            string serverTimeString = serverUrl.text;
            string[] ret = serverTimeString.Split('/');
            // The reply must be six slash-separated integers in year, month, day, hour, minute,
            // second order. A malformed reply throws here, so timeLapsed and the callbacks are not
            // reached.
            appStartTime = new DateTime(int.Parse(ret[0]), int.Parse(ret[1]), int.Parse(ret[2]), int.Parse(ret[3]), int.Parse(ret[4]), int.Parse(ret[5]));
            serverTimeReceived = true;
            if (_onSuccess != null) _onSuccess();
        }

        timeLapsed = Time.realtimeSinceStartup;
    }
}
