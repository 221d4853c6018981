/*
 * Drives the otter's attacks: Update turns input and timers into calls to ComputeClickRate, which
 * plays the attack animation, hits the current shell through UI_Main and runs the ADItems check. A
 * manual attack comes from a mouse button press or the Z key (held, so once per frame) when the
 * pointer is not over UI, or from dragging with the left button. Two timers also fire attacks on
 * their own. The equipment loaders set head and hand sprites from the saved equip IDs and then
 * recompute DpsDelay from equipment speed.
 */
using UnityEngine;

public class OtterController : MonoBehaviour {
	public float AtkDelay=1f;
	public float DpsDelay=3f;

	public Animator Anim;
	float t=0f;
	/// <summary>
	/// Accumulated absolute mouse movement while the left button is held; a drag attack fires once
	/// either axis passes 0.3.
	/// </summary>
	float wheelX;	float wheelY;
	public UISprite _Head_Up;
	public UISprite _Head_Mid;
	public UISprite _Hand;
	public bool LoadOnEnable;
	/// <summary>
	/// Seconds since the last automatic attack, compared against AtkDelay.
	/// </summary>
	float AutoAtk;
	float Timer;
	public bool IsPause;

	/// <summary>
	/// One-second window that counts manual and drag attacks into cps; the best count per window is
	/// kept in Record_CPS.
	/// </summary>
	float cps_timer;
	int cps;

	public ADItems aDItems;

	void Awake(){
		LoadHeadMid();
		LoadHeadUp();
		// Overrides any value set in the Inspector, so the AtkDelay timer fires only once every
		// 100 seconds.
		AtkDelay=100f;
	}

	void Update(){
				cps_timer+=GameMain.CacheDeltaTime;
				if(cps_timer>=1f){
					cps_timer=0f;
					if(cps>GameMain.saveData.Record_CPS){
						GameMain.saveData.Record_CPS=cps;
					}
					cps=0;
				}

				// GetMouseButtonDown fires only on the press frame, but GetKey is true on every
				// frame Z is held, so holding Z attacks once per frame.
				if (Input.GetMouseButtonDown(0)||Input.GetMouseButtonDown(1)||Input.GetKey(KeyCode.Z)) {
					if(!UICamera.isOverUI){
						ComputeClickRate ();
						cps++;
					}
				}

			AutoAtk+=GameMain.CacheDeltaTime;
			if(AutoAtk>=AtkDelay){
					AutoAtk=0f;
					ComputeClickRate();
			}

			// Equipment-driven timer; ComputeDpsDelay shortens its period as equipment speed
			// rises.
			Timer+=GameMain.CacheDeltaTime;
			if(Timer>=DpsDelay){
					Timer=0f;
					ComputeClickRate();
			}

			if(Input.GetMouseButton(0)&&!IsPause){
				wheelX+=Mathf.Abs(Input.GetAxis("Mouse X")*GameMain.CacheDeltaTime);
				wheelY+=Mathf.Abs(Input.GetAxis("Mouse Y")*GameMain.CacheDeltaTime);	
				if(wheelX>0.3f||wheelY>0.3f){
					cps++;
						ComputeClickRate();
					wheelX=0f;
					wheelY=0f;
						}
				}

	}
	/// <summary>
	/// An instance with LoadOnEnable set never attacks; it only shows the equipment sprites.
	/// </summary>
	public void ComputeClickRate(){
			if(LoadOnEnable){
				return;
			}
			Anim.Play("otter_attack");
			UI_Main.Inst.shellInst.Hit();
			aDItems.Check();
	}

	public void LoadHeadUp(){
		if(GameMain.saveData.Equip_HeadUp==0){
			_Head_Up.spriteName=string.Empty;
		}else{
			if(GameMain.Inst.ItemPack.ContainsKey(GameMain.saveData.Equip_HeadUp)){
				_Head_Up.spriteName=GameMain.Inst.ItemPack[GameMain.saveData.Equip_HeadUp].Art;
			}else{
				print("道具錯誤ID:"+GameMain.saveData.Equip_HeadUp);
				GameMain.saveData.Equip_HeadUp=0;
			}
		}
		ComputeDpsDelay();
	}

	public void LoadHeadMid(){
		if(GameMain.saveData.Equip_HeadMid==0){
			_Head_Mid.spriteName=string.Empty;
		}else{
			if(GameMain.Inst.ItemPack.ContainsKey(GameMain.saveData.Equip_HeadMid)){
				_Head_Mid.spriteName=GameMain.Inst.ItemPack[GameMain.saveData.Equip_HeadMid].Art;
			}else{
				print("道具錯誤ID:"+GameMain.saveData.Equip_HeadMid);
				GameMain.saveData.Equip_HeadMid=0;
			}
		}
			ComputeDpsDelay();
	}

	public void LoadHand(){
		if(GameMain.saveData.Equip_Hand==0){
			// With no hand item equipped, a default stone sprite is shown instead of an empty one.
			_Hand.spriteName="stone04";
		}else{
			if(GameMain.Inst.ItemPack.ContainsKey(GameMain.saveData.Equip_Hand)){
				_Hand.spriteName=GameMain.Inst.ItemPack[GameMain.saveData.Equip_Hand].Art;
			}else{
				print("道具錯誤ID:"+GameMain.saveData.Equip_Hand);
				GameMain.saveData.Equip_Hand=0;
			}
		}
		ComputeDpsDelay();
	}

	void OnEnable(){
		if(LoadOnEnable){
		LoadHand();LoadHeadMid();LoadHeadUp();
			}
	}

	public void ComputeDpsDelay(){
		int spd=GameMain.Inst.GetEquipSpd();
		// Each 10 points of speed remove 0.1 s from a 3 s base, with a 0.2 s floor; spd 100 gives
		// 3 - 1.0 = 2.0 s, and any spd of 280 or more gives 0.2 s.
		DpsDelay=Mathf.Max(0.2f,3f-((spd)/10f)*0.1f);
	}
}
