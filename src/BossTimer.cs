/*
 * Counts down a boss time limit and fills the bar by the fraction of time left. Close runs the
 * finish callback once when time runs out, while Stop hides the timer without calling back.
 */
using UnityEngine;

public class BossTimer : MonoBehaviour {
	public delegate void Onfinish();
	private Onfinish onfinish;
	public UILabel _text;
	public UISprite _progress;
	private float Timer;
	private float Max;

	void Start(){

	}

	// Update is called once per frame
	void Update () {
		Timer -= GameMain.CacheDeltaTime;
		// For example, Max 20 and Timer 5 give a fill of 0.25.
		_progress.fillAmount = 1f/Max * Timer;
		_text.text = "Boss Timer:" + Timer.ToString("0.00") + "s";
		if(Timer <= 0){
			Close();	
		}
	}

	public void Show(float t,Onfinish del){
		_progress.fillAmount = 1;
		Timer = t;
		Max = t;
		onfinish = del;
		gameObject.SetActive(true);
	}
	
	public void Close(){
		gameObject.SetActive(false);
		if(onfinish != null){
			onfinish();
			onfinish = null;
		}
	}

	public void Stop(){
		gameObject.SetActive(false);
		onfinish = null;
	}
}
