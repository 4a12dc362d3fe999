using UnityEngine;

public class Panel : MonoBehaviour {
	string ObjectName="Panel";
	public bool DialogueOpen=false;//Dialogue standy for EXE 
	AndroidJavaClass JavaClass;
	AndroidJavaObject JavaObject;
	void Start () {//Start in here we link the PlayerName and Onect Contoller
		//In here We uese the Save the name like the Start of Project need the clean Data
		DeviceName=PlayerPrefs.GetString(NameKey,string.Empty);
		//Get the table panel
		Table=base.transform.FindChild("Content/TablePanel").GetComponent<TablePanel>();

		//Get Java script
		JavaClass=new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		// The Android side is given ObjectName and the callback name "AndroidCallBack". Renaming
		// either here changes what it is told.
		JavaObject=JavaClass.GetStatic<AndroidJavaObject>("currentActivity");
		//InitShop
		JavaObject.Call("InitShop",ObjectName,"AndroidCallBack");

	}
	/// <summary>
	/// Update is called once per frame
	/// </summary>
	void Update () {
		//Android KEYCODE_BACK
		if(Input.GetKeyDown(KeyCode.Escape)&&!DialogueOpen)//We make sure if user is not Call them to EXE All game
		{
			// Data is saved before OnExit is called. Both keys are ignored while DialogueOpen is
			// true, and OpenSeting sets it.
			Table.SaveData(false);//Before the exe we must to save it
			JavaObject.Call("OnExit");
		}
		if (Input.GetKeyDown (KeyCode.Menu)&&!DialogueOpen) {//Users can be drage then we make the setting can open it
			OpenSeting();
		}
	}
	/// <summary>
	/// Raises the application pause event.
	/// When the event begins to recover the current pause
	/// </summary>
	/// <param name="IsPause">If set to <c>true</c> is pause.</param>
	void OnApplicationPause(bool IsPause){
		// A pause while OnOrder is true skips the save and exit. AndroidCallBack clears the flag.
		if(IsPause&&!OnOrder){//这个地方是Android平台的home键，所以让其退出，然后让切换回来的时候再打开Application
				Table.SaveData(false);
				HasFocus=false;
				JavaObject.Call("OnExitByHome");
		}
	}
	void OnApplicationFocus(bool Focus)
	{
	}

	private string NameKey="PlayerNameKey";
	public string DeviceName;//only Name on my games
	public string PlayerKey;//Only ID For Games Userd
	//open the seting button
	public void OpenSeting()
	{
		string ResourcePath="UIRes/Seting";
		GameObject newObj=Resources.Load<GameObject>(ResourcePath);
		var NewDialogue=Instantiate(newObj) as GameObject;
		NewDialogue.transform.parent=this.transform;
		NewDialogue.transform.localScale=new Vector3(0.9f,0.9f,0.9f);
		DialogueOpen=true;
	}
	private TablePanel Table;
	bool HasFocus=true;
	//Between Games Callback
	public bool OnOrder=false;//Back call Output log is user is buy items or NULL
	public void AndroidCallBack(string OrderStatus)
	{
		// Expects "Status&Count". For example, "Delete&1" deletes an item. A count of zero changes
		// nothing but OnOrder.
		string[] Parts=OrderStatus.Split(new char[]{'&'});//遇到&符号就分割
		if(Parts.Length<2)return ;
		int ItemCount=int.Parse(Parts[1]);
		if(Parts[0]=="Delete"&&ItemCount>0)
		{
			Table.DeleteItem();
		}
		//Binding butons who to buy
		if(Parts[0]=="Reback"&&ItemCount>0)
		{
			Table.Reback();//Show the First Screen Changes
		}
		// This runs for every message with at least two parts, whatever its status.
		OnOrder=false;//让其恢复
	}
	//Sets the player key and name sent from the Android side
	public void AndroidSetUser(string Params)
	{
		// Expects "key&name". A name saved in PlayerPrefs wins over the one sent here.
		string[] Parts=Params.Split(new char[]{'&'});
		if(Parts.Length<2)return ;//check the empty
		this.PlayerKey=Parts[0];//put the value in inside
		//we need the second value . Nameothers it will be change.
		if(DeviceName==string.Empty)
		{
			DeviceName=Parts[1];
		}
	}
}
