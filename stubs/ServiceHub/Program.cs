// STAND-IN service hub: takes the place of the maker's server that receives service requests, which
// cannot be had here. It listens on 127.0.0.1, accepts the request as a multipart/form-data POST and
// stores what it received in a folder: one subfolder per request, each text field as <name>.txt and
// each file in files/ under the name it was sent with. It answers 200 with the request's folder name.
// Start: mono ServiceHub.exe PORT FOLDER
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;

namespace ServiceHub
{
    public class Hub
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _folder;
        private int _count;

        public Hub(int port, string folder)
        {
            _folder = folder;
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public void Start()
        {
            Directory.CreateDirectory(_folder);
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                try { Answer(context, 200, Receive(context.Request)); }
                catch (Exception ex) { Answer(context, 400, ex.Message); }
            }
        }

        private string Receive(HttpListenerRequest request)
        {
            // Any other method gets 400 with this message from Serve, where HTTP would answer 405.
            if (request.HttpMethod != "POST")
                throw new InvalidOperationException("POST expected");
            var body = new StreamContent(request.InputStream);
            body.Headers.ContentType = MediaTypeHeaderValue.Parse(request.ContentType);
            MultipartMemoryStreamProvider parts = body.ReadAsMultipartAsync().GetAwaiter().GetResult();

            string name = DateTime.UtcNow.ToString("yyyyMMddTHHmmss") + "-" + Interlocked.Increment(ref _count);
            string dir = Path.Combine(_folder, name);
            Directory.CreateDirectory(Path.Combine(dir, "files"));
            foreach (HttpContent part in parts.Contents)
            {
                ContentDispositionHeaderValue disposition = part.Headers.ContentDisposition;
                string field = disposition.Name.Trim('"');
                byte[] data = part.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                // Path.GetFileName strips folders from the sent names, so every file lands flat in
                // files/ and a later file with the same name replaces an earlier one.
                if (disposition.FileName != null)
                    File.WriteAllBytes(Path.Combine(dir, "files", Path.GetFileName(disposition.FileName.Trim('"'))), data);
                else
                    File.WriteAllBytes(Path.Combine(dir, Path.GetFileName(field) + ".txt"), data);
            }
            Console.WriteLine("{0} {1}: request stored in {2}", request.HttpMethod, request.Url.AbsolutePath, dir);
            return name;
        }

        private static void Answer(HttpListenerContext context, int status, string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
            context.Response.Close();
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: mono ServiceHub.exe PORT FOLDER");
                return 2;
            }
            var hub = new Hub(int.Parse(args[0]), args[1]);
            hub.Start();
            Console.WriteLine("ServiceHub stand-in on http://127.0.0.1:{0}/, storing in {1}; Ctrl+C ends it", args[0], args[1]);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
