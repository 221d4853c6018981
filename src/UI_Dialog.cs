/*
 * Typewriter dialogue box: ShowDialogue loads a group of lines by ID, Next either completes the
 * line being typed or starts the next one, and Update reveals the current line step by step. When
 * the group runs out, the box hides and the finish callback runs once.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Dialog : MonoBehaviour {

	 
	public static UI_Dialog _instance;

	/// <summary>
	/// Loads the UI prefab on first access and caches its component.
	/// </summary>
	public static UI_Dialog Inst {
		get {
			if(_instance == null) {
				GameObject go = GameMain.Inst.LoadUIPrefab(UIMember.UI_Dialog);
				_instance = go.GetComponent<UI_Dialog>();
			}
			return _instance;
		}
	}

	public delegate void OnDiaFinished();
	public OnDiaFinished onDiaFinished;
	 
	public List<EffectData> _dialogGroup = new List<EffectData>();
	
	public UILabel _TextContent;
	
	private int curIndex = 0;
	private bool StartDia = false;
	private float Timer;
	
	private string DiscrptStr;  
	private int DiscrptStrLen;  
	
	public void Awake () {
	}

	// Update is called once per frame
	void Update () {
		if(StartDia){
			// The timer grows at twice the frame time, so a reveal step happens roughly every 0.05
			// s.
			Timer += GameMain.CacheDeltaTime*2f;
			if(Timer > 0.1f){
				Timer = 0;
				if(DiscrptStrLen < DiscrptStr.Length){
					_TextContent.text = DiscrptStr.Substring(0, DiscrptStrLen);
					// A bracketed tag is skipped whole so it never shows half-typed: 3 characters
					// when '-' follows the bracket, otherwise 8.
					if(DiscrptStr.Substring(DiscrptStrLen, 1) == "[") {
						DiscrptStrLen += (DiscrptStr.Substring(DiscrptStrLen + 1, 1) == "-")? 3: 8;
					} else {
						DiscrptStrLen ++;	
					}
				} else {
					StartDia = false;
				}
			}
		}
	}

	public void ShowDialogue(ushort dGroupID, OnDiaFinished del = null) {
		backclickevent = Next;
		_TextContent.text = string.Empty;
		onDiaFinished = del;
		_dialogGroup = DataTableManager.GetEffectGroup(dGroupID);
		curIndex = 0;
		gameObject.SetActive(true);
		Next();
	}
	
	// 0: is text motion, alter value to: next line motion
	public void Next(){
		if(StartDia){
			_TextContent.text = DiscrptStr;
			StartDia = false;
			return;
		}
		if(curIndex >= _dialogGroup.Count) { 
			FinishMsg();
			StartDia = false;
		} else {
			StartDia = true;
			// The appended space lets the last real character appear, because Update shows only
			// the text before the current position: "Hi " shows "", then "H", then "Hi".
			DiscrptStr = DataTableManager.GetTableString(_dialogGroup[curIndex].ParmA) + " ";
			DiscrptStrLen = 0;
			curIndex++;
		}
	}
	
	private void FinishMsg() {
		gameObject.SetActive(false);

		if(onDiaFinished != null) {
			onDiaFinished();
			onDiaFinished = null;
		}
	}

	public OnDiaFinished backclickevent;

	public void OnBackClicked() {
        if (backclickevent != null)
        {
            backclickevent();
        }
	}

}
