// Stand-in for the game's score server: listens on 127.0.0.1 on the port given, takes each GET that
// the game sends through it as its proxy, prints the fields it received and answers 200.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Web;

class ScoreServer
{
	static void Main(string[] args)
	{
		TcpListener Listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
		Listener.Start();
		Console.WriteLine("Score server on 127.0.0.1:" + args[0]);
		while (true)
		{
			using (TcpClient Client = Listener.AcceptTcpClient())
			using (StreamReader Reader = new StreamReader(Client.GetStream()))
			{
				// "GET http://scores.example/interface/bbg/sava_top?name=..&key=..&score=..&leve=.. HTTP/1.1"
				Uri Target = new Uri(Reader.ReadLine().Split(' ')[1]);
				while (Reader.ReadLine() != "") { }
				var Fields = HttpUtility.ParseQueryString(Target.Query);
				Console.WriteLine(Target.AbsolutePath + ": name " + Fields["name"] + ", key " + Fields["key"] + ", score " + Fields["score"] + ", leve " + Fields["leve"]);
				StreamWriter Writer = new StreamWriter(Client.GetStream());
				Writer.Write("HTTP/1.1 200 OK\r\nContent-Length: 2\r\nConnection: close\r\n\r\nOK");
				Writer.Flush();
			}
		}
	}
}
