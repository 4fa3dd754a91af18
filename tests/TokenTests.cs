/*
 * Runs Util.getToken and Form1 end to end against AnafOAuth.Server on localhost, which the static
 * constructor starts once. Each call that needs a signature first puts a certificate file into the
 * current user's personal store and takes it out afterwards. The tests check the returned texts,
 * the filled token boxes and the clipboard.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using OAuth2_Anaf;
using Xunit;

namespace Tests
{
    // The stand-in listens where the tests' config (stubs/AnafOAuth/OAuth2_Anaf.exe.config) points Util.
    [Collection("Anaf")]
    public class TokenTests
    {
        /// <summary>
        /// Callback is the prefix plus "callback", the one redirect_uri the server accepts, so
        /// changing Prefix also moves the callback.
        /// </summary>
        const string Prefix = "http://localhost:8089/", Id = "client-test", Secret = "secret-test", Callback = Prefix + "callback";

        /// <summary>
        /// Started here once per test run; UtilTests does not start it, so a test there that needs
        /// the server depends on this constructor having run.
        /// </summary>
        static TokenTests()
        {
            AnafOAuth.Server.Start(Prefix, Id, Secret);
        }

        /// <summary>
        /// Removal is in finally, so a failing assertion inside f still leaves the store as it was;
        /// callers with nothing to return give back 0 because Func needs a value.
        /// </summary>
        static T WithCert<T>(string file, Func<T> f)
        {
            var cert = new X509Certificate2(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file));
            var store = new X509Store("MY", StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            store.Add(cert);
            try { return f(); }
            finally { store.Remove(cert); store.Close(); }
        }

        /// <summary>
        /// The bearer and refresh tokens are two separate GUIDs from the server, so equal boxes
        /// would mean one value was copied into both.
        /// </summary>
        [Fact]
        public void Form1_CompleteazaTokenurile()
        {
            using (var form = new Form1())
            {
                form.Show();
                Control Find(string name) => form.Controls.Find(name, true)[0];
                Find("txtClientId").Text = Id;
                Find("txtClientSecret").Text = Secret;
                Find("txtCallback").Text = Callback;
                WithCert("semnatura.cer", () => { ((Button)Find("btnToken")).PerformClick(); return 0; });
                Assert.Equal("Tokenul a fost preluat", Find("lblRezultat").Text);
                string bearer = Find("txtBearer").Text, refresh = Find("txtRefresh").Text;
                Assert.NotEqual("", bearer);
                Assert.NotEqual(bearer, refresh);
                // The exact clipboard text matters, including the space before each of the last
                // two line breaks.
                Assert.Equal($"Bearer token: {bearer}\nRefresh token: {refresh} \nClient Id: {Id} \nClient Secret: {Secret}",
                    Clipboard.GetText());
            }
        }

        [Fact]
        public void GetToken_FaraCasuteIntoarceRezultatul()
        {
            string r = WithCert("semnatura.cer", () => Util.getToken(Id, Secret, Callback, null, null));
            // The text is "ok:" followed by the 32-hex access token, a semicolon and the refresh
            // token, so Substring(3, 32) picks out the access token.
            Assert.Matches("^ok:[0-9a-f]{32};[0-9a-f]{32}$", r);
            Assert.StartsWith("Bearer token: " + r.Substring(3, 32), Clipboard.GetText());
        }

        [Fact]
        public void GetToken_Erori()
        {
            new X509Store("MY", StoreLocation.CurrentUser).Open(OpenFlags.ReadWrite); // makes the store if missing
            // No certificate is added yet, so this expects the store to hold no certificate that
            // getToken would accept.
            Assert.Equal("Eroare: semnatura negasita", Util.getToken(Id, Secret, Callback, null, null));
            WithCert("semnatura.cer", () =>
            {
                // An unknown client id makes the server redirect with error=access_denied, which
                // getToken reports as this message.
                Assert.Equal("semnatura nu are drept de acces SPV!", Util.getToken("alt-client", Secret, Callback, null, null));
                Assert.Equal("Tokenul NU a fost preluat. Rezultat primit: {\"error\":\"invalid_client\"}",
                    Util.getToken(Id, "alt-secret", Callback, null, null));
                // An unregistered callback gets a 400 with no code, so only the start of the
                // message is fixed.
                Assert.StartsWith("Raspunsul nu contine codul", Util.getToken(Id, Secret, Prefix + "alt", null, null));
                return 0;
            });
        }

        [Fact]
        public void GetCertificat_EmitentNecunoscutDoarCuToate()
        {
            WithCert("alt.cer", () =>
            {
                // With false the certificate from another issuer is not returned; with true it is.
                Assert.Null(Util.GetCertificat(false));
                Assert.Equal("CN=Alt emitent", Util.GetCertificat(true).Issuer);
                return 0;
            });
        }
    }
}
