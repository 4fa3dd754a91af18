/*
 * Checks Util's helpers one by one: the missing-field messages on Form1, the prefix stripping and
 * number test, writing and deleting raspuns.txt, the error log layout, deleting files by pattern
 * and removing null characters. The tests work on files in the output folder and the clipboard.
 */
using System;
using System.IO;
using System.Net;
using System.Windows.Forms;
using OAuth2_Anaf;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Sharing the collection with TokenTests keeps these tests from running in parallel with
    /// those, which use the same files, clipboard and certificate store.
    /// </summary>
    [Collection("Anaf")]
    public class UtilTests
    {
        static string Raspuns => AppDomain.CurrentDomain.BaseDirectory + "raspuns.txt";

        [Fact]
        public void Form1_ArataMesajulPentruCampulLipsa()
        {
            using (var form = new Form1())
            {
                form.Show();
                Control Find(string name) => form.Controls.Find(name, true)[0];
                Find("txtClientSecret").Text = "secret";
                Find("txtCallback").Text = "http://localhost/callback";
                ((Button)Find("btnToken")).PerformClick();
                // An empty ClientID box gives this message with no certificate installed and no
                // server call needed.
                Assert.Equal("Lipseste ClientID", Find("lblRezultat").Text);

                Find("txtClientId").Text = "id";
                // A secret made only of a space counts as missing.
                Find("txtClientSecret").Text = " ";
                ((Button)Find("btnToken")).PerformClick();
                Assert.Equal("Lipseste SecretID", Find("lblRezultat").Text);
            }
        }

        [Fact]
        public void FnRemoveR_SiFnIsNumeric()
        {
            // A lower-case "ro" with spaces around it and a lone "R" are both dropped together
            // with the leading 0, leaving 123.
            Assert.Equal("123", Util.FnRemoveR(" ro0123 "));
            Assert.Equal("123", Util.FnRemoveR("R0123"));
            Assert.True(Util.FnIsNumeric(Util.FnRemoveR("RO18547290")));
            // A decimal point makes the text not numeric.
            Assert.False(Util.FnIsNumeric("12.5"));
        }

        [Fact]
        public void WriteResponse_SiFnMaxRequests()
        {
            // Null deletes raspuns.txt, so the file starts absent and holds only the lines written
            // below.
            Util.WriteResponse(null);
            Util.WriteResponse("unu");
            Assert.False(Util.FnMaxRequests(HttpStatusCode.OK));
            // Status 429 returns true and appends the rate-limit line to raspuns.txt; OK returns
            // false and writes nothing, as the two expected lines show.
            Assert.True(Util.FnMaxRequests((HttpStatusCode)429));
            Assert.Equal(new[] { "unu", "ati depasit numarul de interogari/minut,reincercati mai tarziu" },
                File.ReadAllLines(Raspuns));
            Util.WriteResponse(null);
            Assert.False(File.Exists(Raspuns));
        }

        [Fact]
        public void ErrorLogging_ScrieMesajulSiExceptia()
        {
            string log = AppDomain.CurrentDomain.BaseDirectory + @"\Log.txt";
            if (File.Exists(log)) File.Delete(log);
            Exception ex;
            // The exception is thrown for real so it carries a stack trace naming this test
            // method.
            try { throw new InvalidOperationException("ceva rau"); } catch (Exception e) { ex = e; }
            Util.ErrorLogging("mesajul meu", ex);
            // The log is deleted first, so lines[0] is this entry's start marker: start, exception
            // message, stack trace, given message, end.
            string[] lines = File.ReadAllLines(log);
            Assert.StartsWith("--------------Start-------- ", lines[0]);
            Assert.Equal("Error Message: ceva rau", lines[1]);
            Assert.StartsWith("Stack Trace: ", lines[2]);
            Assert.Contains(nameof(ErrorLogging_ScrieMesajulSiExceptia), lines[2]);
            Assert.Equal("mesajul meu", lines[3]);
            Assert.StartsWith("-----------End------------- ", lines[4]);
        }

        [Fact]
        public void DelFiles_StergeDoarCeSePotriveste()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "a.txt"), "");
            File.WriteAllText(Path.Combine(dir, "b.xml"), "");
            Util.DelFiles(dir, "*.txt");
            Assert.Equal(new[] { Path.Combine(dir, "b.xml") }, Directory.GetFiles(dir));
            Directory.Delete(dir, true);
            // Calling it on a directory that no longer exists must not throw.
            Util.DelFiles(dir, "*.txt");
        }

        [Fact]
        public void StripNullCharacters_NuluriAlaturateSiLaSfarsit()
        {
            // Adjacent and trailing nulls all go, and a string of nulls only becomes empty.
            Assert.Equal("abc", Util.StripNullCharacters("a\0\0b\0c\0"));
            Assert.Equal("", Util.StripNullCharacters("\0\0"));
        }
    }
}
