using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace ObreLia.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void AssemblyDataReadsVersionAndCopyright()
        {
            var data = new AssemblyData(Assembly.GetExecutingAssembly());
            Assert.Equal(new Version(1, 2, 3, 4), data.ApplicationVersion);
            Assert.Equal("Copyright ObreLia.Tests", data.Copyright);

            // The library itself carries no copyright attribute.
            var library = new AssemblyData(typeof(AssemblyData).Assembly);
            Assert.Null(library.Copyright);
            Assert.Equal(new Version(1, 0, 0, 0), library.ApplicationVersion);
        }

        [Fact]
        public void RefCodeRoundTripsAndRejectsBadLength()
        {
            var code = new Code();
            // The code round-trips to its input; an empty string and a three-character string are
            // rejected with the base Exception type exactly, as Assert.Throws accepts no subclass.
            Assert.Equal("4244", code.SetRefCode("AB"));
            Assert.Equal("AB", code.GetRefCode("4244"));
            Assert.Throws<Exception>(() => code.GetRefCode(""));
            Assert.Throws<Exception>(() => code.GetRefCode("424"));
        }

        [Fact]
        public void BuildDateTimeIsTheLinkTime()
        {
            string path = typeof(DateTimes).Assembly.Location;
            DateTime built = new DateTimes().GetBuildDateTime(path);
            // The time must fall between ten minutes before and one minute after the file's last
            // write.
            Assert.InRange(built, File.GetLastWriteTime(path).AddMinutes(-10), File.GetLastWriteTime(path).AddMinutes(1));

            string text = Path.GetTempFileName();
            try
            {
                File.WriteAllText(text, "no PE signature here");
                // A 20-character text file is too short to hold the header, so the read runs past
                // its end.
                Assert.Throws<EndOfStreamException>(() => new DateTimes().GetBuildDateTime(text));
            }
            finally
            {
                File.Delete(text);
            }
        }

        [Fact]
        public void CheckSeparatorAddsItOnce()
        {
            string path = "a";
            // True means a separator was added; a second call leaves the path alone and returns
            // false, as do null and empty paths.
            Assert.True(DirectoryPath.CheckSeparator(ref path));
            Assert.Equal("a" + Path.DirectorySeparatorChar, path);
            Assert.False(DirectoryPath.CheckSeparator(ref path));
            Assert.Equal("a" + Path.DirectorySeparatorChar, path);

            string none = null;
            Assert.False(DirectoryPath.CheckSeparator(ref none));
            Assert.Null(none);
            string empty = "";
            Assert.False(DirectoryPath.CheckSeparator(ref empty));
            Assert.Equal("", empty);
        }

        [Fact]
        public void ApplicationDataFolderIsUnderSolneno()
        {
            string expected = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Solneno", "app");
            Assert.Equal(expected, DirectoryPath.GetApplicationDataFolder("app"));
        }

        [Fact]
        public void UrlEncodeAndReplaceDecode()
        {
            var encode = new Encode();
            // Letters, digits and - _ . ~ pass unchanged; every other character becomes %XX per
            // UTF-8 byte in uppercase hex, so é gives the two bytes C3 A9.
            Assert.Equal("aZ09-_.~", encode.UrlEncode("aZ09-_.~"));
            Assert.Equal("a%20b%2F%3F", encode.UrlEncode("a b/?"));
            Assert.Equal("%C3%A9", encode.UrlEncode("é"));
            // Replace is used as a MatchEvaluator and reads the match's group named code.
            Assert.Equal("A ", Regex.Replace("%41%20", "%(?<code>[0-9A-F]{2})", encode.Replace));
            // A run of escapes is one match, so a character of several UTF-8 bytes decodes whole.
            Assert.Equal("a é/", Regex.Replace(encode.UrlEncode("a é/"), "(%(?<code>[0-9A-F]{2}))+", encode.Replace));
        }

        [Fact]
        public void ExceptionTraceShowsTheException()
        {
            var trace = new ErrorTrace();
            try
            {
                throw new InvalidOperationException("broken");
            }
            catch (InvalidOperationException e)
            {
                string text = trace.ExceptionTrace(e, "added");
                // The layout is fixed: a heading, then labelled Message, Type and StackTrace
                // sections, joined with CRLF.
                Assert.StartsWith("【Error Description】\r\n---- Message ----\r\nbroken\r\n---- Type ----\r\nSystem.InvalidOperationException\r\n---- StackTrace ----\r\n" + e.StackTrace, text);
                Assert.EndsWith("\r\n--- AddInformation ---\r\nadded", text);
            }
            // A null exception gives the text "null".
            Assert.Equal("null", trace.ExceptionTrace(null, "added"));
        }

        private class JapaneseTraceException : Exception
        {
            /// <summary>
            /// The frames start with 場所, which a Japanese-localized .NET runtime writes in place of
            /// "at".
            /// </summary>
            public override string StackTrace
            {
                get { return "   場所 A.B()\r\n   場所 C.D()"; }
            }
        }

        [Fact]
        public void ExceptionTraceSplitsJapaneseFrames()
        {
            string text = new ErrorTrace().ExceptionTrace(new JapaneseTraceException(), null);
            string frames = text.Substring(text.IndexOf("---- StackTrace ----") + "---- StackTrace ----".Length);
            // Each frame stands on its own line with its leading spaces removed.
            Assert.Equal(new[] { "場所 A.B()", "場所 C.D()" }, frames.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
        }

        [Fact]
        public void WebExceptionTraceShowsHttpStatus()
        {
            // Port 0 makes the OS pick a free port, which is freed again for HttpListener to use.
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            string prefix = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
            port.Stop();

            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(prefix);
                listener.Start();
                var server = new Thread(() =>
                {
                    HttpListenerContext context = listener.GetContext();
                    context.Response.StatusCode = 404;
                    context.Response.StatusDescription = "Nothing Here";
                    context.Response.Close();
                });
                server.Start();

                // A 404 reply makes GetResponse throw; the trace names the status with its
                // HttpStatusCode name, NotFound.
                var e = Assert.Throws<WebException>(() => WebRequest.Create(prefix).GetResponse());
                string text = new ErrorTrace().WebExceptionTrace(e);
                Assert.Contains("Status Code\t: NotFound\r\n", text);
                Assert.Contains("Status Description\t: Nothing Here\r\n", text);
                Assert.Contains("---- Type ----\r\nSystem.Net.WebException\r\n", text);
                // Joining makes sure the server thread has answered before the listener is
                // disposed.
                server.Join();
            }
        }

        [Fact]
        public void MessageTraceLineBreaks()
        {
            var message = new MessageTrace();
            // NewLine(n) repeats Environment.NewLine n times; zero gives an empty string.
            Assert.Equal(Environment.NewLine + Environment.NewLine + Environment.NewLine, message.NewLine(3));
            Assert.Equal("", message.NewLine(0));
            // The verbatim string holds a backslash, r, backslash and n as text, which become a
            // real CRLF.
            Assert.Equal("a\r\nb", message.MessageNewLine(@"a\r\nb"));
            // Null and empty input both give a fixed Japanese notice, a CRLF and N/A.
            Assert.Equal("情報がありません。\r\nN/A", message.MessageNewLine(null));
            Assert.Equal("情報がありません。\r\nN/A", message.MessageNewLine(""));
        }
    }
}
