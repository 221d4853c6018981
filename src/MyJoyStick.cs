/*
 * Turns a press outside the UI into an on-screen stick: the base appears under the newest touch,
 * each frame that finger drags the knob, and release hides both and calls onRelease. Drags report
 * a direction and a length capped at MaxDistance through onMovement.
 */
using UnityEngine;

public class MyJoyStick : MonoBehaviour
{

    public delegate void DelMovement(float x, float y, float len);

    public delegate void DelRelease();

    private GameObject _button;
    private GameObject _back;
    private bool IsPressed;

    private Vector3 FirstPos;
    private Vector3 LastPos;
    private Vector3 Dir;
    private int FingerID;
    public float MaxDistance = 0.2f;    // 搖桿最大距離
    public bool BaseFollow = true;		// 大鈕是否會跟隨

    public DelMovement onMovement;
    public DelRelease onRelease;

    void Awake()
    {
        _button = transform.Find("Back/Button").gameObject;
        _back = transform.Find("Back").gameObject;
        // Placeholder handlers that only print, so both delegates can be invoked even if no caller
        // assigns them.
        onMovement = DF_Move;
        onRelease = DF_Release;
    }
    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0) && UICamera.isOverUI == false)
            OnPressed();
		else if (Input.GetMouseButtonUp(0))
			OnRelease();

        OnTouch();
    }

    void OnMouse()
    {
        if (IsPressed)
            DragWhheel(Input.mousePosition.x, Input.mousePosition.y);
    }
    void OnTouch()
    {
        if (IsPressed)
        {
            foreach (Touch item in Input.touches)
            {
                if (item.fingerId == FingerID)
                    DragWhheel(item.position.x, item.position.y);
            }
        }
    }
    private void DragWhheel(float x, float y)
    {
        Vector3 pos = UICamera.currentCamera.ScreenToWorldPoint(new Vector3(x, y));
        LastPos = pos;
        LastPos.z = FirstPos.z;
       
        FirstPos = _back.transform.position;
        Dir = FirstPos - LastPos;
        Dir.Normalize();

        // Dir points from the finger back to the base, and the knob is set opposite it; e.g. base
        // (0,0), finger (0.5,0) and MaxDistance 0.2 give tDist 0.2, Dir (-1,0), the knob at
        // (0.2,0) and onMovement(-1, 0, 0.2).
        float tDist = Mathf.Min(Vector3.Distance(FirstPos, LastPos), MaxDistance);

        // At full reach the base slides toward the finger at three times the frame time, so a long
        // drag pulls the stick along.
        if (BaseFollow && tDist >= MaxDistance)
            _back.transform.position = Vector3.Lerp(_back.transform.position, pos, Time.deltaTime * 3);

        // 小圓鈕
        _button.transform.position = FirstPos + Dir * (-tDist);
        // Offsets of 0.05 or less act as a dead zone and report nothing.
        if (tDist > 0.05f)
            onMovement(Dir.x, Dir.y, tDist);
    }

    public void OnPressed()
    {
        if (Input.touchCount > 0)
        {
            // The newest touch is taken as the stick finger; with no touches, as on a bare mouse
            // click, nothing is engaged.
            FingerID = Input.GetTouch(Input.touchCount - 1).fingerId;
            _back.SetActive(true);
            _button.SetActive(true);
            IsPressed = true;
            _back.transform.position = UICamera.currentCamera.ScreenToWorldPoint(new Vector3(Input.GetTouch(Input.touchCount - 1).position.x, Input.GetTouch(Input.touchCount - 1).position.y, 0));
            FirstPos = _back.transform.position;
        }
    }

    public void OnRelease()
    {
        IsPressed = false;
        _button.SetActive(false);
        _back.SetActive(false);
        _button.transform.localPosition = Vector3.zero;
        _back.transform.position = Vector3.zero;
        onRelease();
    }

	void DF_Move (float x, float y, float len){
		print("未指派 Movent Function");
	}
	
	void DF_Release (){
		print("未指派 Release Function");
	}
}
