/*
 * Draws a frame-rate label averaged over three seconds, counting time in fixed steps.
 */
using UnityEngine;

public class SimpleFPSCal : MonoBehaviour
{
    public void OnGUI()
    {
        XGUI.xLabelFPS(3);
    }

    public void FixedUpdate()
    {
        XGUIAbstract.timePassed++;
    }
}
