using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Persistent host for coroutines and notification calls. The first instance becomes Inst.
/// </summary>
public class CorutineInstance : MonoBehaviour {

    /// <summary>
    /// 獲取CorutineInstance的實體方法
    /// </summary>
    public static CorutineInstance Inst { get; private set; }

    /// <summary>
    /// 伺服器網址
    /// </summary>
    public string Server
    {
        get
        {
            // Release builds use one base URL and every other build symbol uses the other.
            if (GameMain.Inst.buildSymbol == GameMain.BuildSymbol.Release)
                return "http://www.game-studio.example/smithstory/";
            else
                return "http://203.0.113.82/smithstory/";
        }
    }

    /// <summary>
    /// 網路請求回呼函示
    /// </summary>
    /// <param name="data">資料字串</param>
    public delegate void OnRequestCallback(string data);
    
    /// <summary>
    /// 時間等待事件回呼函示
    /// </summary>
    public delegate void TimeWaitEventback();

    /// <summary>
    /// 網路請求回呼函示
    /// </summary>
    private OnRequestCallback onRequestCallback;

    /// <summary>
    /// 網路請求反作弊回呼函示
    /// </summary>
    private OnRequestCallback onBanCallback;

    /// <summary>
    /// 網路請求回呼函示
    /// </summary>
    private OnRequestCallback OnSendGetPlayerSaveDataBack;

    /// <summary>
    /// 網路請求回呼函示
    /// </summary>
    private OnRequestCallback onGetTimeCallback;

    private OnRequestCallback onGetInfoCallback;
    
    /// <summary>
    /// 時間等待事件回呼函示物件
    /// </summary>
    private TimeWaitEventback timeWaitEventback;

    private void Awake()
    {
        // Later instances do not replace Inst and are destroyed, so one is kept across scene loads.
        if (Inst == null) Inst = this;
        else { Destroy(gameObject); return; }

        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// 時間等待事件，只能進行一個
    /// </summary>
    /// <param name="evn">回呼函式</param>
    /// <param name="timeDelay">等待秒數</param>
    public void TimeWaitEvent(TimeWaitEventback evn, float timeDelay)
    {
        // There is one callback slot. A second call before the first delay ends overwrites it, so
        // both waits invoke the newer callback.
        timeWaitEventback = evn;
        StartCoroutine(TimeWait(timeDelay));
    }

    /// <summary>
    /// 等待時間的Coroutine
    /// </summary>
    /// <param name="timeDelay">等待秒數</param>
    private IEnumerator TimeWait(float timeDelay)
    {
        // WaitForSeconds uses scaled time, so a timeScale of 0 holds the callback back.
        yield return new WaitForSeconds(timeDelay);
        timeWaitEventback();
    }

    /// <summary>
    /// 推送訊息
    /// </summary>
    /// <param name="min"></param>
    public static void NotificationMessage(string message, int min, bool isRepeatDay)
    {
        // Local time plus min minutes, e.g. 30 at 10:00 gives 10:30.
        DateTime newDate = DateTime.Now;
        newDate = newDate.AddMinutes(min);
        NotificationMessage(message, newDate, isRepeatDay);
    }

    /// <summary>
    /// 推送訊息
    /// </summary>
    /// <param name="min"></param>
    public static void NotificationMessage(string key, string message, int min)
    {
        // This overload only logs the computed time and the key.
        DateTime newDate = DateTime.Now;
        newDate = newDate.AddMinutes(min);
        Debug.Log("本地推送 " + newDate.ToString() + "  key:" + key);
    }

    /// <summary>
    /// 推送訊息
    /// </summary>
    /// <param name="message">訊息字串</param>
    /// <param name="newDate">推送時間</param>
    /// <param name="isRepeatDay">是否每日重複</param>
    public static void NotificationMessage(string message, DateTime newDate, bool isRepeatDay)
    {
        UnityEngine.iOS.LocalNotification notification = new UnityEngine.iOS.LocalNotification();
        notification.fireDate = newDate;
        notification.alertBody = message;
        if (isRepeatDay) notification.repeatInterval = UnityEngine.iOS.CalendarUnit.Day;
        UnityEngine.iOS.NotificationServices.ScheduleLocalNotification(notification);
    }

    /// <summary>
    /// 清除訊息
    /// </summary>
    public static void CleanNotification()
    {
        UnityEngine.iOS.NotificationServices.CancelAllLocalNotifications();
        UnityEngine.iOS.NotificationServices.ClearLocalNotifications();
    }

    public static void CancelLocalNotification(string key)
    {
    }

    /// <summary>
    /// 產生亂數網址參數
    /// </summary>
    /// <returns>亂數網址參數字串</returns>
    private string RandomUrlParam()
    {
        // Random.Range with int bounds excludes the maximum, so p runs from 0 to 9999999 and
        // repeated requests get differing URLs.
        return "?p=" + UnityEngine.Random.Range(0, 10000000);
    }
}
