// Host: what NGUI's inspector would wire on a button or slider (click, press, value change handlers).
using UnityEngine;

public class Wired : MonoBehaviour
{
	public MonoBehaviour target;
	public string method;
	public string pressMethod;
	public string changeMethod;
}
