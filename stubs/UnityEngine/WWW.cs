// Stand-in for Unity's UnityEngine.WWW: a web request over System.Net.Http. It starts in the
// constructor (GET, or POST of the given bytes) and is answered by the next frame: in the frame
// it was made it is not done; from the next frame on, isDone (and the results) wait for the reply
// (at most 10 s). Only loopback hosts are contacted; any other host errors without a connection.
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);
		static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = Timeout };

		readonly string m_Url;
		readonly int startFrame;
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		readonly Task<Reply> request;
		Reply reply;
		AssetBundle m_AssetBundle;

		sealed class Reply
		{
			public byte[] bytes = new byte[0];
			public string error;
		}

		public WWW(string url) : this(url, null) { }

		public WWW(string url, byte[] postData)
		{
			m_Url = url;
			startFrame = Time.frameCount;
			request = Send(url, postData, cancel.Token);
		}

		static async Task<Reply> Send(string url, byte[] postData, CancellationToken token)
		{
			Reply r = new Reply();
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
			{
				r.error = "Malformed URL: " + url;
				return r;
			}
			if (!IsLoopback(uri))
			{
				r.error = "Cannot resolve destination host: " + uri.Host;
				return r;
			}
			try
			{
				HttpResponseMessage response;
				if (postData != null)
				{
					ByteArrayContent content = new ByteArrayContent(postData);
					content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
					response = await client.PostAsync(uri, content, token).ConfigureAwait(false);
				}
				else
				{
					response = await client.GetAsync(uri, token).ConfigureAwait(false);
				}
				using (response)
				{
					r.bytes = await response.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
					if (!response.IsSuccessStatusCode)
					{
						r.error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (TaskCanceledException)
			{
				r.error = token.IsCancellationRequested ? "Request aborted" : "Request timeout";
			}
			catch (HttpRequestException e)
			{
				r.error = "Cannot connect to destination host: " + e.Message;
			}
			return r;
		}

		/// <summary>Only 127.0.0.1, ::1 and localhost are ever contacted.</summary>
		static bool IsLoopback(Uri uri)
		{
			if (uri.IsLoopback && string.Equals(uri.Host, "localhost", StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
			IPAddress address;
			return IPAddress.TryParse(uri.Host.Trim('[', ']'), out address) && IPAddress.IsLoopback(address);
		}

		/// <summary>The reply, waited for; null in the frame the request was made.</summary>
		Reply Result
		{
			get
			{
				if (reply != null) return reply;
				if (Time.frameCount == startFrame) return null;
				if (!request.Wait(Timeout + TimeSpan.FromSeconds(1)))
				{
					cancel.Cancel();
					reply = new Reply { error = "Request timeout" };
				}
				else
				{
					reply = request.Result;
				}
				return reply;
			}
		}

		public string url { get { return m_Url; } }

		/// <summary>False in the frame the request was made; from the next frame on, true once the reply is in.</summary>
		public bool isDone { get { return Result != null; } }

		public float progress { get { return isDone ? 1f : 0f; } }

		/// <summary>Null while not done or on success; the reason on a connection failure or an HTTP error status.</summary>
		public string error { get { Reply r = Result; return r == null ? null : r.error; } }

		public byte[] bytes { get { Reply r = Result; return r == null ? new byte[0] : r.bytes; } }

		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		/// <summary>The downloaded image: a blank texture named after the url (there is no decoder here).</summary>
		public Texture2D texture
		{
			get
			{
				Reply r = Result;
				if (r == null || r.error != null) return null;
				Texture2D tex = new Texture2D(0, 0);
				tex.name = m_Url;
				return tex;
			}
		}

		public Texture2D textureNonReadable { get { return texture; } }

		/// <summary>The downloaded bytes as a bundle (made once).</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (m_AssetBundle == null && isDone && error == null)
				{
					m_AssetBundle = AssetBundle.LoadFromMemory(bytes);
				}
				return m_AssetBundle;
			}
		}

		public void Dispose()
		{
			if (reply == null)
			{
				cancel.Cancel();
			}
		}
	}
}
