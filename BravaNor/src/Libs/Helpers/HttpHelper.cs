/*
 * Sends HTTP GET requests and returns the body either as text or as a list deserialized from JSON.
 * The DispatcherTimer is started with each request and aborts the stored request when its interval
 * ends. Both methods turn any request failure into an ArgumentException.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Windows.UI.Xaml;

namespace BravaNor.Libs.Helpers
{
	public class HttpHelper
	{
		private const string EXCEPTION_NULL_VALUE_MESSAGE = "Return Value is NULL";
		/// <summary>
		/// Both methods store their request here, so if one instance runs two requests at once, the
		/// timer aborts only the later one.
		/// </summary>
		private DispatcherTimer _timeoutTimer;
		private HttpWebRequest _request;

		public HttpHelper(int timeout = 2)
		{
			_timeoutTimer = new DispatcherTimer();
			_timeoutTimer.Tick += timeoutTimer_Tick;
			// The timeout counts seconds, so the default of 2 gives a two-second interval and
			// HTTP_QUERY_TIMEOUT gives ten.
			_timeoutTimer.Interval = new TimeSpan(0, 0, 0, timeout, 0);
		}

		#region Private functions

		void timeoutTimer_Tick(object sender, object e)
		{
			_timeoutTimer.Stop();

			if (_request != null)
			{
				_request.Abort();
			}
		}

		#endregion

		#region Public functions

		/// <summary>
		/// Deserialization happens after the try block, so malformed JSON surfaces as a Json.NET
		/// exception rather than as the ArgumentException.
		/// </summary>
		public async Task<List<T>> GetDataFromJsonWeb<T>(string urlToCall)
		{
			List<T> result;
			string res;

			// try catch des que l'on fait quelque de risqué (UI, call web service, call database...)
			try
			{
				_timeoutTimer.Start();
				_request = (HttpWebRequest)WebRequest.Create(urlToCall);
				_request.Method = HttpMethod.Get;
				HttpWebResponse httpWebResponse = (HttpWebResponse)await _request.GetResponseAsync();

				using (StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream()))
				{
					// Lecture de la réponse.
					res = streamReader.ReadToEnd();
				}

				// Replaces "=" between quotes with ":", so text such as {"a"="b"} parses as
				// {"a":"b"}.
				res = res.Replace("\"=\"", "\":\"");
			}
			catch (Exception)
			{
				// The original exception is dropped, and because the second argument is the
				// parameter name, the message constant appears there.
				throw new ArgumentException("WS (GetDataFromJsonWeb) exeption", EXCEPTION_NULL_VALUE_MESSAGE);
			}

			// Déserialisation de la réponse
			result = JsonConvert.DeserializeObject<List<T>>(res, new JsonSerializerSettings());

			return result;
		}

		public async Task<string> GetStringFromWeb(string urlToCall)
		{
			string result;

			// try catch des que l'on fait quelque de risqué (UI, call web service, call database...)
			try
			{
				_timeoutTimer.Start();
				_request = (HttpWebRequest)WebRequest.Create(urlToCall);
				_request.Method = HttpMethod.Get;

				HttpWebResponse httpWebResponse = (HttpWebResponse)await _request.GetResponseAsync();

				using (StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream()))
				{
					result = streamReader.ReadToEnd();
				}
			}
			catch (Exception)
			{
				throw new ArgumentException("WS (GetStringFromWeb) exeption", EXCEPTION_NULL_VALUE_MESSAGE);
			}

			return result;
		}

		#endregion
	}
}
