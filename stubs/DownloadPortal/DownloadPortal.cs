// Stand-in for the maker's download portal, which cannot be reached here.
// It serves one folder over HTTP on 127.0.0.1 only:
// - a search query (a path with "/metadata/search/") names a list by its keyword, e.g. "norvolix_update" in
//   "querystring=(norvolix_update * )" or "blueeplus_firmware" in "querystring=({...}: ? blueeplus_firmware)";
//   it is answered with the JSON item list {"Items":[{"LocalFileName":..., "Download":...}]} of the files
//   in the sub folder of that name (LocalFileName is the path inside that sub folder);
// - "/files/<keyword>/<path>" serves such a file.
// Run: mono DownloadPortal.exe <folder> [port], then set DownloadPortalAddress to http://127.0.0.1:<port>.
namespace Stubs.DownloadPortal
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using Newtonsoft.Json;

    public class DownloadPortal : IDisposable
    {
        private static readonly Regex Keyword = new Regex(@"\b[A-Za-z][A-Za-z0-9]*_[A-Za-z0-9_]+\b");

        private readonly string _root;
        private readonly HttpListener _listener = new HttpListener();
        private readonly Thread _thread;

        public DownloadPortal(string root, int port)
        {
            _root = Path.GetFullPath(root);
            Address = "http://127.0.0.1:" + port;
            _listener.Prefixes.Add(Address + "/");
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true };
            _thread.Start();
        }

        public string Address { get; }

        public static void Main(string[] args)
        {
            using (var portal = new DownloadPortal(args[0], args.Length > 1 ? int.Parse(args[1]) : 8080))
            {
                Console.WriteLine("Serving " + args[0] + " at " + portal.Address + "; Enter stops.");
                Console.ReadLine();
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception)
                {
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
            byte[] body;
            if (path.Contains("/metadata/search/"))
            {
                Match keyword = Keyword.Matches(Uri.UnescapeDataString(context.Request.Url.Query)).Cast<Match>().LastOrDefault();
                string folder = keyword == null ? null : Path.Combine(_root, keyword.Value);
                var items = folder == null || !Directory.Exists(folder)
                    ? new object[0]
                    : Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f).Select(f =>
                    {
                        string name = f.Substring(folder.Length + 1).Replace('\\', '/');
                        return (object)new { LocalFileName = name, Download = Address + "/files/" + keyword.Value + "/" + Uri.EscapeUriString(name) };
                    }).ToArray();
                body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { Items = items }));
                context.Response.ContentType = "application/json";
            }
            else if (path.StartsWith("/files/") && IsInside(Path.GetFullPath(Path.Combine(_root, path.Substring(7)))))
            {
                body = File.ReadAllBytes(Path.Combine(_root, path.Substring(7)));
            }
            else
            {
                context.Response.StatusCode = 404;
                return;
            }
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
        }

        private bool IsInside(string file)
        {
            return file.StartsWith(_root + Path.DirectorySeparatorChar) && File.Exists(file);
        }
    }
}
