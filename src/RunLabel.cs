/*
 * Counts a label up from one number to another in about ten steps, one step every 0.05 seconds,
 * then disables itself.
 */
using UnityEngine;

/// <summary>
/// 跑數值用
/// </summary>
public class RunLabel : MonoBehaviour
{
    public UILabel _label;
    public int From, To;
    private float Timer;
    public int DRate;
    public bool IsRunning;

    void Update()
    {
        if (IsRunning)
        {
            Timer += Time.deltaTime;
            if (Timer > 0.05f)
            {
                Timer = 0;
                From += DRate;

                _label.text = From.ToString();
                if (From >= To)
                {
					_label.text = To.ToString();
                    IsRunning = false;
                    this.enabled=false;
                }
            }
        }
    }

    public void Play(int f, int t)
    {
        this.enabled = true;
        IsRunning = true;
        Timer = 0;
        From = f;
        To = t;
        // E.g. Play(0, 95) gives a step of 9: 9, 18 … 90, then 99 passes 95 and the label snaps to
        // 95.
        DRate = Mathf.Max(1, (To - From) / 10);
    }
}
