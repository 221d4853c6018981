/*
 * Shows the frame rate in a fixed screen corner label, recalculating it only once the shared
 * timePassed reaches the requested interval.
 */
using UnityEngine;

public class XGUI : XGUIAbstract
{
    private static float _interval;
    
    private XGUI()
    {
    }
    
    public static void xLabelFPS()
    {
        xLabelFPS(1);
    }
    
    public static void xLabelFPS(float interval)
    {
        _interval = interval;
        string s = calculateFPS();
        GUI.Label(new Rect(0, 0, 100, 50), s );
    }
        
    protected static string calculateFPS()
    {
        if (timePassed >= _interval) {
            // E.g. 180 frames since the last reset over a timePassed of 3.0 gives 60.00; the value
            // is kept until the next interval.
            float myFrameCount = (Time.frameCount - framesPassed) / timePassed ;
            
            //Reset numbers
            framesPassed = Time.frameCount;
            framesPerSecond = myFrameCount;

            //Last thing to do since this is used in "calculations"
            timePassed = 0;
            
        }
        return framesPerSecond.ToString("0.00");        
    }
}
