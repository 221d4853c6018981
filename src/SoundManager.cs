/*
 * Plays sound effects and looping background music, caching clips loaded from Resources/Audio/ by
 * name. Wake must run once before any other call: it registers the instance, adds the sound
 * player, creates the child "MainBGM" source and applies the saved volumes. Volume setters write
 * to the save data and apply the new level at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour {
	public static SoundManager Inst;
	UIPlaySound  syncSound;
	private Dictionary<string,AudioClip> audioPool = new Dictionary<string, AudioClip>();
	AudioSource Bgm;
	bool isWaking;
	public void Wake(){
		// The flag makes repeat calls do nothing, so no extra components or BGM objects are
		// created.
		if(!isWaking){
		Inst=this;
		syncSound= gameObject.AddComponent<UIPlaySound>();
		Bgm=new GameObject("MainBGM").AddComponent<AudioSource>();
		Bgm.transform.parent=transform;
		Bgm.loop=true;
		syncSound.volume=GameMain.saveData.Sound_Volume;
		Bgm.volume=GameMain.saveData.BGM_Volume;
		isWaking=true;
		}
	}

	public void PlaySound (string clipname) {
		syncSound.audioClip=LoadSound(clipname);
		syncSound.Play();
	}

	public void PlayBGM(string clipname){
		Bgm.Stop();
		Bgm.clip=LoadSound(clipname);
		Bgm.Play();
	}

	AudioClip LoadSound(string clipname){
		// Resources.Load returns null for a missing clip, and that null is cached too, so a
		// missing name is looked up only once.
		if(audioPool.ContainsKey(clipname)){
			return audioPool[clipname];
		}else{
			audioPool.Add(clipname,(AudioClip)Resources.Load("Audio/"+clipname));
			return audioPool[clipname];
		}

	}

	public void SetBgmVolume(float value){
		GameMain.saveData.BGM_Volume=value;
		Bgm.volume=GameMain.saveData.BGM_Volume;
	}

	public void SetSoundVolume(float value){
		GameMain.saveData.Sound_Volume=value;
		syncSound.volume=GameMain.saveData.Sound_Volume;
	}
}
