// Stand-in for the ad networks' servers: serves an inventory file until stopped, printing each
// request it receives.
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;

namespace AdServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var inventory = JsonSerializer.Deserialize<Inventory>(File.ReadAllText(args[0]));
            using (var server = new Server(inventory, int.Parse(args[1])))
            {
                server.OnReceived = r => Console.WriteLine("ad server received {0} {1}{2} {3}", r.Method, r.Host, r.Path, string.Join("&", (r.Form.Count > 0 ? r.Form : r.Query).Select(p => p.Key + "=" + p.Value)));
                Console.WriteLine("ad server listening at {0}", server.ProxyUri);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
