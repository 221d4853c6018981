/*
 * Pools particle effects by ID under child folders of this object named "P" plus the four-digit
 * ID, so ID 12 lives under "P0012". LoadParticle gets or creates the folder, reuses an inactive
 * child, and otherwise instantiates the prefab loaded from Resources/MyParticles/ under the
 * folder's name. An overload places the effect at a point given in NGUI world space by converting
 * it into the particle camera's space. An effect can be reused only after something makes it
 * inactive; nothing here does.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParticleManager : MonoBehaviour {
	public static ParticleManager Inst;
	/// <summary>
	/// Prefab cache keyed by particle ID, filled when a folder's first instance is created.
	/// </summary>
	private Dictionary<ushort,GameObject> pool = new Dictionary<ushort, GameObject>();
	private List<string> particleFolder = new List<string>();
	public Camera ParCam;

	void Awake(){
		Inst=this;
		particleFolder.Clear();
		ParCam=transform.Find("Camera").GetComponent<Camera>();
	}

	public Transform LoadParticle(ushort parID ){
		if(parID==0){
			return null;
		}else{
			// The "0000" format pads to four digits; IDs above 9999 produce longer folder names.
			string FolderName="P"+parID.ToString("0000");
			Transform folder=GetParFolder(FolderName);
			Transform par=GetPar(folder,parID);
			if(par){
				par.gameObject.SetActive(true);
				return par;
			}else{
				print("找不到特效!! ID: "+parID);
				return null;
			}
		}
	}

	public Transform LoadParticle(ushort parID,Vector3 UIPos ){
		if(parID==0){
			return null;
		}else{
			Transform par= LoadParticle(parID);
			// The UI world position goes to screen space through the NGUI camera, then back to
			// world space through ParCam; z is flattened to 0.
			Vector3 pos=UICamera.currentCamera.WorldToScreenPoint(UIPos);
			pos= ParCam.ScreenToWorldPoint(pos);
			pos.z=0;
			if(par)
				par.transform.position=pos;
			return par;
		}
	}

	public Transform GetParFolder(string parName){
		// particleFolder records folder names already created, so Find is used only for folders
		// known to exist.
		if(particleFolder.Contains(parName)){
			return transform.Find(parName);
		}else{
			GameObject nobj=new GameObject(parName);
			nobj.transform.parent=transform;
			particleFolder.Add(parName);
			nobj.transform.localPosition=Vector3.zero;
			return nobj.transform;
		}
	}
	
	Transform GetPar(Transform folder,ushort parID){
		int childCount=folder.transform.childCount;
		for (int i=0; i<childCount; i++) {
			Transform par=folder.transform.GetChild(i);
			if(par.gameObject.activeSelf==false){
				return par;
			}
		}
		GameObject prefab;
		// Resources.Load runs only while the folder has no children; after that the prefab comes
		// from the cache, and a missing entry yields null.
		if(childCount>0){
			pool.TryGetValue(parID,out prefab);
		}else{
			prefab=(GameObject)Resources.Load("MyParticles/"+folder.name);
			pool[parID]=prefab;
		}
		if(prefab!=null){
			GameObject nobj= (GameObject)Instantiate(prefab);
			nobj.name=folder.name;
			nobj.transform.parent=folder.transform;
			nobj.transform.localPosition=Vector3.zero;
			return nobj.transform;
		}else{
			return null;
		}
	}
}
