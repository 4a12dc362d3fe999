// Stand-in for the Unity engine's WWW: a real HTTP GET, sent through the proxy in the machine's
// http_proxy setting where one is set.
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine
{
	public class WWW
	{
		Task<HttpResponseMessage> Request;

		public WWW(string url)
		{
			string Proxy = Environment.GetEnvironmentVariable("http_proxy");
			HttpClientHandler Handler = new HttpClientHandler { UseProxy = Proxy != null, Proxy = Proxy == null ? null : new WebProxy(Proxy) };
			this.Request = new HttpClient(Handler).GetAsync(url);
		}

		public bool isDone { get { return this.Request.IsCompleted; } }

		// Null on success, else the reason.
		public string error
		{
			get
			{
				if (!this.isDone) return null;
				if (this.Request.Status != TaskStatus.RanToCompletion) return this.Request.Exception == null ? "timed out" : this.Request.Exception.GetBaseException().Message;
				HttpResponseMessage Response = this.Request.Result;
				return Response.IsSuccessStatusCode ? null : (int)Response.StatusCode + " " + Response.ReasonPhrase;
			}
		}

		public static string EscapeURL(string s, Encoding e)
		{
			return HttpUtility.UrlEncode(s, e);
		}
	}
}
