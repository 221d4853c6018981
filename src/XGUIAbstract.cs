/*
 * Holds the frame-rate state shared by the GUI helpers.
 */
using UnityEngine;

public abstract class XGUIAbstract
{
    protected static float framesPerSecond;
    protected static int framesPassed;
    private static float _timePassed;
    private static System.Nullable<float> _fixedDeltaTime;
    
    protected static float fixedDeltaTime { get {
        if (!_fixedDeltaTime.HasValue) {
            _fixedDeltaTime = Time.fixedDeltaTime;
        }
        return (float)_fixedDeltaTime;
    }}
    
    public static float timePassed { get { return _timePassed; } 
        
        // Any nonzero assignment adds one fixed step instead of storing the value, so timePassed++
        // each FixedUpdate with a 0.02 step reaches 1.0 after 50 calls; assigning 0 resets it.
        set { _timePassed = (value != 0) ? (_timePassed + fixedDeltaTime) : (0f);  }
    }
}
