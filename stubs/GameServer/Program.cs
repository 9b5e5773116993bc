// Stand-in for the game's server and its bundle CDN: one HttpListener on 127.0.0.1. POST /game takes one packet (JSON,
// Handlers.cs); GET /cdn/<folder>/appVersion.txt answers the app version, GET /cdn/<folder>/<name>.unity3d the bundle
// <name>: the folder <data>/AssetDatas/<name> (or the file <data>/AssetDatas/<name>.*) zipped, entries named by file name.
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;

static class Program
{
	// the app version the CDN announces (Downloader puts it in PlayerBaseInformationManager.appVersion)
	const int AppVersion = 3;

	static string dataPath;

	// GameServer [port [data folder]]; else the port of GAME_SERVER_URL (default 8580) and GAME_DATA_PATH (default the
	// src/ folder of the repo: the one holding Game.csproj, found upward from the working folder or from this source file)
	static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : new Uri(Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:8580/").Port;
		dataPath = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? FindData(Directory.GetCurrentDirectory()) ?? FindData(SourceFile());
		Handlers.Load(dataPath);
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Console.WriteLine("GameServer listening on http://127.0.0.1:" + port + "/ (packets POST /game, CDN GET /cdn/...), data " + dataPath);
		while (true)
		{
			HttpListenerContext c = listener.GetContext();
			string path = c.Request.Url.AbsolutePath;
			try
			{
				if (c.Request.HttpMethod == "POST" && path == "/game")
				{
					string body = new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEnd();
					Answer(c, 200, "application/json", Encoding.UTF8.GetBytes(Handlers.Packet(body)));
					continue;
				}
				byte[] file = c.Request.HttpMethod == "GET" && path.StartsWith("/cdn/") ? Cdn(path.Substring(path.LastIndexOf('/') + 1)) : null;
				Console.WriteLine(c.Request.HttpMethod + " " + path + (file == null ? " -> 404" : " -> " + file.Length + " bytes"));
				if (file == null) Answer(c, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
				else Answer(c, 200, "application/octet-stream", file);
			}
			catch (Exception e)
			{
				Console.WriteLine(path + ": " + e);
				Answer(c, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message));
			}
		}
	}

	static void Answer(HttpListenerContext c, int status, string type, byte[] body)
	{
		c.Response.StatusCode = status;
		c.Response.ContentType = type;
		c.Response.ContentLength64 = body.Length;
		c.Response.OutputStream.Write(body, 0, body.Length);
		c.Response.Close();
	}

	static byte[] Cdn(string file)
	{
		if (file == "appVersion.txt")
		{
			// with the UTF-8 byte order mark, which Downloader skips
			return Encoding.UTF8.GetBytes("\uFEFF" + AppVersion + "\n");
		}
		if (!file.EndsWith(".unity3d")) return null;
		string name = file.Substring(0, file.Length - ".unity3d".Length);
		string assets = Path.Combine(dataPath, "AssetDatas");
		string folder = Path.Combine(assets, name);
		string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder, "*", SearchOption.AllDirectories) : Directory.GetFiles(assets, name + ".*");
		if (files.Length == 0) return null;
		MemoryStream zip = new MemoryStream();
		using (ZipArchive archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
		{
			foreach (string f in files) archive.CreateEntryFromFile(f, Path.GetFileName(f));
		}
		return zip.ToArray();
	}

	static string SourceFile([CallerFilePath] string path = null)
	{
		return path;
	}

	static string FindData(string dir)
	{
		for (; dir != null; dir = Path.GetDirectoryName(dir))
		{
			if (File.Exists(Path.Combine(dir, "src", "Game.csproj"))) return Path.Combine(dir, "src");
		}
		return null;
	}
}
