/*
 * Shows one running buff. Init starts a countdown from the effect's ParmB and notifies
 * BuffManager. At zero the icon hides, the row is repositioned and the buff is ended.
 */
using UnityEngine;

public class BuffInst : MonoBehaviour {
	public float Timer;
	public bool IsActive;
	public UISprite _pic;
	public UILabel _label;
	public EffectData eData;

	void Start () {
	
	}

	void Update(){
		if(IsActive){
			Timer -= GameMain.CacheDeltaTime;

			_label.text = Timer.ToString("0.00") + "s";
			if(Timer <= 0){
				IsActive = false;
				SetActive(false);
				BuffManager.Inst.Reposition();
				BuffManager.Inst.EndBuff(eData);
			}
		}
	}

	public void SetPic(string art){
		_pic.spriteName = art;
	}

	public void Init(EffectData eData){
		this.eData = eData;
		SetActive(true);
		Timer = eData.ParmB;
		IsActive = true;	

		BuffManager.Inst.OnBuff(eData);
	}

	public void SetActive(bool value){
		gameObject.SetActive(value);
	}
}
