/*
 * Tweens a UISlider's value by linear interpolation between from and to.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Tween/Tween Slider")]
public class TweenSlider : UITweener
{
    UISlider _slider;

    public UISlider slider { get { return _slider; } 
        private set { _slider = value; }
    }

    [Range(0, 1)]public float from;

    [Range(0, 1)]public float to = 1f;

    public float value
    {
        get
        {
            return _slider.value;
        }
        set
        {
            _slider.value = value;
        }
    }

    void Awake()
    {
        slider = GetComponent<UISlider>();
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        // Fetched again here when Awake has not yet cached it.
        if (slider == null)
            slider = GetComponent<UISlider>();

        slider.value = from * (1f - factor) + to * factor;
    }

    static public TweenSlider Begin(GameObject go, float duration, float value)
    {
        TweenSlider comp = UITweener.Begin<TweenSlider>(go, duration);
        // Starts from the slider's current position, so Begin(go, 0.5f, 1f) on a slider at 0.2
        // moves it from 0.2 to 1 over half a second.
        comp.from = comp.value;
        comp.to = value;

        // A zero or negative duration jumps straight to the end value and stops.
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }


}
