/*
 * Runs an OAuth2 authorization-code flow that proves identity with a client certificate from the
 * current user's store, plus helpers for response and log files, string cleanup and symmetric
 * encryption. getToken trims its inputs, sets TLS 1.2 through SetSecProtocol, gets a certificate
 * from GetCertificat and sends a GET to the authorize endpoint. It then reads the code from the
 * final request URI and POSTs it to the token endpoint. On success the tokens go to the clipboard
 * and then either into two text boxes or into the string built by ToStrResult. getToken reports
 * its failures as message strings instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Security.Cryptography;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Net.Http.Headers;
using System.Text;
using System.Web;
using System.Security.Cryptography.X509Certificates;
using System.Web.Script.Serialization;
using System.Windows.Forms;

namespace OAuth2_Anaf
{
    public static class Util
    {
        /// <summary>
        /// Both endpoints come from appSettings keys. Only a missing key falls back to the built-in
        /// address, because ?? reacts to null and not to an empty value.
        /// </summary>
        private static readonly string URL_getToken = ConfigurationManager.AppSettings["URL_getToken"] ?? "https://logincert.anaf.ro/anaf-oauth2/v1/token";
        private static readonly string URL_auth = ConfigurationManager.AppSettings["URL_auth"] ?? "https://logincert.anaf.ro/anaf-oauth2/v1/authorize";
        /// <summary>
        /// clId and clSc are the client id and secret, and cBk is the redirect URI. With bt null
        /// the method returns "ok:access;refresh" from ToStrResult; otherwise it fills bt and rt
        /// and returns a status message.
        /// </summary>
        public static string getToken(string clId, string clSc, string cBk, TextBox bt, TextBox rt)
        {
            string result = "";

            HttpResponseMessage response = null;
            try
            {
                // SecurityProtocol is a process-wide setting, so it also applies to every later
                // ServicePointManager connection, not only to this call.
                SetSecProtocol();
                clId = clId.Trim();
                clSc = clSc.Trim();
                 cBk = cBk.Trim();
                // rt is dereferenced whenever bt is non-null, so the two text boxes must be passed
                // together.
                if (bt != null) { bt.Text=bt.Text.Trim(); rt.Text=rt.Text.Trim(); }
                // A missing id or secret returns before any certificate prompt or network call.
                // The callback URI is not checked.
                if (string.IsNullOrEmpty(clId)) return ("Lipseste ClientID");
                if (string.IsNullOrEmpty(clSc)) return ("Lipseste SecretID");
                // The redirect URI is encoded once and reused, so the authorize query and the
                // token form carry the identical value, as the authorization-code grant requires.
                String encU =HttpUtility.UrlEncode(cBk);
                string authUrl= string.Format("{0}?response_type=code&client_id={1}&redirect_uri={2}&token_content_type=jwt",
                       URL_auth,clId,encU);
                // Manual mode makes the handler present the certificate added below during the TLS
                // handshake. The proxy is bypassed.
                using (var handler = new WebRequestHandler { ClientCertificateOptions = ClientCertificateOption.Manual })
                {
                // GetCertificat returns null when nothing matches or the picker is cancelled.
                // Adding null then throws, and the outer catch maps that message to its not-found
                // text.
                var cert = GetCertificat(false);
                handler.ClientCertificates.Add(cert);
                handler.UseProxy = false;
                using (var client = new HttpClient(handler))
                {
                    try
                    {
                        // HttpClient follows redirects by default, so RequestMessage.RequestUri
                        // below is the final redirected address, which is the callback URI
                        // carrying the code.
                        response = client.GetAsync(authUrl).GetAwaiter().GetResult();
                    }
                    catch (Exception ex)
                    {
                        // The exception text doubles as a flag: a non-empty result skips the token
                        // exchange.
                        result = ex.Message;
                    }

                    // Continue only when the GET produced a response and raised no exception. Any
                    // exception text left in result skips the token exchange.
                    if (response != null & result == "")
                    {
                        // The server may redirect with an error instead of a code, so the final
                        // query is checked first.
                        if (response.RequestMessage.RequestUri.Query.Contains("code="))
                        {

                            // Only the "?code=" prefix is removed. For example, a query of
                            // "?code=abc123" gives "abc123".
                            var code = response.RequestMessage.RequestUri.Query.Replace("?code=", "");
                            string tokenBody = string.Format("grant_type=authorization_code&code={0}&client_id={1}&client_secret={2}&redirect_uri={3}&token_content_type=jwt",
                            code, clId, clSc, encU);
                            try
                            {
                                // The GET response is disposed before its variable is reused for
                                // the POST. The POST response is disposed after the branch.
                                response.Dispose();
                                response = client.PostAsync(URL_getToken, new StringContent(tokenBody, Encoding.UTF8, "application/x-www-form-urlencoded")).GetAwaiter().GetResult();
                                result = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                                // Success is detected by a substring test before the body is
                                // parsed into Token, whose access_token and refresh_token fields
                                // are read.
                                if (result.Contains("access_token"))
                                {
                                    var ser = new JavaScriptSerializer();
                                    var token = ser.Deserialize<Token>(result);
                                    result = "Tokenul a fost preluat";
                                    string toClip = $"Bearer token: {token.access_token}\nRefresh token: {token.refresh_token} \n" +
                                         $"Client Id: {clId} \nClient Secret: {clSc}";

                                    // Clipboard.SetText needs an STA thread. If it throws, the
                                    // inner catch turns the result into an error message before
                                    // any text box is filled.
                                    Clipboard.SetText(toClip);

                                    // bt decides the output: with no text box, the tokens are
                                    // returned as a string.
                                    if (bt == null)
                                    {
                                        result = ToStrResult(token.access_token, token.refresh_token);
                                    }
                                    else
                                    {
                                        bt.Text = token.access_token;
                                        rt.Text = token.refresh_token;
                                    }
                                }
                                else result = "Tokenul NU a fost preluat. Rezultat primit: " + result;
                            }
                            catch (Exception ex)
                            {
                                result = "Eroare " + ex.Message;
                            }
                        }
                        else
                        {
                            // Without a code, the received query is reported. Any case of
                            // "access_denied" replaces it with a fixed no-access message.
                            result = "Raspunsul nu contine codul: code=   raspuns:" +
                                response.RequestMessage.RequestUri.Query;
                            if (result.ToLower().Contains("access_denied"))
                            {
                                result = "semnatura nu are drept de acces SPV!";
                            }
                        }
                        // This disposes whichever response is current: the GET response when no
                        // code came back, otherwise the POST response.
                        response.Dispose();
                    }
                    else
                    {
                        // This branch is reached only when the GET threw, so the exception text
                        // gets a prefix.
                        result = "eroare: " + result;
                    }
                }
                }
            }
            catch (Exception myEx)
            {
                string err = myEx.Message;
                // The match depends on the English wording of ArgumentNullException for a
                // parameter named value, as raised when a null certificate is added to the
                // handler.
                if (err.Contains("Value cannot be null.") && err.Contains("Parameter name: value"))
                    err = "semnatura negasita";
                result = "Eroare: " + err;
                
            }
            return result;
        }

        /// <summary>
        /// Searches the CurrentUser personal store and keeps only certificates that are valid at
        /// DateTime.Now. With validOnly false the chain is not verified. toate true disables the
        /// issuer filter. One match is returned directly, several open a picker, and none returns
        /// null.
        /// </summary>
        public static X509Certificate2 GetCertificat(bool toate = false)
        {
            X509Store store = new X509Store("MY", StoreLocation.CurrentUser);
            store.Open(OpenFlags.OpenExistingOnly);
            X509Certificate2Collection validCerts = store.Certificates.Find(X509FindType.FindByTimeValid,
                DateTime.Now, false);
            X509Certificate2Collection matching = new X509Certificate2Collection();
            string sn = "";

            foreach (X509Certificate2 x509 in validCerts)
            {
                // The issuer DN is uppercased and compared against seven substrings; one hit is
                // enough to keep the certificate.
                if (toate || x509.IssuerName.Name.ToUpper().Contains("CERTSIGN") ||
                    x509.IssuerName.Name.ToUpper().Contains("DIGISIGN")
                    || x509.IssuerName.Name.ToUpper().Contains("TRAN")
                    || x509.IssuerName.Name.ToUpper().Contains("ALFASIGN")
                    || x509.IssuerName.Name.ToUpper().Contains("CERT DIGI")
                    || x509.IssuerName.Name.ToUpper().Contains("CERTDIGITAL")
                   || x509.IssuerName.Name.ToUpper().Contains("DE CALCUL"))
                {
                   
                    if (string.IsNullOrEmpty(sn) || x509.SerialNumber == sn)
                    {
                        matching.Add(x509);
                    }

                }
            }

            if (matching.Count > 1)
            {
                // This is a modal dialog. Cancelling leaves chosen empty, so null is returned.
                X509Certificate2Collection chosen = X509Certificate2UI.SelectFromCollection(matching, "Alege certificatul",
                    "Select a certificate from the following list to get information on that certificate",
                    X509SelectionFlag.SingleSelection);
                store.Close();
                return chosen.Count > 0 ? chosen[0] : null;
            }
            else if (matching.Count == 1)
            {
                store.Close();
                return matching[0];
            }
            else
            {
                store.Close();
                return null;
            }
        }
        /// <summary>
        /// FnIsNumeric accepts only Int64 text, so "1.5" is false even though the comparison uses
        /// decimal. "5" is true; "0" and "-3" are false.
        /// </summary>
        private static bool IsNumericAndGreater0(string s)
        {
            return FnIsNumeric(s) && Convert.ToDecimal(s) > 0;
        }

        public static bool FnIsNumeric(string _in)
        {
            long result;
            // TryParse uses the current culture, allows surrounding whitespace and a sign, and
            // returns false for null or empty input.
            return Int64.TryParse(_in, out result);
        }
        public static string FnRemoveR(string s)
        {
            // The order matters: "RO0" goes before "RO", and "RO" before "R". For example, "
            // ro0123 " becomes "123". Replace removes every occurrence, not just a prefix, so
            // "R12R" gives "12".
            return s.Trim().ToUpper().Replace("RO0", "").Replace("R0", "").Replace("RO", "").Replace("R", "").Trim();
        }

        /// <summary>
        /// A null ms deletes raspuns.txt in the base directory, which resets it. Any other value is
        /// appended as a line, and the file is created if needed.
        /// </summary>
        public static void WriteResponse(string ms)
        {
            string lfile = AppDomain.CurrentDomain.BaseDirectory + "raspuns.txt";
            if (ms == null)
            {
                if (File.Exists(lfile)) File.Delete(lfile);
                return;
            }
            using (StreamWriter sw = File.AppendText(lfile))
            {
                sw.WriteLine(ms);
            }
        }

        public static void ErrorLogging(string ms, Exception ex = null)
        {
            string lfile = AppDomain.CurrentDomain.BaseDirectory + @"\Log.txt";
            if ((!File.Exists(lfile))) File.Create(lfile).Dispose();
            // Each entry is framed by Start and End lines stamped with local time. The exception
            // message and stack trace come before the optional text.
            using (StreamWriter sw = File.AppendText(lfile))
            {
                sw.WriteLine("--------------Start-------- " + System.DateTime.Now.ToString());
                if (ex != null)
                {
                    sw.WriteLine("Error Message: " + ex.Message);
                    sw.WriteLine("Stack Trace: " + ex.StackTrace);
                }
                if (ms != null)
                    sw.WriteLine(ms);
                sw.WriteLine("-----------End------------- " + System.DateTime.Now.ToString());
            }
        }
        public static bool FnMaxRequests(System.Net.HttpStatusCode c)
        {
            // 429 means too many requests. A notice is written to the response file, and true lets
            // the caller stop.
            if ((int)c == 429)
            {
                WriteResponse("ati depasit numarul de interogari/minut,reincercati mai tarziu");
                return true;
            }
            return false;
        }
        /// <summary>
        /// exts is a search pattern such as "*.txt". A missing directory is ignored, and a file
        /// that fails to delete is skipped while the rest continue.
        /// </summary>
        public static void DelFiles(string wPath, string exts)
        {
            if (Directory.Exists(wPath))
            {
                foreach (string file in Directory.GetFiles(wPath, exts))
                {
                    try
                    {
                        File.Delete(file);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        #region K
        /// <summary>
        /// The key is cut to, or padded with 'X' up to, 32 ASCII characters, giving a 32-byte key.
        /// RijndaelManaged defaults to 128-bit blocks, CBC and PKCS7 padding. Non-ASCII characters
        /// become '?'. If the try throws, the initial one-byte array is encoded instead.
        /// </summary>
        internal static string EncryptString128Bit(string vstrTextToBeEncrypted, string vstrEncryptionKey)
        {
            byte[] bytValue = null;
            byte[] bytKey = null;
            byte[] bytEncrypted = new byte[1];
            byte[] IV = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            int intLength = 0;
            int intRemaining = 0;
            MemoryStream objMemoryStream = new MemoryStream();
            RijndaelManaged objMcrypt = null;

            vstrTextToBeEncrypted = StripNullCharacters(vstrTextToBeEncrypted);
            bytValue = System.Text.Encoding.ASCII.GetBytes(vstrTextToBeEncrypted.ToCharArray());

            intLength = vstrEncryptionKey.Length;
            // For example, "abc" becomes "abc" followed by 29 'X' characters. A 40-character key
            // keeps its first 32.
            if (intLength >= 32)
            {
                vstrEncryptionKey = vstrEncryptionKey.Substring(0, 32);
            }
            else
            {
                intLength = vstrEncryptionKey.Length;
                intRemaining = 32 - intLength;
                vstrEncryptionKey = vstrEncryptionKey + new string('X', intRemaining);
            }

            bytKey = System.Text.Encoding.ASCII.GetBytes(vstrEncryptionKey.ToCharArray());

            objMcrypt = new RijndaelManaged();

            try
            {
                var objCryptoStream = new CryptoStream(objMemoryStream, objMcrypt.CreateEncryptor(bytKey, IV), CryptoStreamMode.Write);
                objCryptoStream.Write(bytValue, 0, bytValue.Length);
                // FlushFinalBlock writes the padded last block. Without it, ToArray would miss the
                // final block.
                objCryptoStream.FlushFinalBlock();
                bytEncrypted = objMemoryStream.ToArray();
                objMemoryStream.Close();
                objCryptoStream.Close();
            }
            catch
            {
            }

            return Convert.ToBase64String(bytEncrypted);
        }
        /// <summary>
        /// intPosition is the 1-based position of the next '\0'. Each search restarts where a
        /// character was just removed, so runs of nulls are handled. For example, "a\0\0b" becomes
        /// "a\0b", then "ab", and a -1 from IndexOf ends the loop.
        /// </summary>
        public static string StripNullCharacters(string vstrStringWithNulls)
        {
            int intPosition = 1;
            string vstrStringWithoutNulls = vstrStringWithNulls;

            while (intPosition > 0)
            {
                intPosition = vstrStringWithoutNulls.IndexOf('\0', intPosition - 1) + 1;

                if (intPosition > 0)
                {
                    vstrStringWithoutNulls = vstrStringWithoutNulls.Substring(0, intPosition - 1) + vstrStringWithoutNulls.Substring(intPosition);
                }

                // This ends the loop early once the position passes the end, as after removing a
                // trailing null.
                if (intPosition > vstrStringWithoutNulls.Length)
                {
                    break;
                }
            }

            return vstrStringWithoutNulls;
        }
        #endregion
        public static void SetSecProtocol()
        {
            // Assignment replaces the flags rather than adding to them, so other protocol versions
            // are turned off for the whole process.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
        }


        /// <summary>
        /// A blank t gives "". Otherwise both parts are trimmed, so " abc " and "def" give
        /// "ok:abc;def".
        /// </summary>
        public static string ToStrResult(string t, string r)
        {
            if (t.Trim() == "") return "";
            return "ok:" + t.Trim() + ";" + r.Trim();
        }
  
    }
}
