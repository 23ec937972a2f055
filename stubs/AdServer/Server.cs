// Stand-in for the ad networks' servers: one small HTTP server on 127.0.0.1 that the SDKs reach
// as their proxy. It takes absolute-form requests and CONNECT (then TLS with a self-signed
// certificate it keeps with its key and adds to the current user's Root store), serves the paths
// the SDKs call for the hosts they name, and keeps every request it received.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace AdServer
{
    public sealed class Server : IDisposable
    {
        private const string CertificateSubject = "CN=Ad server stand-in";
        private static readonly string[] TlsHosts = { "su-x.adnetwork.example", "su-x.adserver.example", "ads.sdkhost.example" };

        private readonly TcpListener listener;
        private readonly X509Certificate2 certificate = CreateTrustedCertificate();
        private readonly List<ReceivedRequest> received = new List<ReceivedRequest>();
        private Inventory inventory;
        private int nextTextAd;
        private int nextInterstitialAd;

        public Server(Inventory inventory, int port = 0)
        {
            Inventory = inventory;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Task.Run(AcceptLoop);
        }

        /// <summary>
        /// Setting it starts each list of ads from its first.
        /// </summary>
        public Inventory Inventory
        {
            get { return inventory; }
            set
            {
                inventory = value;
                nextTextAd = 0;
                nextInterstitialAd = 0;
            }
        }

        public Uri ProxyUri { get { return new Uri("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port); } }

        public Action<ReceivedRequest> OnReceived { get; set; }

        /// <summary>A copy of the requests received so far, oldest first.</summary>
        public List<ReceivedRequest> Received
        {
            get { lock (received) { return received.ToList(); } }
        }

        public void Clear()
        {
            lock (received) { received.Clear(); }
        }

        public void Dispose()
        {
            listener.Stop();
        }

        /// <summary>
        /// The certificate kept with its key in the current user's store, so that every running
        /// stand-in serves the same trusted one; a new one when none is kept or it nears its end.
        /// </summary>
        private static X509Certificate2 CreateTrustedCertificate()
        {
            using (var kept = new X509Store(StoreName.My, StoreLocation.CurrentUser))
            using (var root = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
            {
                kept.Open(OpenFlags.ReadWrite);
                root.Open(OpenFlags.ReadWrite);
                var certificate = kept.Certificates.Find(X509FindType.FindBySubjectDistinguishedName, CertificateSubject, false)
                    .FirstOrDefault(c => c.HasPrivateKey && c.NotAfter > DateTime.Now.AddDays(1));
                if (certificate == null)
                {
                    using (var key = RSA.Create(2048))
                    {
                        var request = new CertificateRequest(CertificateSubject, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                        var names = new SubjectAlternativeNameBuilder();
                        foreach (var host in TlsHosts)
                        {
                            names.AddDnsName(host);
                        }
                        request.CertificateExtensions.Add(names.Build());
                        request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
                        certificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
                    }
                    kept.Add(certificate);
                }
                root.Add(X509CertificateLoader.LoadCertificate(certificate.Export(X509ContentType.Cert)));
                return certificate;
            }
        }

        private async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    Stream stream = client.GetStream();
                    string tunnelHost = null;
                    while (true)
                    {
                        var head = ReadHead(stream);
                        if (head == null)
                        {
                            return;
                        }
                        var requestLine = head[0].Split(' ');
                        if (requestLine[0] == "CONNECT")
                        {
                            tunnelHost = requestLine[1].Split(':')[0];
                            Write(stream, Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection Established\r\n\r\n"));
                            var tls = new SslStream(stream);
                            tls.AuthenticateAsServer(certificate);
                            stream = tls;
                            continue;
                        }
                        var headers = head.Skip(1).Select(h => h.Split(new[] { ':' }, 2))
                            .ToDictionary(h => h[0].Trim().ToLowerInvariant(), h => h[1].Trim());
                        string length;
                        var body = new byte[headers.TryGetValue("content-length", out length) ? int.Parse(length) : 0];
                        for (int read = 0; read < body.Length;)
                        {
                            read += stream.Read(body, read, body.Length - read);
                        }
                        var uri = tunnelHost != null ? new Uri("https://" + tunnelHost + requestLine[1]) : new Uri(requestLine[1]);
                        var request = new ReceivedRequest
                        {
                            Method = requestLine[0],
                            Host = uri.Host,
                            Path = uri.AbsolutePath,
                            Query = ParsePairs(uri.Query.TrimStart('?')),
                            Form = ParsePairs(Encoding.UTF8.GetString(body))
                        };
                        lock (received)
                        {
                            received.Add(request);
                        }
                        if (OnReceived != null)
                        {
                            OnReceived(request);
                        }
                        Respond(stream, Answer(request, uri));
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// The body that answers a request, or null for 404.
        /// </summary>
        private byte[] Answer(ReceivedRequest request, Uri uri)
        {
            var inventory = Inventory;
            var path = request.Path;
            if (request.Host == "ads.sdkhost.example")
            {
                if (path.StartsWith("/syrevex/Tracking/"))
                {
                    return Encoding.UTF8.GetBytes("OK");
                }
                if (path.StartsWith("/syrevex/REST/"))
                {
                    // The service writes string pairs as "key"="value"; the SDK turns them back.
                    return Encoding.UTF8.GetBytes(JsonSerializer.Serialize(inventory.Campaigns).Replace("\":\"", "\"=\""));
                }
            }
            if (request.Host == "su-x.adserver.example" && path.StartsWith("/Serve2/"))
            {
                if (path == "/Serve2/GetAd")
                {
                    var ads = inventory.TextAds;
                    return Encoding.UTF8.GetBytes(ads.Count == 0 ? "{\"Status\":\"noAd\"}" : JsonSerializer.Serialize(ads[nextTextAd++ % ads.Count]));
                }
                return Encoding.UTF8.GetBytes("OK");
            }
            if (request.Host == "su-x.adnetwork.example" && path.StartsWith("/ServeInt/"))
            {
                if (path == "/ServeInt/GetAd")
                {
                    var ads = inventory.InterstitialAds;
                    return ads.Count == 0 ? null : Encoding.UTF8.GetBytes(JsonSerializer.Serialize(ads[nextInterstitialAd++ % ads.Count]));
                }
                return Encoding.UTF8.GetBytes("OK");
            }
            byte[] image;
            return inventory.Images.TryGetValue(uri.GetLeftPart(UriPartial.Path), out image) ? image : null;
        }

        private static void Respond(Stream stream, byte[] body)
        {
            var status = body != null ? "200 OK" : "404 Not Found";
            body = body ?? new byte[0];
            Write(stream, Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Length: " + body.Length + "\r\n\r\n"));
            Write(stream, body);
        }

        private static void Write(Stream stream, byte[] bytes)
        {
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
        }

        private static List<string> ReadHead(Stream stream)
        {
            var lines = new List<string>();
            var line = new StringBuilder();
            while (true)
            {
                var b = stream.ReadByte();
                if (b < 0)
                {
                    return null;
                }
                if (b == '\n')
                {
                    var text = line.ToString().TrimEnd('\r');
                    if (text.Length == 0)
                    {
                        return lines;
                    }
                    lines.Add(text);
                    line.Clear();
                }
                else
                {
                    line.Append((char)b);
                }
            }
        }

        private static Dictionary<string, string> ParsePairs(string text)
        {
            var pairs = new Dictionary<string, string>();
            foreach (var pair in text.Split('&').Where(p => p.Length > 0))
            {
                var parts = pair.Split(new[] { '=' }, 2);
                pairs[WebUtility.UrlDecode(parts[0])] = parts.Length > 1 ? WebUtility.UrlDecode(parts[1]) : string.Empty;
            }
            return pairs;
        }
    }
}
