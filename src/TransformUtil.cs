using UnityEngine;

/// <summary>
/// Extension methods on Transform for active state, child lookups, NGUI labels and tweens.
/// </summary>
public static  class TransformUtil {
	/// <summary>
	/// 設置本地座標
	/// </summary>
	/// <param name="t"></param>
	/// <param name="pos"></param>
	public static void SetLocalPosition (this Transform t, Vector3 pos){
		t.localPosition=pos;
	}
	/// <summary>
	/// 讓底下所有物件隱藏
	/// </summary>
	/// <param name="t"></param>
	public static void HideAllChilds (this Transform t){
		// Only direct children are deactivated; deeper descendants keep their own active flag.
		for(int i=0;i<t.childCount;i++){
			t.GetChild(i).gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// 設定物件是否啟用
	/// </summary>
	/// <param name="t"></param>
	public static void SetActive(this Transform t,bool value){
		t.gameObject.SetActive(value);
	}
	
	/// <summary>
	/// 確認有無子物件
	/// </summary>
	/// <param name="t"></param>
	/// <param name="childName"></param>
	/// <returns></returns>
	public static bool HasChild(this Transform t,string childName){
		return t.transform.Find(childName)!=null;
	}

    /// <summary>
    /// 找子物件是否有該Component
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="t"></param>
    /// <param name="childName"></param>
    /// <returns></returns>
    public static T FindChildComponent<T>(this Transform t, string childName) where T : new()
    {
        // The new() constraint limits T to types with a public parameterless constructor. A
        // missing child makes Find return null, so the call fails.
        return t.Find(childName).GetComponent<T>();
    }
	/// <summary>
	/// 播放 TWEEN
	/// </summary>
	/// <param name="t"></param>
	public static void PlayerTweener(this Transform t){
		// Uses the first UITweener on the object; one must be present.
		UITweener tween = t.GetComponent<UITweener>();
		tween.ResetToBeginning();
		tween.PlayForward();
	}
	
	public static void PlayerTweener(this Transform t,EventDelegate.Callback onfinish){
		UITweener tween = t.GetComponent<UITweener>();
		// The final true registers the callback as one-shot, so it is removed after the tween
		// finishes once.
		EventDelegate.Add(tween.onFinished,onfinish,true);
		tween.ResetToBeginning();
		tween.PlayForward();
	}

	
	/// <summary>
	/// 播放全部 TWEEN
	/// </summary>
	/// <param name="t"></param>
	public static void PlayerAllTweener(this Transform t){
		UITweener[] tweener = t.GetComponents<UITweener>();
		for(int i=0;i<tweener.Length;i++){
			tweener[i].ResetToBeginning();
			tweener[i].PlayForward();
		}
	}

    /// <summary>
    /// 播放視窗都有的縮放補間
    /// </summary>
    /// <param name="t"></param>
    public static void PlayerTweenScale(this Transform t)
    {
        // Adds a TweenScale if absent, then copies the shared settings from UI_Common so every
        // window scales the same way.
        TweenScale tween = t.GetComponent<TweenScale>();
        if (tween == null)
            tween = t.gameObject.AddComponent<TweenScale>();
        TweenScale GT = UI_Common.Inst.GlobalTweenScale;
        tween.from = GT.from;
        tween.to = GT.to;
        tween.duration = GT.duration;
        tween.animationCurve = GT.animationCurve;

        tween.ResetToBeginning();
        tween.PlayForward();
    }

    /// <summary>
    /// NGUILabel 設定Text
    /// </summary>
    /// <param name="t"></param>
    /// <param name="text"></param>
    public static void SetNGUILabel(this Transform t,string text)
    {
        t.GetComponent<UILabel>().text = text;
    }

    public static void SetNGUILabel(this Transform t, ushort strID)
    {
        // Text comes from DataTableManager by string ID.
        t.GetComponent<UILabel>().text = DataTableManager.GetTableString(strID);
    }
}
