using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using AdServer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The one stand-in ad server of the test run, set as the proxy of every request.
    /// </summary>
    internal static class TestServer
    {
        private static readonly Lazy<Server> server = new Lazy<Server>(() =>
        {
            var started = new Server(new Inventory());
            var proxy = new WebProxy(started.ProxyUri);
            HttpClient.DefaultProxy = proxy;
            WebRequest.DefaultWebProxy = proxy;
            return started;
        });

        public static Server Serve(Inventory inventory)
        {
            server.Value.Inventory = inventory;
            server.Value.Clear();
            return server.Value;
        }

        /// <summary>
        /// Runs the action with every request sent to another proxy, such as one that is not there.
        /// </summary>
        public static void ThroughProxy(string proxyUri, Action act)
        {
            var proxy = new WebProxy(proxyUri);
            var testProxy = WebRequest.DefaultWebProxy;
            HttpClient.DefaultProxy = proxy;
            WebRequest.DefaultWebProxy = proxy;
            try
            {
                act();
            }
            finally
            {
                HttpClient.DefaultProxy = testProxy;
                WebRequest.DefaultWebProxy = testProxy;
            }
        }

        /// <summary>
        /// Polls until the probe gives a value other than its default, or ten seconds pass.
        /// </summary>
        public static T WaitFor<T>(Func<T> probe)
        {
            var deadline = DateTime.UtcNow.AddSeconds(10);
            T value = probe();
            while (Equals(value, default(T)) && DateTime.UtcNow < deadline)
            {
                Thread.Sleep(20);
                value = probe();
            }
            return value;
        }
    }
}
