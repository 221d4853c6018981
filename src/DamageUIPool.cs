/*
 * Keeps a growing pool of damage-number widgets: the template object is the first entry, idle
 * entries are reused before new clones are made, and Update drives each active one.
 */
using UnityEngine;

public class DamageUIPool : MonoBehaviour
{
	public static DamageUIPool Inst;
	public GameObject _copy;

	BetterList<DmgTextInst> dmgInst = new BetterList<DmgTextInst>();
	public bool Paused;

	void Awake ()
	{
		Inst = this;
		dmgInst.Add (_copy.GetComponent<DmgTextInst> ());
	}

	void Update ()
	{
		for (int i =0; i<dmgInst.size; i++) {
			if(dmgInst[i].IsActive)
				dmgInst[i].DoUpdate ();		
		}		
	}

	DmgTextInst GetOne ()
	{
		for (int i =0; i<dmgInst.size; i++) {
			if (!dmgInst [i].IsActive) 
				return dmgInst [i];			
		}

		// Every entry is busy here, so a clone of the template is parented under this object and
		// kept for later reuse.
		DmgTextInst dmg = NGUITools.AddChild (gameObject, _copy).GetComponent<DmgTextInst> ();
		dmg.Wake ();
		dmgInst.Add (dmg);
		return dmg;
	}

	public void ShowDamageText (Vector3 pos, int value)
	{
		DmgTextInst one = GetOne ();
		one.Show (pos, value + string.Empty);
	}

	public void SetActive (bool value)
	{
		gameObject.SetActive (value);
	}
}
