using System;
using System.IO;
using System.Collections.Generic;
/// <summary>
/// File helper.
/// 文件的存储和读写操作
/// </summary>
public class FileHelper
{
	public FileHelper ()
	{ 
	}
	/*
	 *Write File Function
	 */
	public static void WriteFile(string path,string name,string JsonStr)
	{
		// FileMode.Create replaces any existing file. WriteLine adds a line break after the
		// content.
		string FilePath=path+"//"+name;//file location
		FileStream NewStream=new FileStream(FilePath,FileMode.Create);
		StreamWriter NewWriter=new StreamWriter(NewStream);
		NewWriter.WriteLine(JsonStr);//Writer
		NewWriter.Close();
		NewWriter.Dispose();
	}
	/// <summary>
	/// Reads the file.
	/// </summary>
	/// <returns>The file.</returns>
	/// <param name="path">Path.</param>
	/// <param name="name">Name.</param>
	public static List<string> ReadFile(string path,string name)
	{
		StreamReader NewReader=null;
		List<string> Datalist=new List<string>();
		try{
			// Any failure to open is logged and gives an empty list, so a missing file reads the
			// same as an empty one.
			NewReader=File.OpenText(path+"//"+name);
		}catch(Exception e)
		{
			UnityEngine.Debug.Log(e.ToString());
			return Datalist;
		}
		string line;
		// ReadLine drops line terminators, so writing "a\nb" reads back as ["a","b"], with no
		// extra empty entry from the trailing newline.
		while((line=NewReader.ReadLine())!=null)//Read from file to File
		{
			Datalist.Add(line);
		}
		NewReader.Close();
		NewReader.Dispose();//release
		return Datalist;
	}
	/// <summary>
	/// Deletes the file.
	/// </summary>
	/// <param name="path">Path.</param>
	/// <param name="name">Name.</param>
	private void DeleteFile(string path,string name)
	{
		File.Delete(path+"//"+name);
	}
}
