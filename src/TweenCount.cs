/*
 * Tweens an integer label toward queued target values, each run starting from whatever the label
 * currently shows. When a run finishes it pulls the next queued target before raising
 * OnCompleteEvent, so queued scores play one after another.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

[AddComponentMenu("NGUI/Tween/Tween Count")]
public class TweenCount : UITweener
{
    public UILabel uiText;
    public float from;
    public float to;

    private bool isFinish;
    private Queue<int> scoreQueue = new Queue<int>();

    #region Complete
    	
    public delegate void OnCompleteHandler();

    public event OnCompleteHandler OnCompleteEvent;

    #endregion Complete

    #region Property

    public float value
    {
        get
        {
            if (uiText != null)
            {
                // Reads the number back from the label text, so the text must be a plain integer
                // for Reset to work.
                return int.Parse(uiText.text);
            }
            return 0f;
        }
        set
        {
            if (uiText != null)
            {
                uiText.text = ((int)value).ToString();        
            }
        }
    }

    public int score
    {
        get{return (int)to; }
    }

    #endregion Property

    #region SetFunction

    /// <summary>
    /// 初始化數值
    /// </summary>
    public void Init()
    {
        from = 0;
        to = 0;
        value = 0;
        isFinish = false;
        scoreQueue.Clear();
    }

    /// <summary>
    /// 從佇列讀取下一個計分
    /// </summary>
    public void Reset()
    {
        // With the queue empty, from and to both become the shown value, so the count rests there.
        from = value;
        if (scoreQueue.Count > 0)
        {
            to = scoreQueue.Dequeue();
            ResetToBeginning();
            enabled = true;

        }
        else to = value;
    }

    public void AddCount(int count)
    {
        scoreQueue.Enqueue(count);
        // Before the first run has finished, targets only queue; once isFinish is true, each add
        // restarts the tween from the shown value.
        if (isFinish) 
            Reset();
    }

    #endregion SetFunction

    protected override void OnUpdate(float factor, bool isFinished)
    {
        // E.g. from 0 to 100 at factor 0.25 shows 25.
        value = from * (1f - factor) + to * factor;
        
        if (isFinished)
        {
            isFinish = isFinished;
            Reset();
            OnCompleteHandler handler = OnCompleteEvent;
            if (handler != null)
                handler();
        }

    }

    static public TweenCount Begin(GameObject go, float duration)
    {
        TweenCount comp = UITweener.Begin<TweenCount>(go, duration);

        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}
