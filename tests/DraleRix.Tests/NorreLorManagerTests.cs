/*
 * Runs NorreLorManager's HTTP, TCP, crypto and JSON helpers against one-shot servers on the
 * loopback address. Each test starts a server, points the static MyStrings address at it, makes
 * one call and then awaits the server to see the request. MyStrings is shared static state, so the
 * class sits in the MyStrings collection and xUnit does not run it in parallel with other classes
 * of that collection.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using DraleRix;
using NorreLor;
using Xunit;

namespace DraleRix.Tests
{
    /// <summary>
    /// NorreLorManager against a one-request server on 127.0.0.1 that the MyStrings addresses
    /// point at.
    /// </summary>
    [Collection("MyStrings")]
    public class NorreLorManagerTests
    {
        /// <summary>What the server saw of the request it answered.</summary>
        class Seen
        {
            /// <summary>
            /// Path is the request target from the request line, query string included.
            /// </summary>
            public string Path;
            /// <summary>
            /// Body is the request body, read to its Content-Length and decoded as UTF-8.
            /// </summary>
            public string Body;
            /// <summary>
            /// P0 is the value of a header named p0, or null when none was sent.
            /// </summary>
            public string P0;
        }

        /// <summary>
        /// Answers one request on a free port with the status, the extra header lines and the
        /// body (Content-Length is the body's unless the header lines give one), and returns the
        /// base address "http://127.0.0.1:port/" and what arrived; it gives up after 10 s.
        /// </summary>
        static Task<Seen> Serve(out string baseAddr, string status, string headers, byte[] body)
        {
            // Port 0 makes the system pick a free port, read back from LocalEndpoint.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            baseAddr = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
            // Stopping the listener after 10 s makes a waiting AcceptTcpClient throw, so a client
            // that never connects fails the test instead of hanging it.
            Task.Delay(10000).ContinueWith(t => listener.Stop());
            return Task.Run(() =>
            {
                try
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    {
                        NetworkStream stream = client.GetStream();
                        string head = "";
                        // Reading one byte at a time up to the blank line after the headers leaves
                        // every body byte in the stream.
                        while (!head.EndsWith("\r\n\r\n"))
                        {
                            int b = stream.ReadByte();
                            if (b < 0) throw new IOException("request ended early");
                            head += (char)b;
                        }
                        string[] lines = head.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                        // The request line is "METHOD target VERSION", so element 1 is the path
                        // with its query.
                        Seen seen = new Seen { Path = lines[0].Split(' ')[1] };
                        int length = 0;
                        foreach (string line in lines)
                        {
                            // Splitting only at the first ": " keeps header values that contain
                            // colons whole.
                            string[] pair = line.Split(new[] { ": " }, 2, StringSplitOptions.None);
                            if (pair[0].Equals("Content-Length", StringComparison.OrdinalIgnoreCase)) length = int.Parse(pair[1]);
                            if (pair[0] == "p0") seen.P0 = pair[1];
                            // A client that sent Expect: 100-continue waits for this interim reply
                            // before it sends the body. Without it, the body read below would
                            // stall.
                            if (pair[0].Equals("Expect", StringComparison.OrdinalIgnoreCase)) Write(stream, Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"));
                        }
                        byte[] request = new byte[length];
                        // Read may return fewer bytes than asked, so the loop repeats until all
                        // length bytes have arrived.
                        for (int read = 0; read < length; )
                        {
                            read += stream.Read(request, read, length - read);
                        }
                        seen.Body = Encoding.UTF8.GetString(request);
                        // Content-Length is added only when the caller gave none, so a test can
                        // announce more bytes than it sends.
                        if (!headers.Contains("Content-Length")) headers += "Content-Length: " + body.Length + "\r\n";
                        // Connection: close stops the client reusing the socket, since the server
                        // answers just one request.
                        Write(stream, Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nConnection: close\r\n" + headers + "\r\n"));
                        Write(stream, body);
                        return seen;
                    }
                }
                finally
                {
                    // Stopping in finally frees the port whether the exchange worked or threw.
                    listener.Stop();
                }
            });
        }

        static Task<Seen> Serve(out string baseAddr, string status, string headers, string body)
        {
            return Serve(out baseAddr, status, headers, Encoding.UTF8.GetBytes(body));
        }

        static void Write(NetworkStream stream, byte[] bytes)
        {
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>A responseData header line whose decrypted text is plain.</summary>
        static string ResponseData(string plain)
        {
            // The header value carries the prefix responseData= before the encrypted text, as
            // httpPost is expected to read it.
            return "responseData: responseData=" + AESUtil.AesEncrypt(plain, "DECRYPT_KEY_PLACEHOLDER") + "\r\n";
        }

        [Fact]
        public async Task HttpPost_SendsBodyAndP0_AndReturnsTheReply()
        {
            string baseAddr;
            // With this responseData, httpPost is expected to accept the reply and pass the body
            // back unchanged.
            Task<Seen> server = Serve(out baseAddr, "200 OK", ResponseData("abcdeofghi0klmnsp"), "{\"status\":1}");
            MyStrings.ServerAddr = baseAddr;

            string outString;
            // A relative path is appended to MyStrings.ServerAddr, so the server sees
            // "/cjs/data/cjsweb".
            NorreLorManager.UpdateStatus status = new NorreLorManager().httpPost("cjs/data/cjsweb", "{\"name\":\"a\"}", out outString);

            Seen seen = await server;
            Assert.Equal(NorreLorManager.UpdateStatus.Net_OK, status);
            Assert.Equal("{\"status\":1}", outString);
            Assert.Equal("/cjs/data/cjsweb", seen.Path);
            Assert.Equal("{\"name\":\"a\"}", seen.Body);
            // p0 is "codeEX;" followed by encrypted text. Decrypted, it must be four groups of
            // four letters or digits joined by semicolons.
            Assert.StartsWith("codeEX;", seen.P0);
            Assert.Matches("^[0-9A-Za-z]{4}(;[0-9A-Za-z]{4}){3}$", AESUtil.AesDecrypt(seen.P0.Substring(7), "ENCRYPT_KEY_PLACEHOLDER"));
        }

        [Fact]
        public async Task HttpPost_BadResponseData_GivesNetUnknow()
        {
            // wrong characters at 5, 10 and 15; and a 15-character text, one short of index 15
            foreach (string plain in new[] { "abcdexfghiyklmnzp", "abcdeofghi0klmn" })
            {
                string baseAddr;
                // Compared with the accepted abcdeofghi0klmnsp, the first text has x, y, z where
                // o, 0, s stand.
                Task<Seen> server = Serve(out baseAddr, "200 OK", ResponseData(plain), "{}");
                MyStrings.ServerAddr = baseAddr;

                string outString;
                NorreLorManager.UpdateStatus status = new NorreLorManager().httpPost("x", "", out outString);

                await server;
                Assert.Equal(NorreLorManager.UpdateStatus.Net_Unknow, status);
                // When the reply is rejected, the body is not handed out and outString stays null.
                Assert.Null(outString);
            }
        }

        [Fact]
        public async Task HttpPost_ServerError_GivesNetErrorAndTheBody()
        {
            string baseAddr;
            Task<Seen> server = Serve(out baseAddr, "500 Internal Server Error", "", "busy");
            MyStrings.ServerAddr = baseAddr;

            string outString;
            NorreLorManager.UpdateStatus status = new NorreLorManager().httpPost("x", "", out outString);

            await server;
            // A 500 status gives Net_Error, but the error body is still returned in outString.
            Assert.Equal(NorreLorManager.UpdateStatus.Net_Error, status);
            Assert.Equal("busy", outString);
        }

        [Fact]
        public async Task HttpPost_AbsoluteUrl_IsUsedAsGiven()
        {
            string baseAddr;
            Task<Seen> server = Serve(out baseAddr, "200 OK", "", "ok");
            // ServerAddr points at port 1, where the test has no listener. Success therefore shows
            // the absolute URL was used without that prefix.
            MyStrings.ServerAddr = "http://127.0.0.1:1/";

            string outString;
            NorreLorManager.UpdateStatus status = new NorreLorManager().httpPost(baseAddr + "LockService/app/checkIsRegister?devId=1-2-3", "", out outString);

            Assert.Equal(NorreLorManager.UpdateStatus.Net_OK, status);
            Assert.Equal("ok", outString);
            Assert.Equal("/LockService/app/checkIsRegister?devId=1-2-3", (await server).Path);
        }

        [Fact]
        public async Task HttpPostFor48_PostsAfterApiUrl_WithoutP0()
        {
            string baseAddr;
            Task<Seen> server = Serve(out baseAddr, "200 OK", "", "{\"status\":1}");
            // httpPostFor48 builds its URL from MyStrings.apiUrl_v2 plus the query, not from
            // ServerAddr.
            MyStrings.apiUrl_v2 = baseAddr + "api_v2.php";

            string outString;
            NorreLorManager.UpdateStatus status = new NorreLorManager().httpPostFor48("?act=get_basic", "{\"data\":\"x\"}", out outString);

            Seen seen = await server;
            Assert.Equal(NorreLorManager.UpdateStatus.Net_OK, status);
            Assert.Equal("{\"status\":1}", outString);
            Assert.Equal("/api_v2.php?act=get_basic", seen.Path);
            Assert.Equal("{\"data\":\"x\"}", seen.Body);
            // Unlike httpPost, this call sends no p0 header.
            Assert.Null(seen.P0);
        }

        [Fact]
        public async Task HttpDownload_WholeBody_GivesNetOkTheBytesAndContentLen()
        {
            byte[] file = { 0xE7, 0x01, 0x02, 0x03, 0x04, 0x05 };
            string baseAddr;
            // The server gives the file size in a CONTENT_LEN header, and httpDownload reports it
            // through bl.
            Task<Seen> server = Serve(out baseAddr, "200 OK", "CONTENT_LEN: " + file.Length + "\r\n", file);
            MyStrings.ServerAddr = baseAddr;

            byte[] data;
            int bl;
            NorreLorManager.UpdateStatus status = new NorreLorManager().httpDownload("devUpdateFile", "{}", out data, out bl);

            Assert.Equal("/devUpdateFile", (await server).Path);
            Assert.Equal(NorreLorManager.UpdateStatus.Net_OK, status);
            Assert.Equal(file, data);
            Assert.Equal(file.Length, bl);
        }

        [Fact]
        public async Task HttpDownload_BodyShorterThanAnnounced_IsNotOk()
        {
            string baseAddr;
            // Both length headers claim 10 bytes but only 4 follow. The cut-short download must
            // not count as success, and data stays null.
            Task<Seen> server = Serve(out baseAddr, "200 OK", "CONTENT_LEN: 10\r\nContent-Length: 10\r\n", new byte[] { 1, 2, 3, 4 });
            MyStrings.ServerAddr = baseAddr;

            byte[] data;
            int bl;
            NorreLorManager.UpdateStatus status = new NorreLorManager().httpDownload("devUpdateFile", "{}", out data, out bl);

            await server;
            Assert.NotEqual(NorreLorManager.UpdateStatus.Net_OK, status);
            Assert.Null(data);
        }

        /// <summary>
        /// Answers one TCP connection on the port: reads the request, sends the reply in pieces
        /// 50 ms apart and closes; returns what the request said. Port 0 takes a free port.
        /// </summary>
        static Task<string> ServeTcp(ref int port, params string[] pieces)
        {
            // A non-zero port is used as given. Port 0 is replaced by the one the system picked,
            // passed back through ref.
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Task.Delay(10000).ContinueWith(t => listener.Stop());
            return Task.Run(() =>
            {
                try
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    {
                        NetworkStream stream = client.GetStream();
                        byte[] request = new byte[1024];
                        // One Read takes whatever the client has sent so far, up to 1 KB, which
                        // covers the short requests sent here.
                        int length = stream.Read(request, 0, request.Length);
                        foreach (string piece in pieces)
                        {
                            // The 50 ms pause before each piece spreads the reply out, so the
                            // client has to join several reads.
                            Task.Delay(50).Wait();
                            Write(stream, Encoding.UTF8.GetBytes(piece));
                        }
                        return Encoding.UTF8.GetString(request, 0, length);
                    }
                }
                finally
                {
                    listener.Stop();
                }
            });
        }

        [Fact]
        public async Task GetSockets_ReplyInPiecesAfterAWait_IsReadUpToItsLineEnd()
        {
            int port = 0;
            // The reply comes in three pieces, the last being the line end that getSockets reads
            // up to.
            Task<string> server = ServeTcp(ref port, "{\"list\":", "[\"a.bin\",\"b.bin\"]}", "\r\n");

            string reply = new NorreLorManager().getSockets("127.0.0.1", port);

            // getSockets is expected to send this command JSON ending in CRLF.
            Assert.Equal("{\"cmd\":1057,\"versionCode\":2}\r\n", await server);
            Assert.Equal("{\"list\":[\"a.bin\",\"b.bin\"]}\r\n", reply);
        }

        [Fact]
        public async Task LoginClient_ReplyInPieces_IsReadUntilTheServerCloses()
        {
            // loginClient takes no port and connects to MyStrings.GServer_IP on 19771, so the
            // server must listen on exactly that port.
            int port = 19771;
            Task<string> server = ServeTcp(ref port, "result=1&", "user=a&");
            MyStrings.GServer_IP = "127.0.0.1";

            byte[] reply;
            new NorreLorManager().loginClient(out reply, "ma=jmd&user=a&pwd=b&");

            Assert.Equal("ma=jmd&user=a&pwd=b&", await server);
            // The reply has no terminator, so loginClient must keep reading until the server
            // closes to get both pieces.
            Assert.Equal("result=1&user=a&", Encoding.UTF8.GetString(reply));
        }

        [Fact]
        public async Task HttpUploadFile_SendsAWellFormedMultipartBody()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "PK-zip");
            string baseAddr;
            Task<Seen> server = Serve(out baseAddr, "200 OK", "", "suc");
            MyStrings.ServerAddr = baseAddr;

            string recStr;
            NorreLorManager.UpdateStatus status = new NorreLorManager().HttpUploadFile("upload-handler.php", file, out recStr);

            Assert.Equal(NorreLorManager.UpdateStatus.Net_OK, status);
            Assert.Equal("suc", recStr);
            // The pattern captures the boundary from the first line and requires the same boundary
            // followed by "--" at the end. Between them, the part carries field name "file", a
            // filename and the file text unchanged.
            Assert.Matches("^--(\\w+)\r\nContent-Disposition:form-data;name=\"file\";filename=\"[^\"]+\"\r\nContent-Type:application/octet-stream\r\n\r\nPK-zip\r\n--\\1--\r\n$", (await server).Body);
        }

        [Fact]
        public async Task GetRegionInfo_GivesTheRegionOfEachLine()
        {
            string baseAddr;
            // Each line is "region#file", and GetRegionInfo is expected to take the part before
            // '#' as a region code.
            Task<Seen> server = Serve(out baseAddr, "200 OK", "", "US#us.bin\nDE#de.bin\n");
            MyStrings.ServerAddr = baseAddr;

            System.Globalization.RegionInfo[] regions;
            NorreLorManager.GetRegionInfo(out regions);

            await server;
            // RegionInfo.Name for "US" and "DE" is the two-letter code itself, so the names match
            // the server lines in order.
            Assert.Equal(new[] { "US", "DE" }, System.Array.ConvertAll(regions, r => r.Name));
        }

        [Fact]
        public void AESUtil_RoundTrip_AndRandomCodeLength()
        {
            string cipher = AESUtil.AesEncrypt("a1B2;c3D4;e5F6;g7H8", "ENCRYPT_KEY_PLACEHOLDER");

            Assert.NotEqual("a1B2;c3D4;e5F6;g7H8", cipher);
            Assert.Equal("a1B2;c3D4;e5F6;g7H8", AESUtil.AesDecrypt(cipher, "ENCRYPT_KEY_PLACEHOLDER"));
            // CreateRandomCode(4) is expected to give four letters or digits, the same form as
            // each group inside p0.
            Assert.Matches("^[0-9A-Za-z]{4}$", AESUtil.CreateRandomCode(4));
        }

        public class Entity
        {
            public int status;
            public string error_msg;
        }

        [Fact]
        public void ZALDANOJsonManager_RoundTrip_AndBadTextGivesDefault()
        {
            Entity entity = ZALDANOJsonManager.ParseJSON<Entity>(ZALDANOJsonManager.SwitchToJSON(new Entity { status = 1, error_msg = "ok" }));
            Entity fallback = new Entity();

            Assert.Equal(1, entity.status);
            Assert.Equal("ok", entity.error_msg);
            // Text that is not JSON gives null from the one-argument ParseJSON. The two-argument
            // form returns the very fallback object passed in.
            Assert.Null(ZALDANOJsonManager.ParseJSON<Entity>("<html>error</html>"));
            Assert.Same(fallback, ZALDANOJsonManager.ParseJSON("<html>error</html>", fallback));
        }
    }
}
