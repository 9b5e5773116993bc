// Stand-in for Unity's WWW and Caching: real HTTP (HttpClient) or file:// reads in the background (tracked by PlayerLoop), URL prefixes mapped by
// the UNITY_URL_MAP setting ("prefix=replacement;prefix2=replacement2"); the bundle cache is a folder under persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();

		readonly Task task;
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		AssetBundle bundle;

		public string error { get; private set; }
		public byte[] bytes { get; private set; }

		// GET, or POST when there is postData
		public WWW(string url, byte[] postData = null, Dictionary<string, string> headers = null)
		{
			task = Fetch(Map(url), postData, headers, null);
			PlayerLoop.Track(task);
		}

		WWW(string url, string cacheFile)
		{
			task = File.Exists(cacheFile) ? Task.Run(() => bytes = File.ReadAllBytes(cacheFile)) : Fetch(Map(url), null, null, cacheFile);
			PlayerLoop.Track(task);
		}

		// the cache is keyed by the URL's file name and the version, as Unity's is
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url, Caching.FileOf(url, version));
		}

		public bool isDone { get { return task.IsCompleted; } }

		/// <summary>
		/// Jumps from 0 to 1 here, unlike Unity's WWW, which reports partial download progress.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }

		public string text { get { return bytes == null ? "" : AssetFiles.Decode(bytes); } }

		public AssetBundle assetBundle
		{
			get
			{
				if (bundle == null && bytes != null && error == null) bundle = new AssetBundle(bytes);
				return bundle;
			}
		}

		public void Dispose()
		{
			cancel.Cancel();
		}

		async Task Fetch(string address, byte[] postData, Dictionary<string, string> headers, string cacheFile)
		{
			try
			{
				if (address.StartsWith("file://")) bytes = await File.ReadAllBytesAsync(address.Substring(7), cancel.Token);
				else
				{
					HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, address);
					if (postData != null)
					{
						request.Content = new ByteArrayContent(postData);
						request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
					}
					if (headers != null)
					{
						foreach (KeyValuePair<string, string> h in headers)
						{
							if (request.Headers.TryAddWithoutValidation(h.Key, h.Value)) continue;
							request.Content.Headers.Remove(h.Key);
							request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					}
					using (HttpResponseMessage response = await client.SendAsync(request, cancel.Token))
					{
						bytes = await response.Content.ReadAsByteArrayAsync(cancel.Token);
						if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
				if (cacheFile != null && error == null)
				{
					Directory.CreateDirectory(Path.GetDirectoryName(cacheFile));
					File.WriteAllBytes(cacheFile, bytes);
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		// read each time, so that a test may set it
		static string Map(string address)
		{
			foreach (string pair in (Environment.GetEnvironmentVariable("UNITY_URL_MAP") ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = pair.IndexOf('=');
				if (address.StartsWith(pair.Substring(0, eq))) return pair.Substring(eq + 1) + address.Substring(eq);
			}
			return address;
		}
	}

	public static class Caching
	{
		/// <summary>
		/// Stored but never enforced here, unlike Unity, which evicts older bundles to stay under
		/// this limit.
		/// </summary>
		public static long maximumAvailableDiskSpace { get; set; }

		public static bool ready { get { return true; } }

		static string Folder { get { return Path.Combine(Application.persistentDataPath, "Cache"); } }

		// <cache>/<file name of the URL>/<version>
		internal static string FileOf(string url, int version)
		{
			string name = url.Split('?')[0];
			name = name.Substring(name.LastIndexOf('/') + 1);
			return Path.Combine(Folder, name, version.ToString());
		}

		public static bool IsVersionCached(string url, int version)
		{
			return File.Exists(FileOf(url, version));
		}

		public static bool MarkAsUsed(string url, int version)
		{
			string file = FileOf(url, version);
			if (!File.Exists(file)) return false;
			File.SetLastWriteTimeUtc(file, DateTime.UtcNow);
			return true;
		}

		public static bool CleanCache()
		{
			if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
			// Always gives true here, whereas Unity returns false when cached files are in use.
			return true;
		}
	}
}
