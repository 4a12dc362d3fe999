/*
 * Runs a 4x4 sliding-number board. It lays out cell positions, shows each tile as an instantiated
 * prefab, and answers each swipe by sliding and merging tiles one row or column at a time. A swipe
 * first snapshots the values into ValueArr, then HorizontalMove or VerticalMove hands each tile to
 * a FindDestination walk; if anything changed, one sound plays and AddNumberContent drops a 2 into
 * a random empty cell. Tiles worth 0 or 4096 never move by themselves and follow their own rules
 * when another tile reaches them. Board, score and level persist as JSON in PlayerPrefs, and best
 * values are also sent by an HTTP GET.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
public class TablePanel : MonoBehaviour
{
	// 初始化数字的个数
	private int InitCount = 2;

	/// <summary>
	/// Board cells indexed [row, column]; each cell keeps its position while its Content changes as
	/// tiles slide, merge or vanish.
	/// </summary>
	private NumberItem[,] Items;

	private int Rows = 4;
	private int Columns = 4;

	/// <summary>
	/// Flat indices (row*Columns+column, 0 to 15) of the cells that get the starting tiles; filled
	/// by InitNumberIndex.
	/// </summary>
	private List<int> InitIndex;

	// Whether the board has no empty cell left for a new tile
	private bool IsBoardFull = false;

	/// <summary>
	/// Last prefab loaded by CreateNumberContent, reused while the next value needs the same
	/// prefab.
	/// </summary>
	private GameObject ItemObj;
	/// <summary>
	/// Set by any slide, merge or removal during a swipe; only then does the swipe play a sound and
	/// add a new tile.
	/// </summary>
	private bool IsActive = false;
	/// <summary>
	/// Cell of the tile most recently added by AddNumberContent, used by DeleteItem.
	/// </summary>
	private int LastRowIndex = 0;
	private int LastCellIndex = 0;
	/// <summary>
	/// Board values as they were before the latest swipe, or as loaded from the save; Reback
	/// rebuilds tiles from it.
	/// </summary>
	private int[,] ValueArr;

	// 每次滑动产生的最新的数字
	private int LastCreatedValue = 0;
	// The tile that the last merge created.
	private NumberContent LastCreatedContent;

	/// <summary>
	/// Local position of cell [0,0]; columns step right by SizeX and rows step down by SizeY from
	/// here.
	/// </summary>
	private Vector3 FirstPos = new Vector3(50, -50, 0);

	// 当前分数
	private int NowScore = 0;
	/// <summary>
	/// Score last shown on the label; Update refreshes the labels only when NowScore rises above
	/// it.
	/// </summary>
	private int LastNowScore = 0;
	private UILabel NowScoreLabel;
	private int BestScore = 0;

	private UILabel BestScoreLabel;

	// 最大数字
	private int MaxValue = 2048;
	
	private bool IsVictory = false;

	/// <summary>
	/// Highest tile value reached in any finished game, stored under BestLevelKey; NowLevel tracks
	/// the current game.
	/// </summary>
	private int BestLevel = 2;
	private int NowLevel = 2;
	private string BestLevelKey = "BestLeve";
	private string BestScoreKey = "BestScore";
	private string RecordKey = "PlayerKey";
	/// <summary>
	/// Sounds by index: 0 plain move or deletion, 1 merge, 2 merge that made 1024, 3 victory, 4
	/// removal by a 0 tile, 5 game over.
	/// </summary>
	public AudioClip[] AudioArray;

	/// <summary>
	/// Reset to 0 per swipe; a 1024 merge sets 2, a 0-tile removal sets 4 and other merges only
	/// raise it to 1, so the later of a 1024 merge and a removal decides the single sound.
	/// </summary>
	private int MergeAudioIndex = 0;

	/// <summary>
	/// Its DialogueOpen flag blocks swipes while a dialogue is shown.
	/// </summary>
	private Panel FatherPanel;

	/// <summary>
	/// Cell spacing in local units; with FirstPos (50,-50), cell [1,2] sits at (50+2*104, -50-104)
	/// = (258,-154).
	/// </summary>
	private int SizeY = 104;
	private int SizeX = 104;
	/// <summary>
	/// Cleared in Start and RePlay, and 30 or 60 seconds after each SetAside call.
	/// </summary>
	private bool OpenAside = false;
	/// <summary>
	/// Minimum value a tile needs to remove a 0 tile it slides into; smaller tiles stop beside it.
	/// </summary>
	private int DestroyAsideLevel = 4;
	/// <summary>
	/// PlayerPrefs keys set to 1 once the matching help dialogue has been opened; Awake reads them
	/// into the two flags below.
	/// </summary>
	private string HelpColdKey = "ColdRoom";
	private string HelpEmperorKey = "EmperorKey";
	private bool HelpColdIsOpen = false;
	private bool HelpEmperorIsOpen = false;

	private void Awake()
	{
		// Starting cells are picked here so InitNumberItem, invoked later, can place them.
		this.InitNumberIndex();
		// A stored value above 0 marks that help as already opened.
		int IsOpenHelp = PlayerPrefs.GetInt(HelpColdKey,0);
		if(IsOpenHelp>0)
		{
			HelpColdIsOpen = true;
		}
		IsOpenHelp  = PlayerPrefs.GetInt(HelpEmperorKey,0);
		if(IsOpenHelp>0)
		{
			HelpEmperorIsOpen = true;
		}
	}

	void OnEnable()
	{
		// OnDisable removes the same handler, so a disabled board receives no swipes.
		FingerGestures.OnFingerSwipe += OnFingerSwipe;
	}

	void OnDisable()
	{
		FingerGestures.OnFingerSwipe -= OnFingerSwipe;
	}

	private void Start()
	{

		// Fields are reset before the restore attempt, which may then overwrite score and level
		// from the save.
		this.NowScore = 0;
		this.LastNowScore = 0;
		this.NowLevel = 2;
		this.IsVictory = false;
		
		this.MergeAudioIndex = 0;

		this.OpenAside = false;

		// A saved board takes priority: RecoverPlayerData schedules Reback and returns true, so a
		// fresh board is built only when no save exists.
		if(!this.RecoverPlayerData())
		{
			// The board is built after a delay. Items stays null until then, and swipes are
			// ignored.
			this.Invoke("InitNumberItem",0.5f);
		}

		// The parent must have FrameSprite/Score and FrameSprite/BestScore children carrying
		// UILabel components.
		this.NowScoreLabel = this.transform.parent.Find("FrameSprite/Score").GetComponent<UILabel>();
		this.NowScoreLabel.text = this.NowScore.ToString();

		this.BestScoreLabel = this.transform.parent.Find("FrameSprite/BestScore").GetComponent<UILabel>();
		this.BestScore = PlayerPrefs.GetInt(this.BestScoreKey,0);
		this.BestScoreLabel.text = this.BestScore.ToString();

		// Default 2 matches the level a new game starts with.
		this.BestLevel = PlayerPrefs.GetInt(this.BestLevelKey,2);

		// Found by object name; OnFingerSwipe reads its DialogueOpen flag on every swipe.
		this.FatherPanel = GameObject.Find("Panel").GetComponent<Panel>();
	}

	private void Update()
	{
		// When the score passes the best, the best follows: a score of 520 after a best of 500
		// makes both labels read 520.
		if(this.NowScore>this.LastNowScore)
		{
			this.LastNowScore = this.NowScore;
			this.NowScoreLabel.text = this.NowScore.ToString();
			if(this.NowScore>this.BestScore)
			{
				this.BestScore = this.NowScore;
				this.BestScoreLabel.text = this.BestScore.ToString();
			}
		}
	}

	private void OnFingerSwipe(int fingerIndex, Vector2 startPos, FingerGestures.SwipeDirection direction, float velocity)
	{
		// Swipes are ignored while a victory, game-over or help dialogue is open, or before the board
		// is built.
		if(this.FatherPanel.DialogueOpen || this.Items==null) return;
		// Starts at 0 each swipe, so a swipe with only slides plays AudioArray[0].
		this.MergeAudioIndex = 0;
		// The full game-over scan runs only when the board object has at least 14 children; these
		// include tile sprites whose delayed Destroy has not yet run.
		if(this.transform.childCount>=14 && this.CheckGameOver())
		{
			NGUITools.PlaySound(this.AudioArray[5], 0.5f);
			this.ShowGameOver();
			return;
		}

		// 同步移动使用
		this.IsActive = false;
		// Allocated lazily for a fresh game; a restored game already has it from
		// RecoverPlayerData.
		if(this.ValueArr==null)
		{
			this.ValueArr = new int[Rows,Columns];
		}
		
		// Values before the move, 0 for empty cells; the moves below change Items but not this
		// copy.
		for(int i=0;i<Rows;i++)
		{
			for(int j=0;j<Columns;j++)
			{
				if(this.Items[i,j].Content==null)
				{
					this.ValueArr[i,j] = 0;
				}else
				{
					this.ValueArr[i,j] = this.Items[i,j].Content.Value;
				}
			}
		}

		// 滑动方向
		if(direction==FingerGestures.SwipeDirection.LEFT)
		{
			// Left and right become a column step of -1 and +1; VerticalMove turns up and down
			// into steps toward row 0 and toward the last row.
			this.HorizontalMove(-1);
		}
		if(direction==FingerGestures.SwipeDirection.RIGHT)
		{
			this.HorizontalMove(1);
		}

		if(direction==FingerGestures.SwipeDirection.UP)
		{
			this.VerticalMove(1);
		}

		if(direction==FingerGestures.SwipeDirection.DOWN)
		{
			this.VerticalMove(-1);
		}

		// 产生新的数字
		if(this.IsActive)
		{
			// One sound for the whole swipe, chosen by the moves through MergeAudioIndex; the new
			// tile arrives later from the coroutine.
			NGUITools.PlaySound(this.AudioArray[this.MergeAudioIndex], 1);
			this.StartCoroutine(this.AddNumberContent());
		}

	}

	/// <summary>
	/// 恢复用户存储信息
	/// </summary>
	private bool  RecoverPlayerData()
	{
		// 获取存储数据
		string RecordJson = PlayerPrefs.GetString(this.RecordKey,string.Empty);

		// No saved JSON means a fresh game, and the caller then builds a new board.
		if(RecordJson==null || RecordJson==string.Empty)
		{
			return false;
		}

		// 解析
		PlayerData playData = LitJson.JsonMapper.ToObject<PlayerData>(RecordJson);

		// LastNowScore matches the restored score so Update does not treat it as an increase;
		// Start sets the label itself.
		this.NowScore = playData.Score;
		this.LastNowScore = playData.Score;
		this.NowLevel = playData.Leve;
		this.ValueArr = new int[Rows,Columns];
		int Index = 0;
		for(int i=0;i<Rows;i++)
		{
			for(int j=0;j<Columns;j++)
			{
				// DataArr must hold at least Rows*Columns entries in the same row-major order that
				// SavePlayerData writes.
				this.ValueArr[i,j] = playData.DataArr[Index];
				Index++;
			}
		}

		// Tiles are rebuilt after the same 0.5 s delay a fresh board uses; until then Items stays
		// null and swipes are ignored.
		this.Invoke("Reback",0.5f);
		return true;
	}

	/// <summary>
	/// 保存游戏数据
	/// </summary>
	public void  SavePlayerData()
	{
		// Needs Items built; an empty cell is written as 0, the same as a tile worth 0, so both
		// restore as empty.
		PlayerData playData = new PlayerData();
		playData.Score = this.NowScore;
		playData.Leve =this.NowLevel;
		// 16 entries for the 4x4 board, row-major: entry i*Columns+j is cell [i,j], so cell [2,1]
		// is entry 9.
		playData.DataArr = new int[Rows*Columns];

		int Index = 0;
		for(int i=0;i<Rows;i++)
		{
			for(int j=0;j<Columns;j++)
			{
				if(this.Items[i,j].Content==null)
				{
					playData.DataArr[Index] = 0;
					Index++;
				}else
				{
					playData.DataArr[Index] = this.Items[i,j].Content.Value;
					Index++;
				}
			}
		}

		// Replaces the previous save under RecordKey; RecoverPlayerData reads it back on the next
		// Start.
		string Json = LitJson.JsonMapper.ToJson(playData);
		PlayerPrefs.SetString(this.RecordKey,Json);
	}

	/// <summary>
	/// 恢复数字状态
	/// </summary>
	public void Reback()
	{
		// When restoring at startup Items is still null, so the grid of empty cells is laid out
		// with the same spacing as InitNumberItem.
		if(this.Items==null)
		{
			this.Items = new NumberItem[Rows,Columns];
			Vector3 Pos = this.FirstPos;
			for(int i=0;i<Rows;i++)
			{
				Pos.x = this.FirstPos.x;
				for(int j=0;j<Columns;j++)
				{
					NumberItem  item = new NumberItem();
					item.LocalPos = Pos;
					item.Content = null;

					Pos.x+=this.SizeX;
					this.Items[i,j]=item;
				}
				
				Pos.y-=this.SizeY;
			}

		}

		
		// Destroy is deferred to the end of the frame, so the child count and indices stay stable
		// while this loop runs.
		for(int i=0;i<this.transform.childCount;i++)
		{
			GameObject.Destroy(this.transform.GetChild(i).gameObject);
		}
		
		for(int i=0;i<Rows;i++)
		{
			for(int j=0;j<Columns;j++)
			{
				// Zero or negative values leave the cell empty; other values get a new tile at the
				// cell's position.
				if(this.ValueArr[i,j]<=0)
				{
					this.Items[i,j].Content = null;
				}else
				{
					this.Items[i,j].Content = this.CreateNumberContent(this.ValueArr[i,j],this.Items[i,j].LocalPos);
				}
			}
		}
	}


	/// <summary>
	/// 开始新游戏
	/// </summary>
	public void RePlay()
	{
		// The finished game's highest tile updates the best level before SaveData stores it.
		if(this.BestLevel<this.NowLevel)
		{
			this.BestLevel = this.NowLevel;
		}

		// 销毁当当前的数字
		for(int i=0;i<this.transform.childCount;i++)
		{
			GameObject.Destroy(this.transform.GetChild(i).gameObject);
		}
		// Swipes are ignored while Items is null, until InitNumberItem runs 0.5 s later.
		this.Items = null;
		
		this.MergeAudioIndex = 0;
		this.OpenAside = false;

		// 重新产生数字
		this.InitIndex.Clear();
		// Clearing first is followed by a fresh list of distinct indices from InitNumberIndex.
		this.InitNumberIndex();
		this.Invoke("InitNumberItem",0.5f);

		// 保存数据
		this.SaveData(true);

		this.IsVictory =false;
		this.NowScore = 0;
		this.LastNowScore = 0;
		this.NowLevel = 2;

		// Set directly because Update reacts only to increases.
		this.NowScoreLabel.text = "0";
		this.BestScoreLabel.text = this.BestScore.ToString();

		IsActive = false;

	}

	/// <summary>
	/// 游戏过程保存数据
	/// </summary>
	public void SaveData(bool IsReplay = false)
	{
		// Best values are stored on every call; the board itself only when IsReplay is false.
		PlayerPrefs.SetInt(this.BestScoreKey,this.BestScore);
		PlayerPrefs.SetInt(this.BestLevelKey,this.BestLevel);

		if(!IsReplay)
			this.SavePlayerData();

		// This Panel is taken from the grandparent and must supply DeviceName and PlayerKey; the
		// device name is URL-escaped as UTF-8.
		Panel panel = this.transform.parent.parent.GetComponent<Panel>();
		string Params = "name="+WWW.EscapeURL(panel.DeviceName,Encoding.UTF8);
		Params+="&key="+panel.PlayerKey;
		Params+="&score="+this.BestScore.ToString();
		Params+="&leve="+this.BestLevel.ToString();
		this.StartCoroutine(this.SaveToNet(Params));
	}
	
	IEnumerator  SaveToNet(string Params)
	{
		string SaveUrl = "http://scores.example/interface/bbg/sava_top";
		// Parameters go out as a GET query string; the outcome is only logged and nothing is
		// retried.
		SaveUrl+="?"+Params;
		WWW www = new WWW(SaveUrl);
        // Yielding the WWW object suspends the coroutine until the request finishes.
        yield return www;
		
        if (www.error != null) 
		{
			Debug.Log("Request Failed");
        } else 
		{
			Debug.Log("Request Ok");
        }
	}

	private void ShowVictory()
	{
		// Only the best score is written here; the board and best level are saved by SaveData.
		PlayerPrefs.SetInt(this.BestScoreKey,this.BestScore);

		string Path = "UIRes/Victory";
		GameObject DialoguePanel  = Resources.Load<GameObject>(Path);
		GameObject NewDialogue =  GameObject.Instantiate(DialoguePanel) as GameObject;
		// The dialogue hangs under the board's grandparent at 0.9 scale, and setting DialogueOpen
		// then blocks further swipes.
		NewDialogue.transform.parent = this.transform.parent.parent;
		NewDialogue.transform.localScale = new Vector3(0.9f,0.9f,0.9f);
		this.FatherPanel.DialogueOpen = true;
	}

	private void ShowGameOver()
	{
		PlayerPrefs.SetInt(this.BestScoreKey,this.BestScore);

		string Path = "UIRes/GameOver";
		GameObject DialoguePanel  = Resources.Load<GameObject>(Path);
		GameObject NewDialogue =  GameObject.Instantiate(DialoguePanel) as GameObject;
		NewDialogue.transform.parent = this.transform.parent.parent;
		NewDialogue.transform.localScale = new Vector3(0.9f,0.9f,0.9f);
		this.transform.parent.parent.GetComponent<Panel>().DialogueOpen = true;
	}

	/// <summary>
	/// 检测是否游戏是否结束
	/// </summary>
	/// <returns><c>true</c>, if game was ised, <c>false</c> otherwise.</returns>
	private bool CheckGameOver()
	{
		// Returns false at the first empty cell or equal neighbour to the right or below, which
		// covers every adjacent pair once. Only equal values count, so the 0 and 4096 rules are
		// never counted as moves.
		bool CanMove = false;
		for(int i=0;i<Rows;i++)
		{
			for(int j=0;j<Columns;j++)
			{
				if(this.Items[i,j].Content==null)
				{
					CanMove =true;
					// break leaves only the column loop; the row loop stops on CanMove below.
					break;
				}else
				{
					if(i+1<Rows)
					{
						if(this.Items[i+1,j].Content==null)
						{
							CanMove = true;
							break;
						}

						if(this.Items[i,j].Content.Value==this.Items[i+1,j].Content.Value)
						{
							CanMove =true;
							break;
						}
					}

					if(j+1<Columns)
					{
						if(this.Items[i,j+1].Content==null)
						{
							CanMove = true;
							break;
						}

						if(this.Items[i,j].Content.Value==this.Items[i,j+1].Content.Value)
						{
							CanMove =true;
							break;
						}
					}
				}
			}
			if(CanMove)break;
		}
		if(CanMove) return false;
		return true;
	}

	public void  DeleteItemByPos(Vector3 ItemPos)
	{
		// Exact Vector3 comparison against each cell's stored LocalPos; the matched cell must hold
		// a tile.
		for(int i=0;i<Rows;i++)
		{
			for(int j=0;j<Columns;j++)
			{
				if(ItemPos.Equals(this.Items[i,j].LocalPos))
				{
					GameObject.Destroy(this.Items[i,j].Content.NumberSprite);
					this.Items[i,j].Content = null;
					GameObject.Find("BigContent/Title/DeletButton").GetComponent<DeletButton>().CancelDelete();
					NGUITools.PlaySound(this.AudioArray[0], 1);
					return;
				}
			}
		}
	}

	/// <summary>
	/// 执行撤消动作
	/// </summary>
	public void  DeleteItem()
	{
		// Works on the cell, not the tile: whatever sits in that cell now is removed, and nothing
		// happens if it is empty.
		if(this.Items[this.LastRowIndex,this.LastCellIndex].Content==null) return;
		GameObject.Destroy(this.Items[this.LastRowIndex,this.LastCellIndex].Content.NumberSprite);
		this.Items[this.LastRowIndex,this.LastCellIndex].Content = null;
	}

	/// <summary>
	/// 产生新的数字
	/// </summary>
	IEnumerator AddNumberContent()
	{
		// Waits past the 0.1 s slide tweens and 0.2 s delayed destroys before reading the board.
		yield return new WaitForSeconds(0.2f);
		// Assume full, then clear the flag at the first empty cell found.
		this.IsBoardFull = true;
		for(int i=0;i<this.Rows;i++)
		{
			for(int j=0;j<this.Columns;j++)
			{
				if(this.Items[i,j].Content==null)
				{
					this.IsBoardFull = false;
					break;
				}
			}
			if(!this.IsBoardFull)break;
		}

		if(!this.IsBoardFull)
		{
			int TotalCount = this.Rows*this.Columns;
			// Rejection sampling over all 16 indices; it ends because at least one empty cell
			// exists. Index 6, for example, maps to row 1, column 2.
			while(true)
			{
				int RandIndex = UnityEngine.Random.Range(0,TotalCount);
				int Row = RandIndex/this.Columns;
				int Col = RandIndex%this.Columns;
				
				if(this.Items[Row,Col].Content==null)
				{
					Vector3 ItemPos = this.Items[Row,Col].LocalPos;
					this.Items[Row,Col].Content = this.CreateNumberContent(2,ItemPos);
					// Remembered for DeleteItem.
					this.LastRowIndex = Row;
					this.LastCellIndex = Col;
					break;
				}
			}
		}

		// IsVictory was set during the move when a tile met an equal tile worth 2048 or more; the
		// dialogue follows the new tile.
		if(this.IsVictory)
		{
			NGUITools.PlaySound(this.AudioArray[3], 0.5f);
			this.ShowVictory();
		}
	}

	IEnumerator OpenHelp(string Name = null)
	{
		// Waits one frame before building the dialogue; a null Name shows nothing.
		yield return 1;
		if(Name!=null)
		{
			string Path = "UIRes/Help";
			GameObject DialoguePanel  = Resources.Load<GameObject>(Path);
			GameObject NewDialogue =  GameObject.Instantiate(DialoguePanel) as GameObject;
			NewDialogue.transform.parent = this.transform.parent.parent;
			NewDialogue.transform.localScale = new Vector3(1f,1f,1f);
			// Names other than Emperor and ColdRoom show the dialogue without setting either flag
			// or key.
			if(Name == "Emperor")
			{
				NewDialogue.transform.Find("Texture").GetComponent<DialogueShader>().Emperor = true;
				PlayerPrefs.SetInt(HelpEmperorKey,1);
			}

			if(Name=="ColdRoom")
			{
				NewDialogue.transform.Find("Texture").GetComponent<DialogueShader>().ColdRoom = true;
				PlayerPrefs.SetInt(HelpColdKey,1);
			}
		}
	}

	/// <summary>
	/// 计算每个元素的位置信息
	/// </summary>
	private void   InitNumberItem()
	{
		// Any previous Items is replaced; every cell whose flat index is in InitIndex starts with
		// a 2.
		this.Items = new NumberItem[Rows,Columns];
		Vector3 Pos = this.FirstPos;
		int Index = 0;

		for(int i=0;i<Rows;i++)
		{
			Pos.x = this.FirstPos.x;
			for(int j=0;j<Columns;j++)
			{
				NumberItem  item = new NumberItem();
				item.LocalPos = Pos;
				// Index counts cells row-major, matching InitNumberIndex's 0 to 15 range.
				if(this.InitIndex.Contains(Index))
				{
					item.Content = this.CreateNumberContent(2,Pos);
				}else
				{
					item.Content = null;
				}
				Pos.x+=this.SizeX;
				Index++;
				this.Items[i,j]=item;
			}
			
			Pos.y-=this.SizeY;
		}
	}

	/// <summary>
	/// 产生初始化数字索引
	/// </summary>
	private void InitNumberIndex()
	{
		this.InitIndex = new List<int>();
		// Draws until InitCount distinct indices exist; duplicates are redrawn, so InitCount must
		// not exceed the 16 cells.
		int TotalCount = this.Rows*this.Columns;
		int Index = 0;
		while(Index<this.InitCount)
		{
			int Rand = UnityEngine.Random.Range(0,TotalCount);
			if(!this.InitIndex.Contains(Rand))
			{
				this.InitIndex.Add(Rand);
				Index++;
			}
		}
	}

	private NumberContent CreateNumberContent(int value,Vector3 Pos)
	{
		// The prefab path is GameObject/Item_<value>, so value 8 loads GameObject/Item_8; a prefab
		// must exist for every value created.
		string Path = "GameObject/";
		string ObjName = "Item_";
		ObjName+=value.ToString();
		Path+=ObjName;
		
		// The cached prefab is reused only when its name matches, so alternating values reload
		// each time.
		if(this.ItemObj==null)
		{
			this.ItemObj  = Resources.Load<GameObject>(Path);
		}else if(this.ItemObj.name!=ObjName)
		{
			this.ItemObj  = Resources.Load<GameObject>(Path);
		}

		NumberContent content = new  NumberContent();
		content.Value = value;
		GameObject NewObj =  GameObject.Instantiate(this.ItemObj) as GameObject;
		// Tile sprites become children of the board, which Reback, RePlay and the game-over child
		// count rely on.
		NewObj.transform.parent = this.transform;
		NewObj.transform.localScale = new Vector3(1,1,1);
		NewObj.transform.localPosition = Pos;
		content.NumberSprite = NewObj;
		
		return content;
	}

	/// <summary>
	/// Sets the aside.
	/// </summary>
	/// <param name="Status">If set to <c>true</c> .</param>
	private void SetAside(bool Status)
	{
		// Status is not read; each call starts its own timer, and each timer clears OpenAside when
		// it ends.
		StartCoroutine(this.AsideFalse());
	}

	IEnumerator  AsideFalse()
	{
		// Range(1,3) on ints returns 1 or 2, so the wait is 30 or 60 seconds.
		int Rate = UnityEngine.Random.Range(1,3);
		yield return new WaitForSeconds(Rate*30);
		this.OpenAside = false;
	}

	/// <summary>
	/// 处理水平移动
	/// </summary>
	/// <param name="DirectionX">Direction x.</param>
	private void   HorizontalMove(float DirectionX)
	{

		for(int i=0;i<this.Rows;i++)
		{
			// Reset per row so the double-merge guard applies only within one line.
			this.LastCreatedValue = 0;
			// 左移动
			if(DirectionX<0)
			{
				// Columns are visited from the left edge, so tiles nearer the target settle first
				// and those behind them stop against or merge into them.
				for(int j=0;j<this.Columns;j++)
				{
					if(this.Items[i,j].Content!=null)
					{
						// Tiles worth 0 or 4096 never start a move; they only serve as
						// destinations.
						if(this.Items[i,j].Content.Value==0)continue;
						if(this.Items[i,j].Content.Value==4096) continue;
						this.HorizontalFindDestination(i,j,-1);
					}
				}
			}

			// 右移动
			if(DirectionX>0)
			{
				// j counts Columns down to 1 and the cell used is j-1, so columns 3, 2, 1, 0 are
				// visited.
				for(int j=this.Columns;j>0;j--)
				{
					if(this.Items[i,j-1].Content!=null)
					{
						if(this.Items[i,j-1].Content.Value==0)continue;
						if(this.Items[i,j-1].Content.Value==4096) continue;
						this.HorizontalFindDestination(i,j-1,1);
					}
				}
			}
		}
	}

	private void  HorizontalFindDestination(int Row,int Col,int Direction)
	{
		
		// Index walks from Col toward the edge over empty cells; where it stops is the tile's
		// target unless it merged or was removed.
		int Index = Col;

		while(true)
		{
			if(Direction<0)
			{
				// 一直往左移动
				if(Index>0)
				{
					// 如果目的地不为空
					NumberContent DesContent = this.Items[Row,Index+Direction].Content;
					// Only an occupied neighbour is examined; an empty one falls through to
					// Index+=Direction and the walk goes on.
					if(DesContent!=null || Index ==this.Columns)
					{
						// 如果不为空，则进行比较
						if(this.Items[Row,Col].Content==null) break;
						// A 0 destination removes both tiles, but only when the moving tile is at
						// least DestroyAsideLevel (4). A 2 stops beside it.
						if(DesContent.Value==0)
						{
							if(this.Items[Row,Col].Content.Value<DestroyAsideLevel) break;
							// Both sprites go: the mover after its 0.2 s tween window, the 0 tile
							// at once, and neither cell keeps content.
							Vector3 EndPos =  this.Items[Row,Index+Direction].LocalPos;
							TweenPosition Tween = TweenPosition.Begin(this.Items[Row,Col].Content.NumberSprite,0.1f,EndPos);
							Tween.Play();
							GameObject.Destroy(this.Items[Row,Col].Content.NumberSprite,0.2f);
							this.Items[Row,Col].Content = null;

							GameObject.Destroy(this.Items[Row,Index+Direction].Content.NumberSprite);
							this.Items[Row,Index+Direction].Content = null;

							// 更新Index
							Index+=Direction;

							this.IsActive = true;

							this.MergeAudioIndex = 4;
							
							this.SetAside(false);
							break;
						}
						// Equal values merge, and a 4096 neighbour is a merge candidate whatever
						// the mover's value, subject to the checks below.
						if(DesContent.Value==this.Items[Row,Col].Content.Value ||DesContent.Value==4096)
						{
							// Meeting an equal tile worth 2048 or more flags victory and stops
							// without merging; the mover still slides beside it.
							if(DesContent.Value>=MaxValue && DesContent.Value<4096)
							{
								this.IsVictory = true;
								break;
							}
							// Stops a freshly created tile from merging again in the same line.
							// For example, 2,2,4 swiped left gives 4,4, not 8.
							if(this.LastCreatedValue>0)
							{
								if(this.LastCreatedContent==DesContent)
								{
									break;
								}	
							}

							// Tiles below 32 cannot enter a 4096 tile and stop beside it.
							if(this.Items[Row,Col].Content.Value<32 && DesContent.Value==4096)
							{
								break;
							}

							//产生一个新的Content
							int NewValue = this.Items[Row,Col].Content.Value*2;
							// The mover slides onto the destination and is destroyed after 0.2 s;
							// the destination gets a fresh tile of double the mover's value, so 8
							// into 8 gives 16 and 64 into 4096 gives 128.
							Vector3 DestroyPos =  this.Items[Row,Index+Direction].LocalPos;
							TweenPosition Tween = TweenPosition.Begin(this.Items[Row,Col].Content.NumberSprite,0.1f,DestroyPos);
							Tween.Play();

							GameObject.Destroy(this.Items[Row,Col].Content.NumberSprite,0.2f);
							this.Items[Row,Col].Content = null;
							GameObject.Destroy(this.Items[Row,Index+Direction].Content.NumberSprite);
							this.Items[Row,Index+Direction].Content = null;
							// LastCreatedContent marks the new tile so a later tile in this line
							// cannot merge into it.
							this.Items[Row,Index+Direction].Content = this.LastCreatedContent = this.CreateNumberContent(NewValue,DestroyPos);

							// 记录上一次产生的number 
							this.LastCreatedValue = NewValue;


							// NowLevel keeps the highest tile created this game.
							if(this.LastCreatedValue>this.NowLevel)
							{
								this.NowLevel = this.LastCreatedValue;
							}

							// 音频效果
							if(NewValue==1024)
							{
								this.MergeAudioIndex = 2;
							}

							// Score rises by the new tile's value: merging two 16s adds 32.
							this.NowScore+=this.LastCreatedValue;

							// Index now names the destination, so the final step finds the mover's
							// cell empty and returns.
							Index+=Direction;

							this.IsActive = true;

							// 音频效果
							this.MergeAudioIndex = this.MergeAudioIndex<1?1:this.MergeAudioIndex;

							// Entering a 4096 tile also starts the aside timer.
							if(DesContent.Value>=4096)
							{
								this.SetAside(false);
							}
						
							break;
						}
						// Different values: the tile stops beside its neighbour.
						break;
					}
				}else
				{
					// Reached column 0.
					break;
				}
			}else if(Direction>0)
			{
				// Moving right, the walk stops at the last column.
				if(Index< this.Columns-1)
				{
					NumberContent DesContent = this.Items[Row,Index+Direction].Content;
					if(DesContent!=null ||Index<0)
					{
						// 如果不为空，则进行比较
						if(this.Items[Row,Col].Content==null) break;
						// Same 0-tile, victory, double-merge, 4096 and merge rules as the leftward
						// branch, mirrored.
						if(DesContent.Value==0)
						{

							if(this.Items[Row,Col].Content.Value<DestroyAsideLevel) break;

							Vector3 EndPos =  this.Items[Row,Index+Direction].LocalPos;
							TweenPosition Tween = TweenPosition.Begin(this.Items[Row,Col].Content.NumberSprite,0.1f,EndPos);
							Tween.Play();
							GameObject.Destroy(this.Items[Row,Col].Content.NumberSprite,0.2f);
							this.Items[Row,Col].Content = null;

							GameObject.Destroy(this.Items[Row,Index+Direction].Content.NumberSprite);
							this.Items[Row,Index+Direction].Content = null;

							// 更新Index
							Index+=Direction;

							this.IsActive = true;

							this.MergeAudioIndex = 4;

							this.SetAside(false);

							break;
						}else if(DesContent.Value==this.Items[Row,Col].Content.Value || DesContent.Value==4096)
						{
							if(DesContent.Value>=MaxValue && DesContent.Value<4096)
							{
								this.IsVictory = true;
								break;
							}

							if(this.LastCreatedValue>0)
							{
								if(this.LastCreatedContent==DesContent)
								{
									break;
								}	
							}


							if(this.Items[Row,Col].Content.Value<32 && DesContent.Value==4096)
							{
								break;
							}

							//产生一个新的Content
							int NewValue = this.Items[Row,Col].Content.Value*2;

							Vector3 DestroyPos =  this.Items[Row,Index+Direction].LocalPos;
							TweenPosition Tween = TweenPosition.Begin(this.Items[Row,Col].Content.NumberSprite,0.1f,DestroyPos);
							Tween.Play();

							GameObject.Destroy(this.Items[Row,Col].Content.NumberSprite,0.2f);
							this.Items[Row,Col].Content = null;
							
							GameObject.Destroy(this.Items[Row,Index+Direction].Content.NumberSprite);
							this.Items[Row,Index+Direction].Content = null;
							this.Items[Row,Index+Direction].Content = this.LastCreatedContent = this.CreateNumberContent(NewValue,DestroyPos);

							

							// 记录上一次产生的number 
							this.LastCreatedValue = NewValue;


							if(this.LastCreatedValue>this.NowLevel)
							{
								this.NowLevel = this.LastCreatedValue;
							}



							// 音频效果
							if(NewValue==1024)
							{
								this.MergeAudioIndex = 2;
							}

							this.NowScore+=this.LastCreatedValue;
							Index+=Direction;
							this.IsActive = true;

							// 音频效果
							this.MergeAudioIndex = this.MergeAudioIndex<1?1:this.MergeAudioIndex;

							if(DesContent.Value>=4096)
							{
								this.SetAside(false);
							}
							
							break;
						}
						break;
					}
				}else
				{
					break;
				}
			}else
			{
				break;
			}

			// Reached only after an empty neighbour: step into it and look one cell further.
			Index+=Direction;
		}

		// 反馈
		if(Index!=Col)
		{
			// Only a tile that slid without merging or removal is still in its cell; it tweens for
			// 0.1 s to its stop and moves in Items.
			NumberContent mContent = this.Items[Row,Col].Content;
			if(mContent==null)
			{
				return;
			}
			if(Index>=this.Columns)
			{
				return;
			}
			Vector3 EndPos =  this.Items[Row,Index].LocalPos;
			TweenPosition Tween = TweenPosition.Begin(mContent.NumberSprite,0.1f,EndPos);
			Tween.Play();

			this.Items[Row,Index].Content = mContent;
			this.Items[Row,Col].Content = null;
			this.IsActive = true;
		}
	}

	/// <summary>
	/// 处理垂直方向上的动作
	/// </summary>
	/// <param name="DirectionY">Direction y.</param>
	private void   VerticalMove(float DirectionY)
	{
		
		for(int j=0;j<this.Columns;j++)
		{
			// Reset per column for the same per-line merge guard.
			this.LastCreatedValue = 0;
			// 上
			if(DirectionY>0)
			{
				// Up visits rows from 0 and passes step -1, toward row 0, which sits at the top
				// since y falls by SizeY per row.
				for(int i=0;i<this.Rows;i++)
				{
					if(this.Items[i,j].Content!=null)
					{
						if(this.Items[i,j].Content.Value==0)continue;
						if(this.Items[i,j].Content.Value==4096) continue;
						this.VerticalFindDestination(i,j,-1);
					}
				}
			}

			// 下
			if(DirectionY<0)
			{
				// Down visits rows 3, 2, 1, 0 with step +1, so tiles nearest the bottom settle
				// first.
				for(int i=this.Rows;i>0;i--)
				{
					if(this.Items[i-1,j].Content!=null)
					{
						if(this.Items[i-1,j].Content.Value==0)continue;
						if(this.Items[i-1,j].Content.Value==4096) continue;
						this.VerticalFindDestination(i-1,j,1);
					}
				}
			}
		}		
	
	}

	/// <summary>
	/// 垂直方向的判断处理
	/// </summary>
	/// <param name="Row">Row.</param>
	/// <param name="Col">Col.</param>
	/// <param name="Direction">Direction.</param>
	private void VerticalFindDestination(int Row,int Col,int Direction)
	{
		
		// Same walk as HorizontalFindDestination along column Col; here Index is a row.
		int Index = Row;
		while(true)
		{
			if(Direction<0)
			{
				// 一直往上移动
				if(Index>0)
				{
					// 如果目的地不为空
					NumberContent DesContent = this.Items[Index+Direction,Col].Content;
					if(DesContent!=null || Index ==this.Rows)
					{
						// 如果不为空，则进行比较
						if(this.Items[Row,Col].Content==null) break;
						if(DesContent.Value==0)
						{
							if(this.Items[Row,Col].Content.Value<DestroyAsideLevel) break;
							
							Vector3 EndPos =  this.Items[Index+Direction,Col].LocalPos;
							TweenPosition Tween = TweenPosition.Begin(this.Items[Row,Col].Content.NumberSprite,0.1f,EndPos);
							Tween.Play();
							GameObject.Destroy(this.Items[Row,Col].Content.NumberSprite,0.2f);
							this.Items[Row,Col].Content = null;
							
							GameObject.Destroy(this.Items[Index+Direction,Col].Content.NumberSprite);
							this.Items[Index+Direction,Col].Content = null;
							
							// 更新Index
							Index+=Direction;
							
							this.IsActive = true;

							this.MergeAudioIndex = 4;

							this.SetAside(false);
							break;
						}
						// Merge rules match the horizontal case: victory stop at 2048 and up, one
						// merge per new tile per line, 4096 entered only by tiles of 32 or more.
						if(DesContent.Value==this.Items[Row,Col].Content.Value || DesContent.Value==4096)
						{
							if(DesContent.Value>=MaxValue && DesContent.Value<4096)
							{
								this.IsVictory = true;
								break;
							}

							if(this.LastCreatedValue>0)
							{
								if(this.LastCreatedContent==DesContent)
								{
									break;
								}	
							}

							
							if(this.Items[Row,Col].Content.Value<32 && DesContent.Value==4096)
							{
								break;
							}
							//产生一个新的Content
							int NewValue = this.Items[Row,Col].Content.Value*2;
							Vector3 DestroyPos =  this.Items[Index+Direction,Col].LocalPos;
							TweenPosition Tween = TweenPosition.Begin(this.Items[Row,Col].Content.NumberSprite,0.1f,DestroyPos);
							Tween.Play();

							GameObject.Destroy(this.Items[Row,Col].Content.NumberSprite,0.2f);
							this.Items[Row,Col].Content = null;

							GameObject.Destroy(this.Items[Index+Direction,Col].Content.NumberSprite);
							this.Items[Index+Direction,Col].Content = null;
							this.Items[Index+Direction,Col].Content = this.LastCreatedContent = this.CreateNumberContent(NewValue,DestroyPos);

							// Index advances before the bookkeeping here, unlike the horizontal
							// code; the result is the same.
							Index+=Direction;

							// 记录上一次产生的number 
							this.LastCreatedValue = NewValue;

							if(this.LastCreatedValue>this.NowLevel)
							{
								this.NowLevel = this.LastCreatedValue;
							}

							// 音频效果
							if(NewValue==1024)
							{
								this.MergeAudioIndex = 2;
							}

							this.NowScore+=this.LastCreatedValue;
							
							this.IsActive = true;

							// 音频效果
							this.MergeAudioIndex = this.MergeAudioIndex<1?1:this.MergeAudioIndex;
							
							if(DesContent.Value>=4096)
							{
								this.SetAside(false);
							}

							break;
						}
						break;
					}
				}else
				{
					break;
				}
			}else if(Direction>0)
			{
				// Moving down, the walk stops at the last row.
				if(Index< this.Rows-1)
				{
					NumberContent DesContent = this.Items[Index+Direction,Col].Content;
					if(DesContent!=null ||Index<0)
					{
						// 如果不为空，则进行比较
						if(this.Items[Row,Col].Content==null) break;
						if(DesContent.Value==0)
						{

							if(this.Items[Row,Col].Content.Value<DestroyAsideLevel) break;

							Vector3 EndPos =  this.Items[Index+Direction,Col].LocalPos;
							TweenPosition Tween = TweenPosition.Begin(this.Items[Row,Col].Content.NumberSprite,0.1f,EndPos);
							Tween.Play();
							GameObject.Destroy(this.Items[Row,Col].Content.NumberSprite,0.2f);
							this.Items[Row,Col].Content = null;

							GameObject.Destroy(this.Items[Index+Direction,Col].Content.NumberSprite);
							this.Items[Index+Direction,Col].Content = null;
							
							// 更新Index
							Index+=Direction;
							
							this.IsActive = true;
							
							this.MergeAudioIndex = 4;

							this.SetAside(false);

							break;
						}else if(DesContent.Value==this.Items[Row,Col].Content.Value|| DesContent.Value==4096)
						{
							if(DesContent.Value>=MaxValue && DesContent.Value<4096)
							{
								this.IsVictory = true;
								break;
							}

							if(this.LastCreatedValue>0)
							{
								if(this.LastCreatedContent==DesContent)
								{
									break;
								}	
							}

							if(this.Items[Row,Col].Content.Value<32 && DesContent.Value==4096)
							{
								break;
							}
							//产生一个新的Content
							int NewValue = this.Items[Row,Col].Content.Value*2;
							Vector3 DestroyPos =  this.Items[Index+Direction,Col].LocalPos;
							TweenPosition Tween = TweenPosition.Begin(this.Items[Row,Col].Content.NumberSprite,0.1f,DestroyPos);
							Tween.Play();
							
							GameObject.Destroy(this.Items[Row,Col].Content.NumberSprite,0.2f);
							this.Items[Row,Col].Content = null;
							
							GameObject.Destroy(this.Items[Index+Direction,Col].Content.NumberSprite);
							this.Items[Index+Direction,Col].Content = null;
							this.Items[Index+Direction,Col].Content = this.LastCreatedContent = this.CreateNumberContent(NewValue,DestroyPos);
							
							Index+=Direction;
							
							// 记录上一次产生的number 
							this.LastCreatedValue = NewValue;
							
							if(this.LastCreatedValue>this.NowLevel)
							{
								this.NowLevel = this.LastCreatedValue;
							}

							// 音频效果
							if(NewValue==1024)
							{
								this.MergeAudioIndex = 2;
							}

							this.NowScore+=this.LastCreatedValue;
							
							this.IsActive = true;

							// 音频效果
							this.MergeAudioIndex = this.MergeAudioIndex<1?1:this.MergeAudioIndex;
							
							if(DesContent.Value>=4096)
							{
								this.SetAside(false);
							}

							break;
						}
						break;
					}
				}else
				{
					break;
				}
			}else
			{
				break;
			}
			
			// Step into the empty cell and keep looking.
			Index+=Direction;
		}
		
		// 反馈
		if(Index!=Row)
		{
			// As in the horizontal case, only an unmerged tile still sits at Row and is moved to
			// its stop.
			NumberContent mContent = this.Items[Row,Col].Content;
			if(mContent==null) return;
			if(Index >= this.Rows) return;
			
			Vector3 EndPos =  this.Items[Index,Col].LocalPos;
			TweenPosition Tween = TweenPosition.Begin(mContent.NumberSprite,0.1f,EndPos);
			Tween.Play();
			
			this.Items[Index,Col].Content = mContent;
			this.Items[Row,Col].Content = null;
			this.IsActive = true;
		}
	}
}
