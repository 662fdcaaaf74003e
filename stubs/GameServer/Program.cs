// Stand-in for the game's server: HttpListener on 127.0.0.1, the web API from memory and assets/ as static files.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class Program
	{
		public const string SessionHeader = "X-STAR-SESSION-ID";

		public static int Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 8780;
			string assets = Path.GetFullPath(args.Length > 1 ? args[1] : FindAssets());
			var listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Console.WriteLine("GameServer on http://127.0.0.1:" + port + "/ assets: " + assets);
			var api = new Api(new World());
			while (true)
			{
				HttpListenerContext ctx = listener.GetContext();
				try
				{
					Serve(ctx, api, assets);
				}
				catch (Exception e)
				{
					Console.WriteLine(e);
					ctx.Response.StatusCode = 500;
				}
				ctx.Response.Close();
			}
		}

		// リポジトリの assets/ を上に向かって探す
		private static string FindAssets()
		{
			for (var dir = new DirectoryInfo(Directory.GetCurrentDirectory()); dir != null; dir = dir.Parent)
			{
				string p = Path.Combine(dir.FullName, "assets");
				if (Directory.Exists(p))
				{
					return p;
				}
			}
			return "assets";
		}

		private static void Serve(HttpListenerContext ctx, Api api, string assets)
		{
			string path = ctx.Request.Url.AbsolutePath.TrimStart('/');
			if (path.StartsWith("assets/"))
			{
				ServeFile(ctx, assets, Uri.UnescapeDataString(path.Substring("assets/".Length)));
				return;
			}
			JObject p = ReadParams(ctx.Request);
			JObject reply = api.Handle(path, p, ctx.Request.Headers[SessionHeader]);
			if (reply == null)
			{
				ctx.Response.StatusCode = 404;
				return;
			}
			Console.WriteLine(ctx.Request.HttpMethod + " /" + path + " -> " + reply["resultCode"]);
			byte[] body = Encoding.UTF8.GetBytes(reply.ToString(Newtonsoft.Json.Formatting.None));
			ctx.Response.ContentType = "application/json; charset=utf-8";
			ctx.Response.OutputStream.Write(body, 0, body.Length);
		}

		private static void ServeFile(HttpListenerContext ctx, string root, string rel)
		{
			string file = Path.GetFullPath(Path.Combine(root, rel));
			bool versionList = Path.GetFileName(file) == "v.b" && Directory.Exists(Path.GetDirectoryName(file));
			if (!file.StartsWith(root) || (!File.Exists(file) && !versionList))
			{
				ctx.Response.StatusCode = 404;
				return;
			}
			byte[] data = versionList ? VersionList(Path.GetDirectoryName(file)) : File.ReadAllBytes(file);
			ctx.Response.ContentType = "application/octet-stream";
			ctx.Response.OutputStream.Write(data, 0, data.Length);
		}

		// v.b: the platform folder's version list, a bundle holding the MD5 of every bundle file under it
		private static byte[] VersionList(string folder)
		{
			var list = new JArray();
			foreach (string f in Directory.GetFiles(folder, "*.muast", SearchOption.AllDirectories))
			{
				string hash = Convert.ToHexString(System.Security.Cryptography.MD5.HashData(File.ReadAllBytes(f))).ToLowerInvariant();
				list.Add(new JObject { ["name"] = Path.GetRelativePath(folder, f).Replace('\\', '/'), ["version"] = hash });
			}
			var text = new JObject { ["list"] = list }.ToString(Newtonsoft.Json.Formatting.None);
			var bundle = new JObject { ["assets"] = new JObject { ["v"] = new JObject { ["type"] = "TextAsset", ["text"] = text } }, ["scenes"] = new JArray() };
			// The bundle is the UnityFS signature followed by JSON text, unlike a real Unity asset
			// bundle, whose header and contents after that signature are binary.
			return Encoding.UTF8.GetBytes("UnityFS" + bundle.ToString(Newtonsoft.Json.Formatting.None));
		}

		// POST は JSON の本文、GET はクエリ文字列
		private static JObject ReadParams(HttpListenerRequest req)
		{
			var p = new JObject();
			var q = HttpUtility.ParseQueryString(req.Url.Query);
			foreach (string key in q.AllKeys)
			{
				if (key != null)
				{
					p[key] = q[key];
				}
			}
			if (req.HasEntityBody)
			{
				string text = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
				if (text.TrimStart().StartsWith("{"))
				{
					p.Merge(JObject.Parse(text));
				}
			}
			return p;
		}
	}
}
