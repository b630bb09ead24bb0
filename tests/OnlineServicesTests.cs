/*
 * Runs the GUI's two online clients against servers started in the test process on loopback ports.
 * NorvoLixWebRequest talks plain HTTP to a ServiceHub.Hub, and Onboarding.GetLoginJson talks HTTPS
 * to a SmartServiceSignIn.SignInService. xUnit builds the TestCertificate fixture once per class
 * and hands it to every test, so the HTTPS server has a certificate this user's Mono accepts. Each
 * test instance gets its own temporary directory for the servers' files, which Dispose deletes.
 * Every client call goes through Within, so a server that never answers fails the test after 30
 * seconds.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Prilatix.NorvoLix.GUI;
using Prilatix.NorvoLix.GUI.Helper;
using Xunit;

namespace Prilatix.Tests
{
    /// <summary>
    /// The TLS setup of these tests: a self-signed server certificate for 127.0.0.1, made once with
    /// openssl and kept in this user's local data, trusted by Mono for this user only (cert-sync --user).
    /// </summary>
    public class TestCertificate
    {
        /// <summary>
        /// Paths of the PKCS#12 file the HTTPS server loads and of the PEM certificate handed to
        /// cert-sync.
        /// </summary>
        public readonly string Pfx, Pem;

        public TestCertificate()
        {
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Prilatix.Tests", "tls");
            Pfx = Path.Combine(dir, "server.pfx");
            Pem = Path.Combine(dir, "server.pem");
            // The key pair is generated only when the PFX is missing, so later runs reuse the same
            // certificate.
            if (!File.Exists(Pfx))
            {
                Directory.CreateDirectory(dir);
                Run(dir, "openssl", "req -x509 -newkey rsa:2048 -nodes -days 3650 -subj \"/CN=Prilatix tests 127.0.0.1\" "
                    + "-addext subjectAltName=IP:127.0.0.1,DNS:127.0.0.1 -keyout server.key -out server.pem");
                // The export uses an empty password, matching certificatePassword in the sign-in
                // config, and SHA1/3DES encryption in place of openssl's defaults.
                Run(dir, "openssl", "pkcs12 -export -inkey server.key -in server.pem -out server.pfx -passout pass: "
                    + "-keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1");
            }
            Run(dir, "cert-sync", "--quiet --user server.pem");
        }

        private static void Run(string dir, string file, string arguments)
        {
            var start = new ProcessStartInfo(file, arguments) { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true };
            using (Process process = Process.Start(start))
            {
                // Both streams are read to their end before the wait, and their text goes into the
                // exception message.
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                // A run counts as failed when it has not exited after 30 seconds or exits with a
                // nonzero code.
                if (!process.WaitForExit(30000) || process.ExitCode != 0)
                    throw new InvalidOperationException(file + " failed: " + output);
            }
        }
    }

    public class OnlineServicesTests : IClassFixture<TestCertificate>, IDisposable
    {
        private readonly TestCertificate _certificate;
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "online-" + Guid.NewGuid().ToString("N"));

        public OnlineServicesTests(TestCertificate certificate)
        {
            _certificate = certificate;
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Binding to port 0 lets the OS pick an unused loopback port, and the listener is stopped
        /// so that the server under test can bind that port.
        /// </summary>
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static T Within<T>(Func<T> call)
        {
            Task<T> task = Task.Run(call);
            // WaitAny returns -1 when the 30 seconds pass with the task still unfinished.
            if (Task.WaitAny(new Task[] { task }, TimeSpan.FromSeconds(30)) < 0)
                throw new TimeoutException("no answer within 30 s");
            // GetResult rethrows the call's own exception rather than an AggregateException, so
            // Assert.Throws<WebException> sees it directly.
            return task.GetAwaiter().GetResult();
        }

        [Fact]
        public void ServiceRequestDeliversFieldsAndZipToServiceHub()
        {
            int port = FreePort();
            var hub = new ServiceHub.Hub(port, Path.Combine(_dir, "hub"));
            hub.Start();
            try
            {
                string zipPath = Path.Combine(_dir, "request.zip");
                using (ZipArchive zip = ZipFile.Open(zipPath, ZipArchiveMode.Create))
                    using (var writer = new StreamWriter(zip.CreateEntry("device.xml").Open()))
                        writer.Write("<Device />");

                // The field values carry umlauts and a line break, so the comparison below also
                // covers text that needs encoding.
                var request = new NorvoLixWebRequest
                {
                    Token = "<API_TOKEN>", SenderCompany = "Kühltechnik AG", SenderName = "M. Muster", SenderEmail = "m@example.com",
                    Message = "Alarm 12\nbitte prüfen", ServiceHubEmail = "hub@example.com", XmlData = "<Settings />", BinaryFilePath = zipPath
                };
                Within(() => request.CallWebService("http://127.0.0.1:" + port + "/api/enquiry"));

                // The hub is expected to make exactly one directory for the request, and Single
                // fails when there are none or more than one.
                string received = Directory.GetDirectories(Path.Combine(_dir, "hub")).Single();
                // Each text field is read back from a file named after the field, with a .txt
                // extension.
                Func<string, string> field = name => File.ReadAllText(Path.Combine(received, name + ".txt"));
                Assert.Equal(new[] { "<API_TOKEN>", "Kühltechnik AG", "M. Muster", "m@example.com", "Alarm 12\nbitte prüfen", "hub@example.com", "<Settings />" },
                    new[] { "token", "senderCompany", "senderName", "senderEmail", "message", "serviceHubEmail", "xmlData" }.Select(field));
                // The uploaded zip is expected as the only file in the request's files
                // subdirectory.
                using (ZipArchive zip = ZipFile.OpenRead(Directory.GetFiles(Path.Combine(received, "files")).Single()))
                    using (var reader = new StreamReader(zip.GetEntry("device.xml").Open()))
                        Assert.Equal("<Device />", reader.ReadToEnd());
            }
            finally
            {
                hub.Stop();
            }
        }

        [Theory]
        [InlineData("secret", true)]
        [InlineData("wrong", false)]
        public void OnboardingSignsInThenGetsTheUnitsSettings(string password, bool accepted)
        {
            int port = FreePort();
            string ca = Path.Combine(_dir, "broker-ca.pem");
            File.WriteAllText(ca, "-----BEGIN CERTIFICATE-----\nbroker CA of this test\n-----END CERTIFICATE-----\n");
            string config = Path.Combine(_dir, "signin.json");
            // JsonConvert.ToString quotes and escapes the PFX path for JSON. The server accepts
            // only the password secret, its onboarding block holds the broker data checked below,
            // and caFile is given as a bare file name.
            File.WriteAllText(config, "{ \"port\": " + port + ", \"certificate\": " + Newtonsoft.Json.JsonConvert.ToString(_certificate.Pfx)
                + ", \"certificatePassword\": \"\", \"clientId\": \"onboarding\", \"username\": \"service\", \"password\": \"secret\", \"tokenLifetime\": 60,"
                + " \"onboarding\": { \"host\": \"broker.test\", \"port\": 8883, \"tenantId\": \"t-7\", \"authUser\": \"unit-7\", \"authPassword\": \"pw-7\", \"caFile\": \"broker-ca.pem\" } }");
            var service = new SmartServiceSignIn.SignInService(config);
            service.Start();
            try
            {
                string host = "https://127.0.0.1:" + port;
                // Wrapping the call in a Func lets the refused case run it inside Assert.Throws.
                Func<responseJson> login = () => Within(() => Onboarding.GetLoginJson(3311500, "K123456", "service", password,
                    host + "/onboarding/v1/device", host + "/auth/realms/SmartService/protocol/openid-connect/token"));
                if (!accepted)
                {
                    // A wrong password must surface as a WebException whose response carries HTTP
                    // 401.
                    var refused = Assert.Throws<WebException>(() => login());
                    Assert.Equal(HttpStatusCode.Unauthorized, ((HttpWebResponse)refused.Response).StatusCode);
                    return;
                }
                responseJson answer = login();
                // Each answer field is compared with the config's onboarding block, and ca is
                // compared with the CA file's text.
                Assert.Equal(new object[] { "success", "broker.test", 8883, "t-7", "unit-7", "pw-7", File.ReadAllText(ca) },
                    new object[] { answer.state, answer.host, answer.port, answer.tenantId, answer.authUser, answer.authPassword, answer.ca });
                Assert.NotEmpty(answer.uuid);
            }
            finally
            {
                service.Stop();
            }
        }
    }
}
