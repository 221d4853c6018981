/*
 * Start screen: WakeLogin wakes the shared UI_Common and starts the banner. ClickToStart, also
 * bound to F1 and Q, logs the player in, removes this screen and sets up a fresh save.
 */
using UnityEngine;

public class UI_Login : MonoBehaviour {

	public UI_Common _common;
	public GameObject _ClickToStart;

	public void WakeLogin() {
		if(!isWaking) {
			_common.Wake();
            ADManager.Inst.StartShowBanner();
		}
	}

	private bool isWaking = false;

	void Update() {
		if(Input.GetKeyDown(KeyCode.F1) || Input.GetKeyDown(KeyCode.Q))
			ClickToStart();
	}

	public void ShowClickToStart() {
		_ClickToStart.SetActive(true);
	}

	public void ClickToStart() {
		GameMain.Inst.OnPlayerLogin();
		// Destroy takes effect at the end of the frame, so the setup below still runs.
		Destroy(gameObject);

		//資料初始化
		if(GameMain.saveData.UID == 0) {
			GameMain.saveData.UID = Random.Range(10000, 19999);

			ItemUnit iu = ItemManager.CreateItem(4, 1);	//Passbook
			ItemManager.AddItem(iu);
			GameMain.Inst.SetEquipID(1, iu.Uid);

			switch(Application.systemLanguage) {
				case SystemLanguage.ChineseTraditional:
				case SystemLanguage.ChineseSimplified:
				case SystemLanguage.Chinese:
					GameMain.saveData.LanguageSet = 0;
					break;
				case SystemLanguage.Japanese:
					GameMain.saveData.LanguageSet = 2;
					break;
				default:
					GameMain.saveData.LanguageSet = 1;
					break;
			}

			GameMain.Inst.Save();
		}
	}

	private void ConfirmClearData() {
		PlayerPrefs.DeleteAll();
		GameMain.saveData = new PlayerSaveData();

		Destroy(GameMain.Inst);
		GameObject.Find("GameMain").AddComponent<GameMain>();
		Debug.Log("清除存檔!!!");
	}


}
