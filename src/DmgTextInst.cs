/*
 * Drives a pooled floating text. Show resets the timer, replays the alpha, position and scale
 * tweens and places the label. DoUpdate is driven from outside with the cached frame time and
 * hides the object once 2 seconds pass.
 */
using UnityEngine;

public class DmgTextInst : MonoBehaviour {

	float Timer;
	public TweenAlpha _ta;
	public TweenPosition _tp;
	public TweenScale _ts;
	public UILabel _label;
	public Transform _inst;
	public GameObject _obj;
	
	public bool IsActive
	{
		get { return _obj.activeSelf; }
	}
	
	public void Wake()
	{
		
	}
	
	public void DoUpdate()
	{
		Timer += GameMain.CacheDeltaTime;
		
		if(IsActive && Timer > 2f)
		{
			_obj.SetActive(false);
		}
	}
	
	public void Show(Vector3 pos, string text)
	{
		Timer = 0.0f;
		_obj.SetActive(true);
		_inst.localPosition = Vector3.zero;
		
		
		_ta.ResetToBeginning();
		_ta.PlayForward();
		
		_tp.ResetToBeginning();
		_tp.PlayForward();
		
		_ts.ResetToBeginning();
		_ts.PlayForward();
		
		_label.text = text;
		transform.position = pos + Vector3.left * 0.1f;
	}
}
