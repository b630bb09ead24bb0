using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Prilatix.NorvoLix.GUI
{
    /// <summary>
    /// Client of the smart-service onboarding: signs in with the user's credentials (OpenID Connect
    /// password grant) and, with the token, registers the unit by article and serial number. A
    /// refused sign-in or onboarding throws WebException.
    /// </summary>
    public static class Onboarding
    {
        /// <summary>
        /// Sent as client_id in the password grant, so the token endpoint must accept this client
        /// name.
        /// </summary>
        private const string ClientId = "onboarding";

        public static responseJson GetLoginJson(int articleNumber, string serial, string username, string password, string loginUrl, string authenticationUrl)
        {
            // Each value is URL-encoded, so characters such as & or = in a password cannot break
            // the form.
            string form = "grant_type=password"
                + "&client_id=" + WebUtility.UrlEncode(ClientId)
                + "&username=" + WebUtility.UrlEncode(username)
                + "&password=" + WebUtility.UrlEncode(password);
            JObject token = JObject.Parse(Post(authenticationUrl, "application/x-www-form-urlencoded", form, null));
            // An answer without access_token yields null, and the onboarding post is then sent
            // with no Authorization header.
            string accessToken = (string)token["access_token"];

            // The anonymous type's member names become the JSON keys, for example
            // {"articleNumber":123,"serialNumber":"A1"}.
            string body = JsonConvert.SerializeObject(new { articleNumber, serialNumber = serial });
            return JsonConvert.DeserializeObject<responseJson>(Post(loginUrl, "application/json", body, accessToken));
        }

        private static string Post(string url, string contentType, string body, string bearerToken)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = contentType;
            request.Accept = "application/json";
            if (bearerToken != null)
                request.Headers[HttpRequestHeader.Authorization] = "Bearer " + bearerToken;

            byte[] data = Encoding.UTF8.GetBytes(body);
            // The length is the UTF-8 byte count, not the string length, so non-ASCII text is
            // counted correctly.
            request.ContentLength = data.Length;
            using (Stream stream = request.GetRequestStream())
                stream.Write(data, 0, data.Length);

            // GetResponse throws WebException on an error status, so only the body of a successful
            // answer is read.
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                return reader.ReadToEnd();
        }
    }
}
