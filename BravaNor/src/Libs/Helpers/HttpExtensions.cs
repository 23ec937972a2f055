/*
 * Turns HttpWebRequest's Begin/End calls into Tasks and names the HTTP methods as strings. Each
 * extension starts the Begin call with the request as its state and returns the
 * TaskCompletionSource's task at once. The callback, which can run on another thread, ends the
 * call and sets the result. The two differ on failure: a failed request stream faults the task,
 * while a failed response is handed back as a result.
 */
using System; 
using System.IO; 
using System.Net; 
using System.Threading.Tasks; 
 
namespace BravaNor.Libs.Helpers 
{
    public static class HttpExtensions
    {
        #region extensions methods
        /// <summary>
        /// Wraps the Begin/End pattern in a Task. An exception from EndGetRequestStream fails the
        /// task with that exception.
        /// </summary>
        public static Task<Stream> GetRequestStreamAsync(this HttpWebRequest request)
        {
            var taskComplete = new TaskCompletionSource<Stream>();
            request.BeginGetRequestStream((ar) =>
            {
                try
                {
                    var stream = request.EndGetRequestStream(ar);
                    taskComplete.TrySetResult(stream);
                }
                catch (Exception exc)
                {
                    taskComplete.TrySetException(exc);
                }
            }, request);
            return taskComplete.Task;
        }
        /// <summary>
        /// A WebException does not fault this task: its Response becomes the result, so an HTTP
        /// error such as 404 comes back as an HttpWebResponse whose StatusCode the caller has to
        /// check. When the exception carries no response, as after a failed connection, the result
        /// is null.
        /// </summary>
        public static Task<HttpWebResponse> GetResponseAsync(this HttpWebRequest request)
        {
            var taskComplete = new TaskCompletionSource<HttpWebResponse>();
            request.BeginGetResponse(asyncResponse =>
            {
                try
                {
                    // The request comes back through AsyncState because it is passed as the state
                    // argument of BeginGetResponse below.
                    HttpWebRequest responseRequest = (HttpWebRequest)asyncResponse.AsyncState;
                    HttpWebResponse someResponse = (HttpWebResponse)responseRequest.EndGetResponse(asyncResponse);
                    taskComplete.TrySetResult(someResponse);
                }
                catch (WebException webExc)
                {
                    HttpWebResponse failedResponse = (HttpWebResponse)webExc.Response;
                    taskComplete.TrySetResult(failedResponse);
                }
            }, request);
            return taskComplete.Task;
        }
        #endregion
    }
 
    /// <summary>
    /// Method names as the upper-case strings that HttpWebRequest.Method is set to.
    /// </summary>
    public static class HttpMethod
    {
        public static string Head
        {
            get { return "HEAD"; }
        }

        public static string Post
        {
            get { return "POST"; }
        }

        public static string Put
        {
            get { return "PUT"; }
        }

        public static string Get
        {
            get { return "GET"; }
        }

        public static string Delete
        {
            get { return "DELETE"; }
        }

        public static string Trace
        {
            get { return "TRACE"; }
        }

        public static string Options
        {
            get { return "OPTIONS"; }
        }

        public static string Connect
        {
            get { return "CONNECT"; }
        }

        public static string Patch
        {
            get { return "PATCH"; }
        }
    }
} 
