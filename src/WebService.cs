/*
 * Wraps the app's HTTP calls to its back-end services and turns the JSON replies into typed
 * objects. Most requests are form-encoded POSTs that carry the shared token. Several helpers check
 * connectivity first. They deserialize with null and missing members ignored. On failure they
 * return default(T), an empty ResponseMain or an error object, and write the reason into the
 * static pesan string, which callers read after the await. Static state steers later calls:
 * isLoadDomain picks between two hosts and flips on some exception messages, and the timeout grows
 * after timeouts and resets after a success. CekAksesLokal chooses the local host that
 * PostApiLoadLokal then uses.
 */
using TalsaVex.Service;
using TalsaVex.Service.Respons;
using MelsaFen;
using Newtonsoft.Json;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace TalsaVex
{
	public class WebService
	{
		/// <summary>
		/// These base addresses go through Here when the class initializes, so setting
		/// TALSAVEX_SERVER before first use redirects every request built from them.
		/// </summary>
		public static readonly string BASEURL = Here("http://203.0.113.10/torlevex2internal");
		public static readonly string BASEURLDC = Here("http://192.168.100.2:8000");
		public static readonly string BASEURLMR = Here("http://192.168.100.89:9000");
		public const string BASEURLDCV = "http://192.168.100.14:9000";
		public static readonly string BASEDOMAIN = Here("https://apps.retailer.example");
		/// <summary>
		/// This must stay below BASEURLMR, because static initializers run in text order and an
		/// earlier position would copy null. CekAksesLokal later overwrites it with whichever local
		/// host answered.
		/// </summary>
		public static string BASEURLLOKAL = WebService.BASEURLMR;
		/// <summary>
		/// When TALSAVEX_SERVER is set, the regex replaces only the leading scheme and host (with
		/// port) and keeps the path. A trailing slash on the variable is trimmed so the joined path
		/// does not get a double slash.
		/// </summary>
		public static string Here(string url) => string.IsNullOrEmpty(Environment.GetEnvironmentVariable("TALSAVEX_SERVER")) ? url : System.Text.RegularExpressions.Regex.Replace(url, "^[a-z]+://[^/]+", Environment.GetEnvironmentVariable("TALSAVEX_SERVER").TrimEnd('/'));
		/// <summary>
		/// True when the data-center host answered CekAksesLokal. PostApiLoadLokal then uses the
		/// /ApiLokal paths instead of the mirror's lowercase ones.
		/// </summary>
		public static bool IsDatacenter = false;

		/// <summary>
		/// Form field names shared by the POST helpers. The server reads these exact keys.
		/// </summary>
		public const string TOKEN_KEY = "token";
		public const string QUERY_KEY = "query";
		public const string REGID_KEY = "regid";
		public const string EMAIL_KEY = "email";
		public const string DEVICEID_KEY = "deviceid";
		public const string DEVICENAME_KEY = "devicename";
		public const string DEVICEOS_KEY = "deviceos";
		public const string QUERYTEMP_KEY = "queryinsert";
		public const string KODECUST_KEY = "kodecust";
		public const string KODESPK_KEY = "kodespk";
		/// <summary>
		/// Action codes for PostData. getURL maps them to URL suffixes, and PostData logs the raw
		/// reply for any code from ACT_EXEC up.
		/// </summary>
		public const int ACT_QUERY = 0;
		public const int ACT_EXEC = 1;
		public const int ACT_REPORT = 2;
		public const int ACT_SAVE = 3;
		public const string PUBLIC_TOKEN = "YOUR_PUBLIC_TOKEN";
		/// <summary>
		/// The timeout in seconds. The WebRequest-based loaders use it directly (times 1000 for
		/// milliseconds), while the HttpClient helpers use timeoutWebClient derived from it.
		/// </summary>
		private static int timeoutValue = 60;
		private const int timeoutDefault = 60;
		/// <summary>
		/// False sends API calls to BASEDOMAIN and true sends them to BASEURL. The catch blocks
		/// flip it so the next call tries the other host.
		/// </summary>
		public static bool isLoadDomain = false;
		/// <summary>
		/// Write-only. It stores the seconds and rebuilds timeoutWebClient as minutes plus leftover
		/// seconds. For example, 90 gives 1 minute 30 seconds, 150 gives 2 minutes 30, and 45 stays
		/// 45 seconds because values under 60 skip the split.
		/// </summary>
		public static int SetTimeout 
		{
			set
			{
				try
				{
					timeoutValue = value;
					int nValue = timeoutValue;
					int comp = 0;
					if (nValue >= timeoutDefault)
					{
						nValue = (timeoutValue % timeoutDefault);
						comp = (timeoutValue / timeoutDefault);
					}
					timeoutWebClient = new TimeSpan(0, comp, nValue);
				}
				catch { }
			}
		}
		/// <summary>
		/// Called after each successful load so one slow period does not leave the enlarged timeout
		/// in place. It only acts when timeoutValue differs from 60, so timeoutWebClient keeps its
		/// initial 2 minutes until something calls SetTimeout.
		/// </summary>
		public static void resetTimeout()
		{
			try
			{
				if (timeoutValue != timeoutDefault)
				{
					SetTimeout = timeoutDefault;
				}
			}
			catch { }
		}
		/// <summary>
		/// Multiplies the current timeout. From 30 with the default factor it jumps by 4 to 120
		/// instead of 60. From the start value of 60 it goes 120, then 240, and so on until
		/// resetTimeout.
		/// </summary>
		public static void DoubleTimeout(int pengali = 2)
		{
			try
			{
				if (timeoutValue == 30 && pengali == 2) { pengali = 4; }
				int comp = (timeoutValue * pengali);
				SetTimeout = comp;
			}
			catch { }
		}
		/// <summary>
		/// Device registration token sent as regid by regFirebaseToken and pushReceicePing.
		/// Whatever code obtains the token must set it before those calls.
		/// </summary>
		public static string TOKEN_FIREBASE { get; set; }
		/// <summary>
		/// The HttpClient timeout. It starts at 2 minutes and is only replaced when SetTimeout
		/// runs.
		/// </summary>
		public static TimeSpan timeoutWebClient = new TimeSpan(0, 2, 0);
		/// <summary>
		/// Status of the most recent request: "Mulai" while running, "Success" on a parsed reply,
		/// otherwise an error text. All methods share it, so read it right after awaiting the call
		/// of interest.
		/// </summary>
		public static string pesan = "";
		/// <summary>
		/// Posts the query text and optional insert text to the /db endpoint chosen by action. It
		/// returns the parsed reply or default(T), with the reason left in pesan. No timeout is set
		/// here, so the HttpClient default applies.
		/// </summary>
		public static async System.Threading.Tasks.Task<T> PostData<T>(int action,string query, string queryins="")
		{
			
			if (CrossConnectivity.Current.IsConnected)
			{
				pesan = "Mulai";
				try
				{
					T feed = default(T);
					var parameters = new Dictionary<string, string>()
						{
							{ TOKEN_KEY, PUBLIC_TOKEN},
							{ QUERY_KEY, query},
							{ QUERYTEMP_KEY, queryins},
						};

					var uri = getURL(action);
					var httpClient = new HttpClient();

					var jsonSettings = new JsonSerializerSettings()
					{
						NullValueHandling = NullValueHandling.Ignore,
						MissingMemberHandling = MissingMemberHandling.Ignore
					};

					var content = new FormUrlEncodedContent(parameters);
					content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
					var response = await httpClient.PostAsync(uri, content).ConfigureAwait(false);
					if (response.IsSuccessStatusCode)
					{
						var result = await response.Content.ReadAsStringAsync();
						// Only exec, report and save replies are logged. Query results can be
						// large and are not printed.
						if (action >= ACT_EXEC)
						{
							Global.ShowLog("Hasil: " + result);
						}
						try
						{
							feed = JsonConvert.DeserializeObject<T>(result, jsonSettings);
							pesan = "Success";
							return feed;
						}
						catch (System.Exception ex) {
							pesan = ex.Message ?? "";
						}
					}
					else
					{
						pesan = "Not Success Load webservice";
					}

				}
				catch (System.Exception ex) {
					pesan = ex.Message??"";
				}


			}


			else
			{
				pesan = "No Internet";
			}
			Global.ShowLog("Pesan : "+pesan);
			return default(T);
		}
		/// <summary>
		/// Parses data with the same lenient settings as the request helpers. Malformed JSON
		/// returns default(T) instead of throwing.
		/// </summary>
		public static T JsonToObject<T>(string data)
		{
			var jsonSettings = new JsonSerializerSettings()
			{
				NullValueHandling = NullValueHandling.Ignore,
				MissingMemberHandling = MissingMemberHandling.Ignore
			};
			try
			{
				return JsonConvert.DeserializeObject<T>(data,jsonSettings);
			}
			catch { return default(T); }
		}
		/// <summary>
		/// Like PostData, but action 0 goes to the select endpoint and any other value goes to
		/// exec. A successful parse also resets the timeout.
		/// </summary>
		public static async System.Threading.Tasks.Task<T> PostData2<T>(int action, string query, string queryins = "")
		{
			if (CrossConnectivity.Current.IsConnected)
			{
				pesan = "Mulai";
				try
				{
					T feed = default(T);
					var parameters = new Dictionary<string, string>()
						{
							{ TOKEN_KEY, PUBLIC_TOKEN},
							{ QUERY_KEY, query},
							{ QUERYTEMP_KEY, queryins},
						};
					// Any action other than 0, including report or save codes, is sent to exec.
					var uri = Here(action == 0?"http://203.0.113.10/torlevex2internal/db/select":"http://203.0.113.10/torlevex2internal/db/exec");
					var httpClient = new HttpClient();
					var jsonSettings = new JsonSerializerSettings()
					{
						NullValueHandling = NullValueHandling.Ignore,
						MissingMemberHandling = MissingMemberHandling.Ignore
					};

					var content = new FormUrlEncodedContent(parameters);
					content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
					var response = await httpClient.PostAsync(uri, content).ConfigureAwait(false);

					if (response.IsSuccessStatusCode)
					{
						var result = await response.Content.ReadAsStringAsync();
						if (action == 1)
						{
							Global.ShowLog("Hasil: "+result);
						}
						try
						{
							feed = JsonConvert.DeserializeObject<T>(result, jsonSettings);
							pesan = "Success";
							resetTimeout();
							return feed;
						}
						catch (System.Exception ex) { pesan = ex.Message ?? ""; }
					}
					else
					{
						pesan = "Not Success Load webservice";
					}

				}
				catch (System.Exception ex) { pesan = ex.Message ?? ""; }
			}


			else
			{
				pesan = "No Internet";
			}
			Global.ShowLog("Pesan : " + pesan);
			return default(T);
		}

		/// <summary>
		/// Posts the given fields to the named method under /Api on the host chosen by
		/// isLoadDomain. Unlike the loaders, it adds no token or staff fields, so the caller must
		/// supply them.
		/// </summary>
		public static async System.Threading.Tasks.Task<T> PostApiURL<T>(string method,Dictionary<string, string> parameters)
		{
			if (CrossConnectivity.Current.IsConnected)
			{
				pesan = "Mulai";
				try
				{
					T feed = default(T);
					var uri = BASEDOMAIN + "/Api/" + method;
					// The host is picked before the request, so a flip in the catch below only
					// affects the next call.
					if (isLoadDomain)
					{
						uri = BASEURL + "/Api/" + method;
					}

					var httpClient = new HttpClient();
					httpClient.Timeout = timeoutWebClient;
					var jsonSettings = new JsonSerializerSettings()
					{
						NullValueHandling = NullValueHandling.Ignore,
						MissingMemberHandling = MissingMemberHandling.Ignore
					};

					var content = new FormUrlEncodedContent(parameters);
					content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
					Global.ShowLog("Proses Ambil data ");
					var response = await httpClient.PostAsync(uri, content).ConfigureAwait(false);
					if (response.IsSuccessStatusCode)
					{
						var result = await response.Content.ReadAsStringAsync();
						try
						{
							feed = JsonConvert.DeserializeObject<T>(result, jsonSettings);
							pesan = "Success";
							resetTimeout();
							Global.ShowLog(method + ": " + pesan);
							return feed;
						}
						catch (System.Exception ex) { pesan = method+": "+ex.Message ?? ""; }
					}
					else
					{
						pesan = method+": Not Success Load webservice";
					}

				}
				catch (System.Exception ex) {
					pesan = method+"X: " + ex.Message ?? "";
					if (ex.Message.ToLower().Contains("stream"))
					{
						isLoadDomain = !isLoadDomain;
					}
					else if (ex.Message.ToLower().Contains("trustfailure"))
					{
						isLoadDomain = !isLoadDomain;
					}
					else if (ex.Message.ToLower().Contains("operation was canceled"))
					{
						DoubleTimeout(2);

					}
					else if (ex.Message.ToLower().Contains("timed out"))
					{
						DoubleTimeout(2);
					}
				}


			}


			else
			{
				pesan = "No Internet";
			}
			Global.ShowLog("Pesan : " + pesan);
			return default(T);
		}
		/// <summary>
		/// HttpClient version of PostApiLoad. It sends kode, token and staff identity to apiLoad,
		/// or to api2Load when isReportType is false. It returns default(T) on failure instead of
		/// an error object.
		/// </summary>
		public static async System.Threading.Tasks.Task<T> PostApiLoadX<T>(string kodeAPI, Dictionary<string, string> parameters = null, bool isReportType = true)
		{
			if (CrossConnectivity.Current.IsConnected)
			{
				pesan = "Mulai";
				try
				{
					T feed = default(T);
					String domain = BASEDOMAIN;
					if (isLoadDomain)
					{
						domain = BASEURL;
					}
					string uri = domain + "/Api/apiLoad";
					if (!isReportType)
					{
						uri = domain + "/Api/api2Load";
					}
					// parameters is mutated, so the caller's dictionary gains kode, token, staff
					// and username. Passing the same dictionary again makes Add throw on the
					// duplicate key, which lands in the outer catch.
					if (parameters == null)
					{
						parameters = new Dictionary<string, string>();
					}
					parameters.Add("kode", kodeAPI);
					parameters.Add(TOKEN_KEY, PUBLIC_TOKEN);
					// With no staff logged in, StaffLogin is null, the first Add throws, and the
					// request goes without staff and username.
					try
					{
						parameters.Add("staff", MelsaFen.App.StaffLogin.KodeStaff);
						parameters.Add("username", MelsaFen.App.StaffLogin.UserName);
					}
					catch { }
					var httpClient = new HttpClient();
					httpClient.Timeout = timeoutWebClient;
					var jsonSettings = new JsonSerializerSettings()
					{
						NullValueHandling = NullValueHandling.Ignore,
						MissingMemberHandling = MissingMemberHandling.Ignore
					};
					// Logs the timeout as minutes and seconds, for example 01:30 for a 90-second
					// timeout.
					Global.ShowLog("Kode:" + kodeAPI + " =>T:" + httpClient.Timeout.ToString("mm\\:ss"));
																										
					var content = new FormUrlEncodedContent(parameters);
					content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
					var response = await httpClient.PostAsync(uri, content).ConfigureAwait(false);

					if (response.IsSuccessStatusCode)
					{
						var result = await response.Content.ReadAsStringAsync();
						try
						{
							feed = JsonConvert.DeserializeObject<T>(result, jsonSettings);
							pesan = "Success";
							resetTimeout();
							Global.ShowLog(kodeAPI+": "+pesan);
							return feed;
						}
						catch (System.Exception ex) { pesan = kodeAPI+":"+ex.Message??""; }
					}
					else
					{
						pesan = kodeAPI+": Not Success Load webservice";
					}

				}
				catch (System.Exception ex) {
					pesan =kodeAPI+": "+ex.Message??"";
					if (ex.Message.ToLower().Contains("stream"))
					{
						isLoadDomain = !isLoadDomain;
					}
					else if (ex.Message.ToLower().Contains("trustfailure"))
					{
						isLoadDomain = true;
					}
					else if (ex.Message.ToLower().Contains("operation was canceled"))
					{
						DoubleTimeout(2);

					}
					else if (ex.Message.ToLower().Contains("timed out"))
					{
						DoubleTimeout(2);
					}
				}


			}


			else
			{
				pesan = kodeAPI+": No Internet";
			}
			Global.ShowLog("Pesan : " + pesan);
			return default(T);
		}
		/// <summary>
		/// Returns false as soon as any value contains an ampersand. The ## padding does not change
		/// that test. A null dictionary makes foreach throw, the empty catch swallows it, and the
		/// result stays true.
		/// </summary>
		public static bool ValidParams(Dictionary<string, string> nParams = null)
		{
			var result = true;
			try
			{
				foreach(var p in nParams){
					if (("##"+p.Value+"##").Contains("&"))
					{
						result = false;
						break;
					}
				}
			}
			catch { }
			return result;
		}
		/// <summary>
		/// Builds a failure reply with the same shape as a server response: pesan, status "false"
		/// and an empty result list. pesan is inserted without escaping, so a quote or backslash in
		/// it stops the text from parsing.
		/// </summary>
		public static string getErrJson(string pesan)
		{
			return "{\"pesan\":\"" + pesan + "\",\"status\":\"false\",\"result\":[]}";
		}
		/// <summary>
		/// Main report loader. It validates the parameters, sends a form body through WebRequest
		/// with a timeout of timeoutValue seconds, and parses the reply. On a rejected ampersand or
		/// an exception it returns a T built from getErrJson, so callers see status "false" instead
		/// of null.
		/// </summary>
		public static async System.Threading.Tasks.Task<T> PostApiLoad<T>(string kodeAPI, Dictionary<string, string> parameters = null, bool isReportType = true)
		{
			T feed = default(T);
			bool isErr = false;
			var jsonSettings = new JsonSerializerSettings()
			{
				NullValueHandling = NullValueHandling.Ignore,
				MissingMemberHandling = MissingMemberHandling.Ignore
			};
			try
			{
				// Values containing an ampersand are rejected before any network work.
				if (ValidParams(parameters))
				{
					var domain = BASEDOMAIN;
					if (isLoadDomain)
					{
						domain = BASEURL;
					}
					string uri = domain + "/Api/apiLoad";
					if (!isReportType)
					{
						uri = domain + "/Api/api2Load";
					}
					if (parameters == null)
					{
						parameters = new Dictionary<string, string>();
					}
					parameters.Add("kode", kodeAPI);
					parameters.Add(TOKEN_KEY, PUBLIC_TOKEN);
					try
					{
						parameters.Add("staff", MelsaFen.App.StaffLogin.KodeStaff);
						parameters.Add("username", MelsaFen.App.StaffLogin.UserName);
					}
					catch { }
					// Builds the form body by hand. Each key and value is percent-encoded and
					// pairs are joined with an ampersand, so a value of "A B" under key kode
					// becomes kode=A%20B. Null values are sent as empty.
					string param = "";
					foreach (var d in parameters)
					{
						param += (param.Equals("") ? "" : "&") + Uri.EscapeDataString(d.Key) + "=" + Uri.EscapeDataString(d.Value ?? "");
					}
					System.Net.WebRequest request = System.Net.WebRequest.Create(uri);
					request.Method = "POST";
					request.ContentType = "application/x-www-form-urlencoded";
					// WebRequest takes milliseconds, so the default 60 seconds becomes 60000.
					request.Timeout = timeoutValue *1000;
					Global.ShowLog("Kode:" + kodeAPI + " =>T:" + (request.Timeout/1000).ToString());
					byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(param);
					// Set the ContentLength property of the WebRequest.
					request.ContentLength = byteArray.Length;
					// Get the request stream.
					System.IO.Stream dataStream =  await request.GetRequestStreamAsync();

					// Write the data to the request stream.
					dataStream.Write(byteArray, 0, byteArray.Length);
					// Close the Stream object.
					dataStream.Close();
					// Get the response.
					System.Net.WebResponse response = await request.GetResponseAsync();

					// Get the stream containing content returned by the server.
					// The using block ensures the stream is automatically closed.
					using (dataStream = response.GetResponseStream())
					{
						// Open the stream using a StreamReader for easy access.
						System.IO.StreamReader reader = new System.IO.StreamReader(dataStream);

						// Read the content.
						string result = reader.ReadToEnd();

						// If the reply parses, the method returns here. If parsing fails, isErr
						// stays false, so the method falls through and returns default(T) rather
						// than an error object.
						try
						{
							feed = JsonConvert.DeserializeObject<T>(result, jsonSettings);
							pesan = "Success";
							resetTimeout();
							Global.ShowLog(kodeAPI + ": " + pesan);
							return feed;
						}
						catch (System.Exception ex) { pesan = kodeAPI + ":" + ex.Message ?? ""; }
					}

					// Close the response.
					response.Close();
				}
				else
				{
					pesan = "Silahakan Hilangkan Character & pada Inputan anda!";
					isErr = true;
				}
			}

			catch (System.Exception ex)
			{
				isErr = true;
				pesan = kodeAPI + ":" + ex.Message ?? "";
				if (ex.Message.ToLower().Contains("stream"))
				{
					isLoadDomain = !isLoadDomain;
				}
				else if (ex.Message.ToLower().Contains("trustfailure"))
				{
					isLoadDomain = !isLoadDomain;
				}
				else if (ex.Message.ToLower().Contains("operation was canceled"))
				{
					DoubleTimeout(2);
				}
				else if (ex.Message.ToLower().Contains("timed out"))
				{
					DoubleTimeout(2);
				}
			}


			// Runs only for rejected input or exceptions. If the error JSON cannot be turned into
			// T, feed stays default(T) and only a log line records it.
			try{
				if (isErr)
				{
					Global.ShowLog("Pesan : " + pesan);
					var err = getErrJson(pesan);
					feed = JsonConvert.DeserializeObject<T>(err, jsonSettings);

				}
			}
			catch (Exception ex) { Global.ShowLog("ERR:" + ex.Message);}
			return feed;
		}


		/// <summary>
		/// Same flow as PostApiLoad but against a fixed host through Here, with paths lacking the
		/// /Api prefix. It ignores isLoadDomain when choosing its host, yet its catch still flips
		/// isLoadDomain for the other loaders.
		/// </summary>
		public static async System.Threading.Tasks.Task<T> PostApiLoadV2<T>(string kodeAPI, Dictionary<string, string> parameters = null, bool isReportType = true)
		{
			T feed = default(T);
			bool isErr = false;
			var jsonSettings = new JsonSerializerSettings()
			{
				NullValueHandling = NullValueHandling.Ignore,
				MissingMemberHandling = MissingMemberHandling.Ignore
			};
			try
			{
				if (ValidParams(parameters))
				{
					var domain = Here("http://retailer.example:9000");
					string uri = domain + "/apiLoad";
					if (!isReportType)
					{
						uri = domain + "/api2Load";
					}
					if (parameters == null)
					{
						parameters = new Dictionary<string, string>();
					}
					parameters.Add("kode", kodeAPI);
					parameters.Add(TOKEN_KEY, PUBLIC_TOKEN);
					try
					{
						parameters.Add("staff", MelsaFen.App.StaffLogin.KodeStaff);
						parameters.Add("username", MelsaFen.App.StaffLogin.UserName);
					}
					catch { }
					string param = "";
					foreach (var d in parameters)
					{
						param += (param.Equals("") ? "" : "&") + Uri.EscapeDataString(d.Key) + "=" + Uri.EscapeDataString(d.Value ?? "");
					}
					System.Net.WebRequest request = System.Net.WebRequest.Create(uri);
					request.Method = "POST";
					request.ContentType = "application/x-www-form-urlencoded";
					request.Timeout = timeoutValue * 1000;
					Global.ShowLog("Kode:" + kodeAPI + " =>T:" + (request.Timeout / 1000).ToString());
					byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(param);
					
					request.ContentLength = byteArray.Length;
					// Get the request stream.
					System.IO.Stream dataStream = await request.GetRequestStreamAsync();

					// Write the data to the request stream.
					dataStream.Write(byteArray, 0, byteArray.Length);
					// Close the Stream object.
					dataStream.Close();
					// Get the response.
					
					System.Net.WebResponse response = await request.GetResponseAsync();

					// Get the stream containing content returned by the server.
					// The using block ensures the stream is automatically closed.
					using (dataStream = response.GetResponseStream())
					{
						// Open the stream using a StreamReader for easy access.
						System.IO.StreamReader reader = new System.IO.StreamReader(dataStream);

						// Read the content.
						string result = reader.ReadToEnd();

						try
						{
							feed = JsonConvert.DeserializeObject<T>(result, jsonSettings);
							pesan = "Success";
							resetTimeout();
							Global.ShowLog(kodeAPI + ": " + pesan);
							return feed;
						}
						catch (System.Exception ex) { pesan = kodeAPI + ":" + ex.Message ?? ""; }
					}

					// Close the response.
					response.Close();
				}
				else
				{
					pesan = "Silahakan Hilangkan Character & pada Inputan anda!";
					isErr = true;
				}
			}

			catch (System.Exception ex)
			{
				isErr = true;
				pesan = kodeAPI + ":" + ex.Message ?? "";
				if (ex.Message.ToLower().Contains("stream"))
				{
					isLoadDomain = !isLoadDomain;
				}
				else if (ex.Message.ToLower().Contains("trustfailure"))
				{
					isLoadDomain = !isLoadDomain;
				}
				else if (ex.Message.ToLower().Contains("operation was canceled"))
				{
					DoubleTimeout(2);
				}
				else if (ex.Message.ToLower().Contains("timed out"))
				{
					DoubleTimeout(2);
				}
			}


			try
			{
				if (isErr)
				{
					Global.ShowLog("Pesan : " + pesan);
					var err = getErrJson(pesan);
					feed = JsonConvert.DeserializeObject<T>(err, jsonSettings);

				}
			}
			catch (Exception ex) { Global.ShowLog("ERR:" + ex.Message); }
			return feed;
		}

		/// <summary>
		/// Maps ACT_REPORT, ACT_EXEC and ACT_SAVE to their suffixes. ACT_QUERY and any unknown code
		/// get the bare /db address.
		/// </summary>
		public static string getURL(int action)
		{
			string uri = Here("http://203.0.113.10/torlevex2internal/db");
			if (action == ACT_REPORT)
			{
				uri += "/report";
			}
			else if (action == ACT_EXEC)
			{
				uri += "/exec";
			}
			else if (action == ACT_SAVE)
			{
				uri += "/simpan";
			}
			return uri;
		}

		/// <summary>
		/// Registers the messaging token, login name and device details with the server. When the
		/// reply's status is "true", it marks the locally stored user activity as synced. Any
		/// failure returns an empty ResponseMain instead of null.
		/// </summary>
		public async static System.Threading.Tasks.Task<ResponseMain> regFirebaseToken()
		{
			ActivitasUser fcmData = null;
			try
			{
				// Read before the request so its Kode can be marked synced afterwards. If the read
				// fails, fcmData stays null and the sync step below is skipped through its catch.
				fcmData = SQLiteDB.getStatusUser();
			}
			catch { }
			var uri = BASEURL + "/db/regFirebaseToken";
			if (CrossConnectivity.Current.IsConnected)
			{
				pesan = "Mulai";
				try
				{
					var parameters = new Dictionary<string, string>()
						{
							{ TOKEN_KEY, PUBLIC_TOKEN},
							{ REGID_KEY, TOKEN_FIREBASE},
							{ EMAIL_KEY, MelsaFen.App.StaffLogin?.UserName},
							{ DEVICEID_KEY, Global.DeviceID},
							{ DEVICENAME_KEY, Global.getDeviceName},
							{ DEVICEOS_KEY, Global.DeviceOS},
						};
					var httpClient = new HttpClient();

					var jsonSettings = new JsonSerializerSettings()
					{
						NullValueHandling = NullValueHandling.Ignore,
						MissingMemberHandling = MissingMemberHandling.Ignore
					};

					var content = new FormUrlEncodedContent(parameters);
					content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
					var response = await httpClient.PostAsync(uri, content).ConfigureAwait(false);

					if (response.IsSuccessStatusCode)
					{
						var result = await response.Content.ReadAsStringAsync();
						try
						{
							var feed = JsonConvert.DeserializeObject<ResponseMain>(result, jsonSettings);
							pesan = "Success";
							try
							{
								// A null status or a missing fcmData throws here and is swallowed,
								// so the reply is still returned.
								if (feed.status.ToLower().Equals("true"))
								{
									SQLiteDB.SetSyncroned(fcmData.Kode);
								}
							}
							catch { }
							return feed;
						}
						catch (System.Exception ex) { pesan = ex.Message ?? ""; }
					}
					else
					{
						pesan = "Not Success Load webservice";
					}

				}
				catch (System.Exception ex) { }
			}
			Global.ShowLog("Pesan : " + pesan);
			return new ResponseMain();

		}
		/// <summary>
		/// Sends the messaging token and login name to the ping endpoint. It returns the parsed
		/// reply, or an empty ResponseMain on any failure.
		/// </summary>
		public async static System.Threading.Tasks.Task<ResponseMain> pushReceicePing()
		{
			var uri = BASEURL + "/db/pushReceicePing";
			if (CrossConnectivity.Current.IsConnected)
			{
				pesan = "Mulai";
				try
				{
					var parameters = new Dictionary<string, string>()
						{
							{ TOKEN_KEY, PUBLIC_TOKEN},
							{ REGID_KEY, TOKEN_FIREBASE},
							{ EMAIL_KEY, MelsaFen.App.StaffLogin?.UserName},
						};
					var httpClient = new HttpClient();

					var jsonSettings = new JsonSerializerSettings()
					{
						NullValueHandling = NullValueHandling.Ignore,
						MissingMemberHandling = MissingMemberHandling.Ignore
					};

					var content = new FormUrlEncodedContent(parameters);
					content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
					var response = await httpClient.PostAsync(uri, content).ConfigureAwait(false);

					if (response.IsSuccessStatusCode)
					{
						var result = await response.Content.ReadAsStringAsync();
						try
						{
							var feed = JsonConvert.DeserializeObject<ResponseMain>(result, jsonSettings);
							pesan = "Success";
							return feed;
						}
						catch (System.Exception ex) { pesan = ex.Message ?? ""; }
					}
					else
					{
						pesan = "Not Success Load webservice";
					}

				}
				catch (System.Exception ex) { }
			}
			Global.ShowLog("Pesan : " + pesan);
			return new ResponseMain();

		}
		/// <summary>
		/// Tells the server to log out the given email. An empty email is sent as an empty field.
		/// Failure yields an empty ResponseMain.
		/// </summary>
		public async static System.Threading.Tasks.Task<ResponseMain> LogOutUser(string email = "")
		{
			var uri = BASEURL + "/db/logOutUser";
			if (CrossConnectivity.Current.IsConnected)
			{
				pesan = "Mulai";
				try
				{
					var parameters = new Dictionary<string, string>()
						{
							{ TOKEN_KEY, PUBLIC_TOKEN},
							{ EMAIL_KEY, email},
						};
					var httpClient = new HttpClient();

					var jsonSettings = new JsonSerializerSettings()
					{
						NullValueHandling = NullValueHandling.Ignore,
						MissingMemberHandling = MissingMemberHandling.Ignore
					};

					var content = new FormUrlEncodedContent(parameters);
					content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
					var response = await httpClient.PostAsync(uri, content).ConfigureAwait(false);

					if (response.IsSuccessStatusCode)
					{
						var result = await response.Content.ReadAsStringAsync();
						try
						{
							var feed = JsonConvert.DeserializeObject<ResponseMain>(result, jsonSettings);
							pesan = "Success";
							return feed;
						}
						catch (System.Exception ex) { pesan = ex.Message ?? ""; }
					}
					else
					{
						pesan = "Not Success Load webservice";
					}

				}
				catch (System.Exception ex) { }
			}
			Global.ShowLog("Pesan : " + pesan);
			return new ResponseMain();

		}

		/// <summary>
		/// Wraps the statements in a T-SQL TRY with an explicit transaction. On error it rolls back
		/// if a transaction is still open and re-raises the original message and severity, so the
		/// caller sees the real failure and no partial writes.
		/// </summary>
		public static string getQueryMasterCommit(string query_update)
		{
			return " BEGIN TRY " +
				" BEGIN TRANSACTION " +
		 query_update +
		 " COMMIT " +
		 " END TRY " +
		 " BEGIN CATCH " +
		 " IF (@@TRANCOUNT > 0) ROLLBACK " +
		 " DECLARE @ErrMsg nvarchar(4000), @ErrSeverity int " +
		 " SELECT @ErrMsg = ERROR_MESSAGE(), @ErrSeverity = ERROR_SEVERITY() " +
		 " RAISERROR(@ErrMsg, @ErrSeverity, 1) " +
		 " END CATCH ";
		}
		/// <summary>
		/// Sends a test data message to the Firebase Cloud Messaging send endpoint for one device
		/// token. It blocks the calling thread, and it returns the raw response body or an empty
		/// string if anything throws.
		/// </summary>
		public static string SendPayloadFirebase(string regID)
		{

			string result = "";
			try
			{
				var tRequest = WebRequest.Create(Here("https://fcm.googleapis.com/fcm/send"));
				tRequest.Method = "post";

				tRequest.Headers.Add(string.Format("Authorization: key={0}", "YOUR_FCM_SERVER_KEY"));
				tRequest.Headers.Add(string.Format("Sender: id={0}", "YOUR_FCM_SENDER_ID"));
				tRequest.ContentType = "application/json";
				// Serialized as an object with "to" set to the token and a "data" object of type,
				// ping and message strings, so the receiving app handles it as a data message.
				var payload = new
				{
					to = regID,
					data = new
					{
						type = "data.ping",
						ping = "test Send",
						message = "silahkan coba",
					}
				};
				string postbody = JsonConvert.SerializeObject(payload).ToString();
				Byte[] byteArray = Encoding.UTF8.GetBytes(postbody);
				// ContentLength must be set before the request stream is opened, and the body must
				// be fully written before GetResponse sends it.
				tRequest.ContentLength = byteArray.Length;

				using (Stream dataStream = tRequest.GetRequestStream())
				{
					dataStream.Write(byteArray, 0, byteArray.Length);
					using (WebResponse tResponse = tRequest.GetResponse())
					{
						using (Stream dataStreamResponse = tResponse.GetResponseStream())
						{
							if (dataStreamResponse != null) using (StreamReader tReader = new StreamReader(dataStreamResponse))
								{
									String sResponseFromServer = tReader.ReadToEnd();
									result = sResponseFromServer;
								}
						}
					}
				}
			}
			catch (System.Exception ex) { }
			return result;
		}

		/// <summary>
		/// Asks the server about the given customer and SPK codes. On any success status it marks
		/// the current login activity as synced before parsing. It returns the parsed reply, or an
		/// empty ResponseMain on failure.
		/// </summary>
		public async static System.Threading.Tasks.Task<ResponseMain> CekStatusLunasSPK(string kodecust="", string kodespk = "")
		{
			var uri = BASEURL + "/db/cekStatusLunasSPK";
			if (CrossConnectivity.Current.IsConnected)
			{
				var aktifitas = SQLiteDB.LoginApps();
				pesan = "Mulai";
				try
				{
					var parameters = new Dictionary<string, string>()
						{
							{ TOKEN_KEY, PUBLIC_TOKEN},
							{ KODECUST_KEY, kodecust},
							{ KODESPK_KEY, kodespk},
						};
					var httpClient = new HttpClient();

					var jsonSettings = new JsonSerializerSettings()
					{
						NullValueHandling = NullValueHandling.Ignore,
						MissingMemberHandling = MissingMemberHandling.Ignore
					};

					var content = new FormUrlEncodedContent(parameters);
					content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
					var response = await httpClient.PostAsync(uri, content).ConfigureAwait(false);

					if (response.IsSuccessStatusCode)
					{
						var result = await response.Content.ReadAsStringAsync();
						try
						{
							// This runs before parsing, so the activity counts as synced even if
							// the reply fails to deserialize. A null result from LoginApps is
							// swallowed here.
							SQLiteDB.SetSyncroned(aktifitas.Kode);
						}
						catch { }
						try
						{
							Global.ShowLog("Hasil : " + result);
							var feed = JsonConvert.DeserializeObject<ResponseMain>(result, jsonSettings);
							pesan = "Success";
							return feed;
						}
						catch (System.Exception ex) { pesan = ex.Message ?? ""; }
					}
					else
					{
						pesan = "Not Success Load webservice";
					}

				}
				catch (System.Exception ex) { }
			}
			Global.ShowLog("Pesan : " + pesan);
			return new ResponseMain();

		}
		/// <summary>
		/// Probes the mirror first and the data center second, each through its ack endpoint. The
		/// first host that answers "connected" in any letter case becomes BASEURLLOKAL. If neither
		/// answers, the previous host and IsDatacenter stay unchanged and false is returned.
		/// </summary>
		public static async System.Threading.Tasks.Task<bool> CekAksesLokal()
		{
			var result = false;
			try
			{
				Global.ShowLog("try to COnnect MR");
				// The staff code is appended as-is. With no staff logged in, the staff value is
				// empty.
				var ack = await GetData(WebService.BASEURLMR + "/ack?staff=" + MelsaFen.App.StaffLogin?.KodeStaff);
				// A failed GetData returns "Gagal", which never equals "connected", so a failure
				// counts as not reachable without any extra check.
				result = ack.ToLower().Equals("connected");
				if (result)
				{
					WebService.IsDatacenter = false;
					WebService.BASEURLLOKAL = WebService.BASEURLMR;
				}
			}
			catch { }
			try
			{
				if (!result)
				{
					Global.ShowLog("try to COnnect DC");
					var ack = await GetData(WebService.BASEURLDC + "/ack?staff=" + MelsaFen.App.StaffLogin?.KodeStaff);
					result = ack.ToLower().Equals("connected");
					if (result)
					{
						WebService.IsDatacenter = true;
						WebService.BASEURLLOKAL = WebService.BASEURLDC;
					}
				}
			}
			catch { }
			if (result)
			{
				Global.ShowLog("Connected to " + (WebService.IsDatacenter ? "DataCenter" : "Mirror"));
			}
			else
			{
				Global.ShowLog("Disconnect from Lokal");
			}
			return result;
		}

		/// <summary>
		/// Plain GET using the shared timeout. It returns the body on a success status, otherwise
		/// the fixed text "Gagal" with the reason in pesan.
		/// </summary>
		public static async System.Threading.Tasks.Task<string> GetData(string url)
		{
			pesan = "Mulai";
			try
			{
				var httpClient = new HttpClient();
				httpClient.Timeout = timeoutWebClient;
				var jsonSettings = new JsonSerializerSettings()
				{
					NullValueHandling = NullValueHandling.Ignore,
					MissingMemberHandling = MissingMemberHandling.Ignore
				};

				var response = await httpClient.GetAsync(url).ConfigureAwait(false);

				if (response.IsSuccessStatusCode)
				{
					var result = await response.Content.ReadAsStringAsync();
					return result;
				}
				else
				{
					pesan = "Not Success Load webservice";
				}

			}
			catch (System.Exception ex) { pesan = ex.Message ?? ""; }
			Global.ShowLog("Pesan : " + pesan);
			return "Gagal";
		}
		/// <summary>
		/// Same request as PostApiLoadX, but sent to the local host that CekAksesLokal chose.
		/// Without that probe it defaults to the mirror paths. It skips the connectivity check and
		/// the ampersand validation.
		/// </summary>
		public static async System.Threading.Tasks.Task<T> PostApiLoadLokal<T>(string kodeAPI, Dictionary<string, string> parameters = null, bool isReportType = true)
		{
			pesan = "Mulai";
			try
			{


				T feed = default(T);
				// The data center serves the API under /ApiLokal with mixed-case names, while the
				// mirror uses lowercase paths at its root.
				string uri = BASEURLLOKAL + (IsDatacenter ? "/ApiLokal/apiLoad" : "/apiload");
				if (!isReportType)
				{
					uri = BASEURLLOKAL + (IsDatacenter ? "/ApiLokal/api2Load" : "/api2load");
				}
				if (parameters == null)
				{
					parameters = new Dictionary<string, string>();
				}
				parameters.Add("kode", kodeAPI);
				parameters.Add(TOKEN_KEY, PUBLIC_TOKEN);
				try
				{
					parameters.Add("staff", MelsaFen.App.StaffLogin.KodeStaff);
					parameters.Add("username", MelsaFen.App.StaffLogin.UserName);
				}
				catch { }
				var httpClient = new HttpClient();
				httpClient.Timeout = timeoutWebClient;
				var jsonSettings = new JsonSerializerSettings()
				{
					NullValueHandling = NullValueHandling.Ignore,
					MissingMemberHandling = MissingMemberHandling.Ignore
				};

				var content = new FormUrlEncodedContent(parameters);
				content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
				var response = await httpClient.PostAsync(uri, content).ConfigureAwait(false);

				if (response.IsSuccessStatusCode)
				{
					var result = await response.Content.ReadAsStringAsync();
					try
					{
						feed = JsonConvert.DeserializeObject<T>(result, jsonSettings);
						pesan = "Success";
						resetTimeout();
						return feed;
					}
					catch (System.Exception ex) { pesan = ex.Message ?? ""; }
				}
				else
				{
					pesan = "Not Success Load webservice";
				}

			}
			catch (System.Exception ex) { pesan = ex.Message ?? ""; }
			Global.ShowLog("Pesan : " + pesan);
			return default(T);
		}
		/// <summary>
		/// Fire-and-forget check run with a loading dialog. It asks api2Load for APPSVERSI, takes
		/// the first row, and offers to open the row's Keterangan link when that row's Kode is a
		/// higher version than the installed app.
		/// </summary>
		public static async void cekVersiApps()
		{
			using (var load = Acr.UserDialogs.UserDialogs.Instance.Loading("Loading..."))
			{
				try
				{
					var parameters = new Dictionary<string, string>()
						{
							{ "params[0]", "1"},
						};
					var model = await WebService.PostApiLoad<ModelUmum>("APPSVERSI", parameters,false);
					// PostApiLoad sets pesan to "Success" only after a parsed reply, so this
					// rejects error objects. An empty result list also stops here.
					if (WebService.pesan.ToLower().Equals("success") && model.result.Count > 0)
					{
						ModelUmum versiApps = null;
						foreach (var result in model.result) { versiApps = result; break; }
						try
						{
							// System.Version compares part by part as numbers, so installed 1.2.3
							// against released 1.10.0 compares 2 with 10 and prompts for the
							// update. A malformed version string throws and is swallowed, so no
							// prompt appears.
							if (new Version(Global.getVersiApps()) < new Version(versiApps.Kode.Trim()) && versiApps!=null)
							{
								var update =await Application.Current.MainPage.DisplayAlert("Update APPS", "V" + versiApps.Kode + " sudah rilis, Apakah anda ingin update Apps ini?", "Yes", "No");
								if (update)
								{
									await StaticItems.ExecuteUri(new Uri(versiApps.Keterangan));

								}

							}
						}
						catch { }
					}
				}
				catch { }

			}
		}
	}
}
