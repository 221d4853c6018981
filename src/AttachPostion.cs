/*
 * Copies Target's world position onto this object every frame.
 */
using UnityEngine;

public class AttachPostion : MonoBehaviour {
	public Transform Target;
	private Transform trans;

	void Start () {
		trans = transform;
	}

	void Update(){
		trans.position = Target.position;
	}
}
