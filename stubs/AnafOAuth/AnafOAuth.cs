// Stand-in for ANAF's OAuth2 login server (logincert.anaf.ro), so that OAuth2_Anaf can be run and tested
// here. It registers one client application (its id, its secret and the callback <prefix>callback) and
// serves the authorize and token endpoints on System.Net.HttpListener. It checks no client certificate,
// because Mono's WebRequestHandler sends none.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

namespace AnafOAuth
{
    public class Server
    {
        private readonly string prefix, clientId, clientSecret, callback;
        // code -> "clientId callback" for which it was given out
        private readonly Dictionary<string, string> codes = new Dictionary<string, string>();

        public static void Main(string[] args)
        {
            Start(args[0], args[1], args[2]).Join();
        }

        public static Thread Start(string prefix, string clientId, string clientSecret)
        {
            var server = new Server(prefix, clientId, clientSecret);
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            var thread = new Thread(() => { while (true) server.Handle(listener.GetContext()); }) { IsBackground = true };
            thread.Start();
            return thread;
        }

        private Server(string prefix, string clientId, string clientSecret)
        {
            this.prefix = prefix;
            this.clientId = clientId;
            this.clientSecret = clientSecret;
            callback = prefix + "callback";
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            string path = request.Url.GetLeftPart(UriPartial.Path);
            if (path == prefix + "anaf-oauth2/v1/authorize")
            {
                var q = request.QueryString;
                if (q["redirect_uri"] != callback)
                {
                    Answer(response, 400, "text/plain", "redirect_uri necunoscut");
                    return;
                }
                if (q["response_type"] == "code" && q["client_id"] == clientId)
                {
                    string code = Guid.NewGuid().ToString("N");
                    lock (codes) codes[code] = clientId + " " + callback;
                    // The code is issued at once, with no login or consent page, unlike ANAF's
                    // server, which makes the user sign in before redirecting back.
                    response.Redirect(callback + "?code=" + code);
                }
                else response.Redirect(callback + "?error=access_denied");
                response.Close();
            }
            else if (path == callback)
            {
                Answer(response, 200, "text/plain", "Aplicatia inregistrata");
            }
            else if (path == prefix + "anaf-oauth2/v1/token" && request.HttpMethod == "POST")
            {
                string body;
                using (var reader = new StreamReader(request.InputStream)) body = reader.ReadToEnd();
                // As on an OAuth2 server, the parameters are read only from a form-encoded body.
                var f = HttpUtility.ParseQueryString((request.ContentType ?? "").StartsWith("application/x-www-form-urlencoded") ? body : "");
                string given = null;
                lock (codes)
                {
                    if (f["code"] != null && codes.TryGetValue(f["code"], out given)) codes.Remove(f["code"]);
                }
                // Only grant_type authorization_code can succeed, so a refresh_token grant gets
                // invalid_grant here, unlike ANAF's server, which trades a refresh token for new
                // tokens.
                if (f["client_id"] != clientId || f["client_secret"] != clientSecret)
                    Answer(response, 400, "application/json", "{\"error\":\"invalid_client\"}");
                else if (f["grant_type"] != "authorization_code" || given != f["client_id"] + " " + f["redirect_uri"])
                    Answer(response, 400, "application/json", "{\"error\":\"invalid_grant\"}");
                else
                    Answer(response, 200, "application/json", string.Format(
                        "{{\"access_token\":\"{0}\",\"refresh_token\":\"{1}\",\"token_type\":\"Bearer\",\"expires_in\":7776000}}",
                        Guid.NewGuid().ToString("N"), Guid.NewGuid().ToString("N")));
            }
            else Answer(response, 404, "text/plain", "negasit");
        }

        private static void Answer(HttpListenerResponse response, int status, string type, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            response.StatusCode = status;
            response.ContentType = type;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }
    }
}
