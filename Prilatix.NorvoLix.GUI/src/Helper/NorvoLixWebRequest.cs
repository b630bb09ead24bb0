using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Prilatix.NorvoLix.GUI.Helper
{
    /// <summary>
    /// A service request to the service hub: the sender fields, the settings XML and the zip of
    /// device and request data, sent as one multipart/form-data POST.
    /// </summary>
    public class NorvoLixWebRequest
    {
        public string Token;
        public string SenderCompany;
        public string SenderName;
        public string SenderEmail;
        public string Message;
        public string ServiceHubEmail;
        public string XmlData;
        public string BinaryFilePath;

        /// <summary>
        /// Posts the request to the url and returns the answer's body. A failed connection or an
        /// answer other than 2xx throws, so the caller reports the request as not sent.
        /// </summary>
        public string CallWebService(string url)
        {
            using (var client = new HttpClient())
            using (var content = new MultipartFormDataContent())
            {
                AddField(content, "token", Token);
                AddField(content, "senderCompany", SenderCompany);
                AddField(content, "senderName", SenderName);
                AddField(content, "senderEmail", SenderEmail);
                AddField(content, "message", Message);
                AddField(content, "serviceHubEmail", ServiceHubEmail);
                AddField(content, "xmlData", XmlData);

                var file = new ByteArrayContent(File.ReadAllBytes(BinaryFilePath));
                file.Headers.ContentType = new MediaTypeHeaderValue("application/zip");
                content.Add(file, "binaryFile", Path.GetFileName(BinaryFilePath));

                using (HttpResponseMessage response = client.PostAsync(url, content).GetAwaiter().GetResult())
                {
                    response.EnsureSuccessStatusCode();
                    return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                }
            }
        }

        private static void AddField(MultipartFormDataContent content, string name, string value)
        {
            content.Add(new StringContent(value ?? string.Empty), name);
        }
    }
}
