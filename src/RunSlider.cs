/*
 * Declares slider and label references and counters for an experience display, but holds no
 * behaviour.
 */
using UnityEngine;
public class RunSlider : MonoBehaviour
{
	
	public bool IsRuning;
	private float Timer;
    private uint NextExp;
    private int CurExp, GetExp;
    public UISlider _slide;
    public UILabel _label;
    private ushort FakeLv;
    private int DRate;

    void Awake()
    {
    }
}
