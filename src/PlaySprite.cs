/*
 * Cycles one UI sprite through an NPC's normal, hit and die frames, switching every TimeDelay
 * seconds once Init has filled the three names. Before Init the isPlay flag stays false, so Update
 * never indexes the empty list.
 */
using UnityEngine;

public class PlaySprite : MonoBehaviour {
	public UISprite _pic;
	public float TimeDelay=1f;
	float timer;
	int index;
	System.Collections.Generic.List<string> sp_name=new System.Collections.Generic.List<string> ();
	bool isPlay;
	void Awake(){
		_pic=GetComponent<UISprite>();
	}

	void Update(){
			if(isPlay){
				timer+=GameMain.CacheDeltaTime;
				// The timer resets to 0 instead of subtracting TimeDelay, so any overshoot is
				// dropped and frames drift slightly later.
				if(timer>TimeDelay){
					timer=0;
					index++;
					// Index wraps after the third entry: 0, 1, 2, 0.
					if(index>2){
						index=0;
					}
					_pic.spriteName=sp_name[index];
				}

			}
	}
	public void Init(NpcData nData){
		sp_name.Clear();
		sp_name.Add(nData.Ani_Normal);
		sp_name.Add(nData.Ani_Hit);
		sp_name.Add(nData.Ani_Die);
		_pic.spriteName=nData.Ani_Normal;
		isPlay=true;
	}
}
