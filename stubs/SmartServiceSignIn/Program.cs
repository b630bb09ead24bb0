// STAND-IN sign-in and onboarding service: takes the place of the smart-service cloud, which cannot be
// had here. It serves HTTPS on 127.0.0.1 with the certificate its configuration file names and answers
//   POST /auth/realms/SmartService/protocol/openid-connect/token (password grant: access token, or 401)
//   POST /onboarding/v1/device (with that token as Bearer: the unit's MQTT host, port, tenant, UUID,
//        credentials and CA certificate, the UUID kept per article and serial number)
// with the values of its configuration file (signin.json beside it shows the fields; relative paths are
// taken from the file's folder). It is a plain stand-in: it issues and checks its own tokens only.
// Start: mono SmartServiceSignIn.exe [CONFIG-FILE]
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SmartServiceSignIn
{
    public class SignInService
    {
        public const string TokenPath = "/auth/realms/SmartService/protocol/openid-connect/token";
        public const string OnboardingPath = "/onboarding/v1/device";

        private readonly JObject _config;
        private readonly X509Certificate2 _certificate;
        private readonly string _ca;
        private readonly TcpListener _listener;
        private readonly ConcurrentDictionary<string, DateTime> _tokens = new ConcurrentDictionary<string, DateTime>();
        private readonly ConcurrentDictionary<string, string> _uuids = new ConcurrentDictionary<string, string>();

        public SignInService(string configFile)
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(configFile));
            _config = JObject.Parse(File.ReadAllText(configFile));
            _certificate = new X509Certificate2(Path.Combine(dir, (string)_config["certificate"]), (string)_config["certificatePassword"]);
            _ca = File.ReadAllText(Path.Combine(dir, (string)_config["onboarding"]["caFile"]));
            _listener = new TcpListener(IPAddress.Loopback, (int)_config["port"]);
        }

        public void Start()
        {
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Stop();
        }

        private void Serve()
        {
            while (true)
            {
                TcpClient client;
                try { client = _listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Handle(client));
            }
        }

        private void Handle(TcpClient client)
        {
            using (client)
            using (var ssl = new SslStream(client.GetStream()))
            {
                try
                {
                    // Only TLS 1.2 is accepted, and no client certificate is asked for.
                    ssl.AuthenticateAsServer(_certificate, false, SslProtocols.Tls12, false);
                    string head = ReadHead(ssl);
                    string[] lines = head.Split(new[] { "\r\n" }, StringSplitOptions.None);
                    string[] start = lines[0].Split(' ');
                    var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    for (int i = 1; i < lines.Length; i++)
                    {
                        int colon = lines[i].IndexOf(':');
                        if (colon > 0)
                            headers[lines[i].Substring(0, colon).Trim()] = lines[i].Substring(colon + 1).Trim();
                    }
                    string length;
                    // Only a body sized by Content-Length is read; a chunked request body, which
                    // an HTTP/1.1 server must accept, is taken here as empty.
                    byte[] body = new byte[headers.TryGetValue("Content-Length", out length) ? int.Parse(length) : 0];
                    for (int read = 0, n; read < body.Length; read += n)
                        if ((n = ssl.Read(body, read, body.Length - read)) == 0)
                            throw new IOException("connection closed in the body");

                    int status;
                    JObject answer = Route(start[0], start[1], headers, Encoding.UTF8.GetString(body), out status);
                    Console.WriteLine("{0} {1}: {2}", start[0], start[1], status);
                    byte[] data = Encoding.UTF8.GetBytes(answer.ToString(Formatting.None));
                    // Each connection carries one request and the reply says Connection: close, so
                    // keep-alive is not offered.
                    byte[] top = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + " " + (HttpStatusCode)status + "\r\nContent-Type: application/json\r\nContent-Length: "
                        + data.Length + "\r\nConnection: close\r\n\r\n");
                    ssl.Write(top);
                    ssl.Write(data);
                    ssl.Flush();
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("connection dropped: " + ex.Message);
                }
            }
        }

        private static string ReadHead(Stream stream)
        {
            var head = new StringBuilder();
            while (!head.ToString().EndsWith("\r\n\r\n"))
            {
                int b = stream.ReadByte();
                if (b < 0)
                    throw new IOException("connection closed in the header");
                head.Append((char)b);
            }
            return head.ToString(0, head.Length - 4);
        }

        private JObject Route(string method, string path, Dictionary<string, string> headers, string body, out int status)
        {
            if (method == "POST" && path == TokenPath)
                return Token(body, out status);
            if (method == "POST" && path == OnboardingPath)
                return Onboard(headers, body, out status);
            status = 404;
            return new JObject { ["error"] = "not_found" };
        }

        private JObject Token(string body, out int status)
        {
            var form = new Dictionary<string, string>();
            // Only grant_type, client_id, username and password are checked; scope and any client
            // secret are ignored.
            foreach (string pair in body.Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0)
                    form[WebUtility.UrlDecode(pair.Substring(0, eq))] = WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            string value;
            if (!form.TryGetValue("grant_type", out value) || value != "password")
            {
                status = 400;
                return new JObject { ["error"] = "unsupported_grant_type" };
            }
            if (!form.TryGetValue("client_id", out value) || value != (string)_config["clientId"])
            {
                status = 401;
                return new JObject { ["error"] = "invalid_client" };
            }
            string username, password;
            if (!form.TryGetValue("username", out username) || !form.TryGetValue("password", out password)
                || username != (string)_config["username"] || password != (string)_config["password"])
            {
                status = 401;
                return new JObject { ["error"] = "invalid_grant", ["error_description"] = "Invalid user credentials" };
            }

            int lifetime = (int)_config["tokenLifetime"];
            byte[] random = new byte[32];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(random);
            // The token is 32 random bytes in base64url, an opaque value only this process can
            // check; it lives in memory, so a restart voids every token.
            string token = Convert.ToBase64String(random).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            _tokens[token] = DateTime.UtcNow.AddSeconds(lifetime);
            status = 200;
            // No refresh_token is issued, which OAuth 2.0 leaves optional, so a new token needs
            // the password again.
            return new JObject { ["access_token"] = token, ["token_type"] = "Bearer", ["expires_in"] = lifetime };
        }

        private JObject Onboard(Dictionary<string, string> headers, string body, out int status)
        {
            string authorization;
            DateTime expiry;
            if (!headers.TryGetValue("Authorization", out authorization) || !authorization.StartsWith("Bearer ")
                || !_tokens.TryGetValue(authorization.Substring(7), out expiry) || expiry < DateTime.UtcNow)
            {
                status = 401;
                return new JObject { ["error"] = "invalid_token" };
            }

            JObject device;
            try { device = JObject.Parse(body); }
            catch (JsonException) { device = new JObject(); }
            string article = (string)device["articleNumber"], serial = (string)device["serialNumber"];
            if (string.IsNullOrEmpty(article) || string.IsNullOrEmpty(serial))
            {
                status = 400;
                return new JObject { ["state"] = "error", ["error"] = "articleNumber and serialNumber are required" };
            }

            JToken onboarding = _config["onboarding"];
            status = 200;
            return new JObject
            {
                ["state"] = "success",
                ["host"] = onboarding["host"],
                ["port"] = onboarding["port"],
                ["tenantId"] = onboarding["tenantId"],
                ["uuid"] = _uuids.GetOrAdd(article + "/" + serial, _ => Guid.NewGuid().ToString()),
                ["authUser"] = onboarding["authUser"],
                ["authPassword"] = onboarding["authPassword"],
                ["ca"] = _ca
            };
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            string config = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "signin.json");
            var service = new SignInService(config);
            service.Start();
            Console.WriteLine("SmartServiceSignIn stand-in on https://127.0.0.1 (configuration {0}); Ctrl+C ends it", config);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
