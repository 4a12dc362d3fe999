// The start: the host's part that Unity plays on the device. It builds the game's scene, passes
// the commands typed in as input, runs the frames and prints the screen.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Game
{
	// As TablePanel plays them: 0 a move, 1 a merge, 2 a 1024, 3 the victory, 4 an aside, 5 the game over.
	static string[] ClipNames = { "move", "merge", "merge1024", "victory", "aside", "gameover" };

	// Loads the scene as Unity would and runs its first second.
	public static void Start()
	{
		Host.Reset();
		GameObject Root = new GameObject("Panel");
		Root.AddComponent<Panel>();
		Root.AddComponent<DSetting>();
		Root.AddComponent<AudioSource>();
		Root.AddComponent<BackGroundMusic>();
		GameObject Content = Child(Root, "Content");
		Child(Content, "TablePanel").AddComponent<TablePanel>().AudioArray = ClipNames.Select(n => new AudioClip { name = n }).ToArray();
		GameObject Frame = Child(Content, "FrameSprite");
		Child(Frame, "Score").AddComponent<UILabel>();
		Child(Frame, "BestScore").AddComponent<UILabel>();
		GameObject Title = Child(Child(Root, "BigContent"), "Title");
		Button<CancelButton>(Title, "CancelButton", "cancel");
		Button<DeletButton>(Title, "DeletButton", "delete");
		Host.RunFrames(1);
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject Item = new GameObject(name);
		Item.transform.parent = parent.transform;
		return Item;
	}

	static void Button<T>(GameObject parent, string name, string sprite) where T : Component, new()
	{
		GameObject Item = Child(parent, name);
		Child(Item, "Background").AddComponent<UISprite>().spriteName = sprite;
		Item.AddComponent<T>();
	}

	// One command, then one second of frames.
	public static void Run(string command)
	{
		string[] Words = command.Trim().Split(new char[] { ' ' }, 4);
		try
		{
			if (new[] { "left", "right", "up", "down" }.Contains(Words[0])) FingerGestures.Swipe(Enum.Parse<FingerGestures.SwipeDirection>(Words[0].ToUpper()));
			else if (Words[0] == "back") Host.PressKey(KeyCode.Escape);
			else if (Words[0] == "menu") Host.PressKey(KeyCode.Menu);
			else if (Words[0] == "home") Host.Pause(true);
			else if (Words[0] == "click")
			{
				GameObject Button = GameObject.Find(Words[1]);
				Button.SendMessage("OnPress", true);
				Button.SendMessage("OnClick");
			}
			else if (Words[0] == "send") GameObject.Find(Words[1]).SendMessage(Words[2], Words.Length > 3 ? Argument(Words[3]) : null);
			else Console.WriteLine("unknown command: " + command);
		}
		catch (Exception e)
		{
			Console.WriteLine(Words.Length > 1 && GameObject.Find(Words[1]) == null ? "no object " + Words[1] : e.ToString());
		}
		Host.RunFrames(1);
	}

	// "x,y,z" is a Vector3, anything else a string.
	static object Argument(string text)
	{
		float[] Numbers = text.Split(',').Select(p => float.TryParse(p, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : float.NaN).ToArray();
		return Numbers.Length == 3 && !Numbers.Any(float.IsNaN) ? new Vector3(Numbers[0], Numbers[1], Numbers[2]) : text;
	}

	// The tiles under TablePanel: the value from the prefab's name, the cell from the position.
	public static int[,] Board()
	{
		int[,] Cells = new int[4, 4];
		Transform Table = GameObject.Find("Panel/Content/TablePanel").transform;
		for (int i = 0; i < Table.childCount; i++)
		{
			Transform Tile = Table.GetChild(i);
			string Name = Tile.gameObject.name;
			Cells[(int)Math.Round((-50 - Tile.localPosition.y) / 104), (int)Math.Round((Tile.localPosition.x - 50) / 104)] = int.Parse(Name.Substring(5, Name.IndexOf('(') - 5));
		}
		return Cells;
	}

	public static string Label(string name)
	{
		return GameObject.Find("Panel/Content/FrameSprite/" + name).GetComponent<UILabel>().text;
	}

	// The objects under Panel beside its content: the dialogs open.
	public static string[] Dialogs()
	{
		Transform Root = GameObject.Find("Panel").transform;
		return Enumerable.Range(0, Root.childCount).Select(i => Root.GetChild(i).gameObject.name).Where(n => n != "Content" && n != "BigContent").ToArray();
	}

	public static string Screen()
	{
		int[,] Cells = Board();
		string Text = "Score " + Label("Score") + "   BestScore " + Label("BestScore") + "\n";
		for (int i = 0; i < 4; i++) Text += string.Concat(Enumerable.Range(0, 4).Select(j => (Cells[i, j] == 0 ? "." : Cells[i, j].ToString()).PadLeft(6))) + "\n";
		Text += "Dialogs: " + string.Join(", ", Dialogs()) + "\n";
		return Text + "Music: " + (GameObject.Find("Panel").GetComponent<AudioSource>().isPlaying ? "playing" : "off") + "\n";
	}

	static void Main()
	{
		Start();
		Console.Write(Screen());
		string Line;
		while (!Host.Closed && (Line = Console.ReadLine()) != null)
		{
			if (Line.Trim() == "") continue;
			Console.WriteLine("> " + Line);
			Run(Line);
			Console.Write(Screen());
		}
	}
}
