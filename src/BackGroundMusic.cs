/// <summary>
/// 用来做背景音乐播放
/// </summary>
using UnityEngine;

public class BackGroundMusic : MonoBehaviour {
	string MusicKey="GameMusic";
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake(){
		// Uses the same key as DSetting.MusicKey. With nothing saved, the default of 1 starts the
		// music.
		int MusicState=PlayerPrefs.GetInt(MusicKey,1);//从本地缓存读取状态
		if(MusicState>0){//播放
			this.audio.Play ();
		}else{//否则去掉
			this.audio.Stop ();
		}                                                                               
	}
	// Use this for initialization
	void Start () {
	
	}
	/// <summary>
	/// Plays or stops the music according to the current setting.
	/// </summary>
	public void Change(){
		// Follows the static DSetting.MusicOpen rather than the saved value, and only touches the
		// source when its state differs.
		if(DSetting.MusicOpen){//playing
			if(!this.audio.isPlaying){
				this.audio.Play ();
			}
		}
		if(!DSetting.MusicOpen){
			if(this.audio.isPlaying){
				this.audio.Stop ();//stop playing
			}
		}
	}
	// Update is called once per frame
	void Update () {

	}
}
