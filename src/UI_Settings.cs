/*
 * Settings panel for language, music volume and sound volume. Language buttons are named by their
 * index, and a marker under the saved language's button is shown in Awake and moved by ClickLan.
 * Enter loads the saved volumes into the sliders and pauses the main controller. Close resumes it
 * and returns to the main UI.
 */
using UnityEngine;

public class UI_Settings : MonoBehaviour {
    public static UI_Settings Inst;

    public UISlider _BgmSlide;
    public UISlider _SoundSlide;
    public UILabel _title;
	// Use this for initialization
    void Awake()
    {
        Inst = this;
        TransformUtil.SetActive(transform.Find("Lan/0/Bt"), false);
        TransformUtil.SetActive(transform.Find("Lan/1/Bt"), false);
        TransformUtil.SetActive(transform.Find("Lan/2/Bt"), false);
        // A marker appears only when LanguageSet is 0, 1 or 2.
        TransformUtil.SetActive(transform.Find("Lan/" + GameMain.saveData.LanguageSet + "/Bt"), true);
    }
	// Update is called once per frame
	void Update () {
	
	}

    public void Enter()
    {
        UI_Main.Inst.otterController.IsPause = true;
        _BgmSlide.value = GameMain.saveData.BGM_Volume;
        _SoundSlide.value = GameMain.saveData.Sound_Volume;
        _title.text = DataTableManager.GetTableString(10066);
    }

    public void Close()
    {
        gameObject.SetActive(false);
        SoundManager.Inst.PlaySound("close");
        UI_Main.Inst.otterController.IsPause = false;
        UI_Main.Inst.Enter();
    }

    public void ClickLan(GameObject bt)
    {
        // The button name must parse as an int. Enter then re-reads the title in the new language.
        int idx = int.Parse(bt.name);
        GameMain.saveData.LanguageSet = idx;
        TransformUtil.SetActive(transform.Find("Lan/0/Bt"), false);
        TransformUtil.SetActive(transform.Find("Lan/1/Bt"), false);
        TransformUtil.SetActive(transform.Find("Lan/2/Bt"), false);
        TransformUtil.SetActive(transform.Find("Lan/"+idx+"/Bt"), true);
        Enter();
    }

    public void OnBgmSlide()
    {
        SoundManager.Inst.SetBgmVolume(_BgmSlide.value);
    }

    public void OnSoundSlide()
    {
        SoundManager.Inst.SetSoundVolume(_SoundSlide.value);
    }

    /// <summary>
    /// The external page opens only after the user confirms.
    /// </summary>
    public void ClickFB()
    {
        UI_Common.Inst.ShowConfirmWindow("Open url?\n[u]https://www.facebook.com/LanleLio2017/", GoFb, null);
    }

    void GoFb()
    {
        Application.OpenURL("https://www.facebook.com/LanleLio2017/");
    }
}
