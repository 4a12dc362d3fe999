using UnityEngine;

public class DSetting : MonoBehaviour {
	string HelpKey="HelpKey";
	void Awake()
	{
		// A missing key reads as 1, so music and sound both start on. Any value above zero counts
		// as on.
		int MusicState=PlayerPrefs.GetInt(MusicKey,1);
		if(MusicState>0)
		{
			MusicOpen=true;//playing
		}else{
			MusicOpen=false;//stop
		}

		int SoundState=PlayerPrefs.GetInt(SoundKey,1);
		if(SoundState>0)
		{
			SoundOpen=true;

		}else{
			SoundOpen=false;
		}
	}
	// Use this for initialization
	void Start () {
		//criate the new Users will be show The Helper boader
		int IsHelp=PlayerPrefs.GetInt(HelpKey,0);
		// The help is marked as seen right after it opens, so it appears only while the key is
		// unset or below 1.
		if(IsHelp<1){
			OpenHelp();
			PlayerPrefs.SetInt(HelpKey,1);
		}
	}
	//Controllers
	public static string MusicKey="GameMusic";
	public static string SoundKey="GameSound";
	public static bool MusicOpen=true;//music open or not
	public static bool SoundOpen=true;// sound open or not
	// Update is called once per frame
	void Update () {

	}
	//Private Function
	//Open the Help Dailogue
	private void OpenHelp()
	{
		string ResourcePath="UIRes/Help";
		GameObject newObj=Resources.Load<GameObject>(ResourcePath);
		var NewDialogue=Instantiate(newObj) as GameObject;
		NewDialogue.transform.parent=this.transform;
		NewDialogue.transform.localScale=new Vector3(1,1,1);
		// The Help prefab needs a child named Texture with a DialogueShader, or this line throws.
		NewDialogue.transform.Find("Texture").GetComponent<DialogueShader>().IsMove=true;
	}
}
