/*
 * Handles the client's network traffic with its servers over raw TCP and HTTP. TCP exchanges send
 * a JSON command or a caller-built string over a fresh TcpClient and read the reply through
 * SendAndRecv, which waits for a ClassSecret.IM() end marker, or SendAndRecvNoN, which reads until
 * the server closes the connection. HTTP helpers POST form bodies to paths resolved by GetUrl
 * against one of three base addresses and report an UpdateStatus, with some of them adding an
 * encrypted "p0" header and checking a "responseData" reply header. Static helpers download files,
 * firmware listings and update data, and parse the delimited text replies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Net.Sockets;
using System.Net;
using System.IO;
using NorreLor;
using System.Configuration;
using System.Globalization;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;

namespace DraleRix
{
    /// <summary>
    /// The TCP methods share the instance field SendCodeDataTC: each one stores a new TcpClient
    /// there, then closes it and resets it to null, so the field only ever holds the most recent
    /// connection and calls on one instance are meant to run one at a time.
    /// </summary>
    public class NorreLorManager
    {
        /** socket客户端**/
        TcpClient SendCodeDataTC = null;

        /// <summary>
        /// 测试主机是否可用
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Test(string Addr, int Port)
        {
            // Declared outside the try so that the catch can close a client whose Connect or Write
            // failed.
            TcpClient tcpClient = null;
            try
            {
                tcpClient = new TcpClient();
                // Nothing is read from this connection, so this receive timeout has no effect on
                // the result.
                tcpClient.ReceiveTimeout = 15 * 60 * 1000;
                tcpClient.Connect(Addr, Port);
                // Captured right after Connect succeeds; if the write that follows throws, the
                // catch returns false instead of this value.
                bool connected = tcpClient.Connected;

                // Command 831 goes out without the ClassSecret.IM() marker that SendAndRecv
                // appends, and no reply is awaited before closing.
                string str20 = ZALDANOJsonManager.SwitchToJSON(new SendData()
                {
                    cmd = 831,
                    data = ""
                });
                NetworkStream ns0 = tcpClient.GetStream();
                var sendData25 = (Encoding.UTF8.GetBytes(str20));

                ns0.Write(sendData25, 0, sendData25.Length);

                //关闭连接
                ns0.Close();
                tcpClient.Close();
                tcpClient = null;

                return connected;
            }
            catch (Exception ex)
            {
                try
                {
                    if (tcpClient != null)
                    {
                        tcpClient.Close();
                    }
                }
                catch (Exception ex2)
                {
                }
                // Any failure, whether name resolution, a refused connection or the write, makes
                // the host count as unavailable; errors while closing are ignored.
                return false;
            }
        }
        #region an 以下代码用于发送编程代码
        /// <summary>
        /// 发送和接收控制数据方法
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] SendAndRecv(NetworkStream ns, string reqstr)
        {
            try
            {
                // The request ends with the ClassSecret.IM() marker, and the read loop below stops
                // once the reply ends with the same marker.
                string tmpS = reqstr + ClassSecret.IM();
                byte[] datas = Encoding.UTF8.GetBytes(tmpS);
                ns.Write(datas, 0, datas.Length);

                List<MyByteData> listData = new List<MyByteData>();

                byte[] ydata = null;

                // Replies are read in chunks of up to 8192 bytes.
                int size = 1024 * 8;
                int bl = 0;
                int len = 0;
                string reply = "";
                do
                {
                    // A new buffer is allocated on every pass because MyByteData keeps a reference
                    // to it; reusing one buffer would overwrite the chunks already stored.
                    byte[] readData = new byte[size];
                    len = 0;
                    try
                    {
                        len = ns.Read(readData, 0, readData.Length);
                    }
                    catch (Exception ex)
                    {
                        // The rethrow reaches the outer catch, so a timeout or a dropped
                        // connection discards any partial data and the method returns null.
                        throw; //超时或连接中断时应答不完整，不当作完整应答
                    }
                    // Read returns 0 once the server has closed its side, which also ends the
                    // reply.
                    if (len <= 0)
                    {
                        break;
                    }
                    bl += len;
                    MyByteData myData = new MyByteData(readData, len);
                    listData.Add(myData);
                    // The decoded text is kept only to test for the end marker; the bytes returned
                    // still include that marker.
                    reply += Encoding.UTF8.GetString(readData, 0, len);

                } while (!reply.EndsWith(ClassSecret.IM())); //应答同请求一样以 IM() 结束（或服务器关闭连接）

                // No bytes at all means no reply, reported as null rather than an empty array.
                if (bl <= 0)
                {
                    return null;
                }

                // The chunks are joined in arrival order: reads of 8192 and 300 bytes give bl =
                // 8492, with the second chunk copied starting at offset 8192.
                ydata = new byte[bl];
                int tmpCount = 0;
                for (int i = 0; i < listData.Count; i++)
                {
                    for (int j = 0; j < listData[i].len; j++)
                    {
                        ydata[tmpCount + j] = listData[i].data[j];
                    }
                    tmpCount += listData[i].len;
                }
                return ydata;
            }
            catch (Exception ex)
            {
                // Every failure, from the write through the reads, is logged and turned into null,
                // so callers have to check for null instead of catching.
                Log.ZALDANOLog.WriteLog(ex.Message + ClassSecret.IM() + ex.StackTrace);
                return null;
            }
        }
        #endregion

        //通讯类
        #region an 以下代码用于发送编程代码
        /// <summary>
        /// 发送和接收控制数据方法
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] SendAndRecvNoN(NetworkStream ns, string reqstr)
        {
            try
            {
                // The request is sent exactly as given, with no end marker appended.
                string tmpS = reqstr;
                byte[] datas = Encoding.UTF8.GetBytes(tmpS);
                ns.Write(datas, 0, datas.Length);

                List<MyByteData> listData = new List<MyByteData>();
                byte[] ydata = null;

                int size = 1024 * 8;
                int bl = 0;
                int len = 0;
                // The loop only ends through the break on a zero-length read or through an
                // exception, so the server has to close the connection after replying; if it
                // doesn't, the ReceiveTimeout fires and the method returns null.
                do
                {
                    byte[] readData = new byte[size];
                    len = 0;
                    try
                    {
                        len = ns.Read(readData, 0, readData.Length);
                    }
                    catch (Exception ex)
                    {
                        throw; //超时或连接中断时应答不完整，不当作完整应答
                    }
                    if (len <= 0)
                    {
                        break;
                    }
                    bl += len;
                    MyByteData myData = new MyByteData(readData, len);
                    listData.Add(myData);

                } while (len > 0); //应答没有结束符，读到服务器关闭连接为止

                if (bl <= 0)
                {
                    return null;
                }

                ydata = new byte[bl];
                int tmpCount = 0;
                for (int i = 0; i < listData.Count; i++)
                {
                    for (int j = 0; j < listData[i].len; j++)
                    {
                        ydata[tmpCount + j] = listData[i].data[j];
                    }
                    tmpCount += listData[i].len;
                }
                return ydata;
            }
            catch (Exception ex)
            {
                Log.ZALDANOLog.WriteLog(ex.Message + ClassSecret.IM() + ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Holds one read buffer and the number of valid bytes in it; only the first len bytes of
        /// the 8192-byte array are copied out.
        /// </summary>
        private class MyByteData
        {
            public byte[] data;
            public int len;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public MyByteData(byte[] bytes, int length)
            {
                this.data = bytes;
                this.len = length;
            }
        }
        #endregion


        /// <summary>
        /// 返回状态
        /// </summary>
        public enum UpdateStatus
        {
            /// <summary>
            /// HTTP 200 with the body read, a complete download, or an update file of at least 128
            /// bytes.
            /// </summary>
            Net_OK,
            /// <summary>
            /// A non-200 status, an incomplete or empty download, empty update data, or any failure
            /// in HttpUploadFile.
            /// </summary>
            Net_Error,
            /// <summary>
            /// An exception in the httpPost variants, a WebException in httpDownload, or the known
            /// error page from getUpdateInfo.
            /// </summary>
            Net_RError,
            /// <summary>
            /// A failed responseData check, a non-web exception in httpDownload, or short or failed
            /// update data in getUpdateInfo.
            /// </summary>
            Net_Unknow
        }
        /// <summary>
        /// 完整的 http:// 或 https:// 地址原样使用，其余路径接在 baseAddr 后面
        /// </summary>
        private static string GetUrl(string baseAddr, string pathName)
        {
            return pathName.StartsWith("http://") || pathName.StartsWith("https://") ? pathName : baseAddr + pathName;
        }

        /// <summary>
        /// 服务器返回错误状态（如 500）时 GetResponse 抛出 WebException，这里取出其中的应答，由调用处按 Net_Error 处理
        /// </summary>
        private static HttpWebResponse GetResponse(HttpWebRequest request)
        {
            try
            {
                // Timeouts and name-resolution failures carry no response and still propagate out
                // as WebException.
                return (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse)
            {
                // The error response is returned so callers can read its status code and body.
                return (HttpWebResponse)ex.Response;
            }
        }

        //通讯类
        /// <summary>
        /// 上传文件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UpdateStatus HttpUploadFile(string url, string path, out string recStr)
        {
            // A relative url is resolved against MyStrings.ServerAddr.
            url = GetUrl(MyStrings.ServerAddr, url);

            // Stays empty on every failure path, because the catch does not set it.
            recStr = "";
            try
            {

                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                CookieContainer cookieContainer = new CookieContainer();
                request.CookieContainer = cookieContainer;
                request.AllowAutoRedirect = true;
                request.Method = "POST";
                // The p0 header holds "codeEX;" followed by the AES encryption of four random
                // four-character codes joined with ';', so its value changes on every request.
                request.Headers.Add("p0", "codeEX;" + NorreLor.AESUtil.AesEncrypt(NorreLor.AESUtil.CreateRandomCode(4) + ";" + NorreLor.AESUtil.CreateRandomCode(4) + ";" + NorreLor.AESUtil.CreateRandomCode(4) + ";" + NorreLor.AESUtil.CreateRandomCode(4), "ENCRYPT_KEY_PLACEHOLDER"));
                // The next assignment replaces this ContentType, so the multipart type is the one
                // sent.
                request.ContentType = "application/x-www-form-urlencoded";//这一句是必须的
                // Current ticks in hex serve as the multipart boundary.
                string datefalg = DateTime.Now.Ticks.ToString("x");//这个用于分隔内容
                request.ContentType = "multipart/form-data; boundary=" + datefalg;
                byte[] boundarybytes = System.Text.Encoding.UTF8.GetBytes("--" + datefalg + "\r\n");//重要！
                byte[] endbytes = System.Text.Encoding.UTF8.GetBytes("\r\n--" + datefalg + "--\r\n");
                // The file name is whatever follows the last backslash; with no backslash
                // LastIndexOf gives -1 and the whole path is used.
                int pos = path.LastIndexOf("\\");
                string fileName = path.Substring(pos + 1);
                //请求头部信息 
                StringBuilder sbHeader = new StringBuilder(string.Format("Content-Disposition:form-data;name=\"file\";filename=\"{0}\"\r\nContent-Type:application/octet-stream\r\n\r\n", fileName));
                byte[] postHeaderBytes = Encoding.UTF8.GetBytes(sbHeader.ToString());

                // The whole file is loaded into memory with a single Read call before the request
                // body is opened.
                FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
                byte[] bArr = new byte[fs.Length];
                fs.Read(bArr, 0, bArr.Length);
                fs.Close();

                // The body is the opening boundary line, the part headers, the raw file bytes,
                // then the closing boundary.
                Stream postStream = request.GetRequestStream();
                postStream.Write(boundarybytes, 0, boundarybytes.Length);
                postStream.Write(postHeaderBytes, 0, postHeaderBytes.Length);

                postStream.Write(bArr, 0, bArr.Length);
                postStream.Write(endbytes, 0, endbytes.Length);
                //Close
                postStream.Close();

                //发送请求并获取相应回应数据
                HttpWebResponse response = request.GetResponse() as HttpWebResponse;
                // This call bypasses the GetResponse helper, so a non-success status throws a
                // WebException and ends in the catch as Net_Error with recStr left empty.
                int sc = 0;
                sc = (int)(response.StatusCode);

                // The body is read before the status check, so recStr holds the server's text for
                // any status that gets this far.
                StreamReader reader2 = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                recStr = reader2.ReadToEnd();

                if (sc == 200)
                {
                    return UpdateStatus.Net_OK;
                }
                else
                {
                    return UpdateStatus.Net_Error;
                }

            }
            catch (Exception ex)
            {

                // Any exception, including a missing file or a failed connection, is reported as
                // Net_Error.
                return UpdateStatus.Net_Error;
            }
        }


        /// <summary>
        /// post提交请求服务器
        /// </summary>
        /// <returns>UpdateStatus</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UpdateStatus httpPost(string pathName, string jsonStr, out string outString)
        {

            HttpWebRequest request;
            byte[] bt;
            HttpWebResponse hwResponse = null;

            try
            {

                // The path is resolved against MyStrings.ServerAddr.
                request = (HttpWebRequest)HttpWebRequest.Create(GetUrl(MyStrings.ServerAddr, pathName));
                request.Method = "POST";
                request.Accept = "application/json, text/javascript, */*; q=0.01";
                // Same randomly built, encrypted p0 header as in the upload.
                request.Headers.Add("p0", "codeEX;" + NorreLor.AESUtil.AesEncrypt(NorreLor.AESUtil.CreateRandomCode(4) + ";" + NorreLor.AESUtil.CreateRandomCode(4) + ";" + NorreLor.AESUtil.CreateRandomCode(4) + ";" + NorreLor.AESUtil.CreateRandomCode(4), "ENCRYPT_KEY_PLACEHOLDER"));

                request.ContentType = "application/x-www-form-urlencoded";
                bt = Encoding.UTF8.GetBytes(jsonStr);
                request.ContentLength = bt.Length;

                // ContentLength was set to the byte count first, and the write has to supply
                // exactly that many bytes.
                request.GetRequestStream().Write(bt, 0, bt.Length);


                // Set after the body is written, so the 15-second limit governs the GetResponse
                // call that follows.
                request.Timeout = 15000;
                // Error statuses come back as a response here instead of an exception.
                hwResponse = GetResponse(request);
                // The check only runs when the server sends a responseData header; without one the
                // status code alone decides.
                if (hwResponse.Headers.Get("responseData") != null)
                {
                    string serverpkey = hwResponse.Headers.Get("responseData");
                    // An optional "responseData=" prefix is stripped before decryption.
                    serverpkey = serverpkey.Replace("responseData=", "");

                    serverpkey = NorreLor.AESUtil.AesDecrypt(serverpkey, "DECRYPT_KEY_PLACEHOLDER");
                    // Decrypted values shorter than 16 characters fail the check outright, because
                    // index 15 is read below.
                    if (serverpkey.Length >= 16)
                    {
                        // The characters at indexes 5, 10 and 15 are joined: a value of
                        // "abcdeXfghiYjklmZ" gives "XYZ", which then has to equal the expected
                        // string.
                        string strTest = serverpkey.Substring(5, 1)
                                       + serverpkey.Substring(10, 1)
                                       + serverpkey.Substring(15, 1);
                        if (strTest != "o0s")
                        {
                            outString = null;
                            return UpdateStatus.Net_Unknow;
                        }
                    }
                    else
                    {
                        outString = null;
                        return UpdateStatus.Net_Unknow;
                    }
                }
                // The body is read for both outcomes, so outString also carries the server's text
                // on Net_Error.
                if (hwResponse.StatusCode == HttpStatusCode.OK)
                {
                    StreamReader dataStream = new StreamReader(hwResponse.GetResponseStream(), Encoding.UTF8);
                    outString = dataStream.ReadToEnd();
                    return UpdateStatus.Net_OK;
                }
                else
                {

                    StreamReader dataStream2 = new StreamReader(hwResponse.GetResponseStream(), Encoding.UTF8);
                    outString = dataStream2.ReadToEnd();
                    return UpdateStatus.Net_Error;
                }
            }
            catch (WebException ex)
            {
                // A WebException here means no response arrived, or the request could not be
                // written; both catches log the error and return the same result.
                Log.ZALDANOLog.WriteLog("httpPostError:" + ex);
                outString = null;
                return UpdateStatus.Net_RError;
            }
            catch (Exception ex)
            {
                Log.ZALDANOLog.WriteLog("httpPostError:" + ex);
                outString = null;
                return UpdateStatus.Net_RError;
            }
            finally
            {
                // Closes the response on every path, including the early Net_Unknow returns.
                if (hwResponse != null)
                    hwResponse.Close();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UpdateStatus httpPostFor48(string pathName, string jsonStr, out string outString)
        {
            byte[] bt;
            HttpWebResponse hwResponse;
            try
            {
                // Resolves against MyStrings.apiUrl_v2 and, unlike httpPost, sends no p0 header,
                // skips the responseData check and logs nothing.
                var httpWebRequest = (HttpWebRequest)WebRequest.Create(GetUrl(MyStrings.apiUrl_v2, pathName));
                httpWebRequest.Method = "POST";
                httpWebRequest.Accept = "application/json, text/javascript, */*; q=0.01";

                httpWebRequest.ContentType = "application/x-www-form-urlencoded";
                bt = Encoding.UTF8.GetBytes(jsonStr);
                httpWebRequest.ContentLength = bt.Length;
                httpWebRequest.GetRequestStream().Write(bt, 0, bt.Length);

                httpWebRequest.Timeout = 15000;
                hwResponse = GetResponse(httpWebRequest);
                // A non-200 status still fills outString with the body, as in httpPost.
                if (hwResponse.StatusCode == HttpStatusCode.OK)
                {
                    StreamReader dataStream = new StreamReader(hwResponse.GetResponseStream(), Encoding.UTF8);
                    outString = dataStream.ReadToEnd();
                    return UpdateStatus.Net_OK;
                }
                else
                {
                    StreamReader dataStream2 = new StreamReader(hwResponse.GetResponseStream(), Encoding.UTF8);
                    outString = dataStream2.ReadToEnd();
                    return UpdateStatus.Net_Error;
                }
            }
            catch (WebException ex)
            {
                // Every exception gives null output and Net_RError.
                outString = null;
                return UpdateStatus.Net_RError;
            }
            catch (Exception ex)
            {
                outString = null;
                return UpdateStatus.Net_RError;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UpdateStatus httpPostForApp(string pathName, string jsonStr, out string outString)
        {
            byte[] bt;
            HttpWebResponse hwResponse;
            try
            {
                // Same flow as httpPostFor48, but resolved against MyStrings.apiUrl_app_v1.
                var httpWebRequest = (HttpWebRequest)WebRequest.Create(GetUrl(MyStrings.apiUrl_app_v1, pathName));

                httpWebRequest.Method = "POST";
                httpWebRequest.Accept = "application/json, text/javascript, */*; q=0.01";

                httpWebRequest.ContentType = "application/x-www-form-urlencoded";
                bt = Encoding.UTF8.GetBytes(jsonStr);
                httpWebRequest.ContentLength = bt.Length;
                httpWebRequest.GetRequestStream().Write(bt, 0, bt.Length);

                httpWebRequest.Timeout = 15000;
                hwResponse = GetResponse(httpWebRequest);
                if (hwResponse.StatusCode == HttpStatusCode.OK)
                {
                    StreamReader dataStream = new StreamReader(hwResponse.GetResponseStream(), Encoding.UTF8);
                    outString = dataStream.ReadToEnd();
                    return UpdateStatus.Net_OK;
                }
                else
                {
                    StreamReader dataStream2 = new StreamReader(hwResponse.GetResponseStream(), Encoding.UTF8);
                    outString = dataStream2.ReadToEnd();
                    return UpdateStatus.Net_Error;
                }
            }
            catch (WebException ex)
            {
                outString = null;
                return UpdateStatus.Net_RError;
            }
            catch (Exception ex)
            {
                outString = null;
                return UpdateStatus.Net_RError;
            }
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UpdateStatus httpDownload(string pathName, string jsonStr, out byte[] outString, out int bl)
        {
            HttpWebRequest request;
            byte[] bt;
            HttpWebResponse hwResponse = null;

            try
            {
                // Builds the same request as httpPost, with the same p0 header, but without
                // setting a timeout.
                request = (HttpWebRequest)HttpWebRequest.Create(GetUrl(MyStrings.ServerAddr, pathName));
                request.Method = "POST";
                request.Accept = "application/json, text/javascript, */*; q=0.01";
                request.Headers.Add("p0", "codeEX;" + NorreLor.AESUtil.AesEncrypt(NorreLor.AESUtil.CreateRandomCode(4) + ";" + NorreLor.AESUtil.CreateRandomCode(4) + ";" + NorreLor.AESUtil.CreateRandomCode(4) + ";" + NorreLor.AESUtil.CreateRandomCode(4), "ENCRYPT_KEY_PLACEHOLDER"));

                request.ContentType = "application/x-www-form-urlencoded";
                bt = Encoding.UTF8.GetBytes(jsonStr);
                request.ContentLength = bt.Length;
                request.GetRequestStream().Write(bt, 0, bt.Length);
                hwResponse = GetResponse(request);

                // bl comes from the custom CONTENT_LEN header, not from the standard
                // Content-Length, and is passed to the caller without being checked against the
                // data.
                bl = 0;
                if (hwResponse.Headers.Get("CONTENT_LEN") != null)
                {
                    // A non-numeric value makes int.Parse throw, which the general catch reports
                    // as Net_Unknow with bl reset to 0.
                    bl = int.Parse(hwResponse.Headers.Get("CONTENT_LEN"));
                }
                if (hwResponse.Headers.Get("responseData") != null)
                {
                    string serverpkey = hwResponse.Headers.Get("responseData");
                    serverpkey = serverpkey.Replace("responseData=", "");

                    // Same decryption and three-character check as in httpPost.
                    serverpkey = NorreLor.AESUtil.AesDecrypt(serverpkey, "DECRYPT_KEY_PLACEHOLDER");
                    if (serverpkey.Length >= 16)
                    {
                        string strTest = serverpkey.Substring(5, 1)
                                       + serverpkey.Substring(10, 1)
                                       + serverpkey.Substring(15, 1);
                        if (strTest != "o0s")
                        {
                            outString = null;
                            return UpdateStatus.Net_Unknow;
                        }
                    }
                    else
                    {
                        outString = null;
                        return UpdateStatus.Net_Unknow;
                    }
                }

                byte[] data = null;
                if (hwResponse.StatusCode == HttpStatusCode.OK)
                {
                    Stream responseStream = hwResponse.GetResponseStream();
                    // The buffer size comes from Content-Length; an unknown length of -1 makes the
                    // allocation below throw an OverflowException, which ends in Net_Unknow.
                    int bytesToRead = (int)hwResponse.ContentLength;
                    int readLength = 0;
                    data = new byte[bytesToRead];
                    // Reads until the declared length is filled: for 10000 bytes, reads of 4096,
                    // 4096 and 1808 bring bytesToRead to 0.
                    while (bytesToRead > 0)
                    {
                        int n = responseStream.Read(data, readLength, bytesToRead);
                        // A stream that ends early leaves readLength short, which the test below
                        // turns into Net_Error.
                        if (n == 0)
                        {
                            break;
                        }

                        bytesToRead -= n;
                        readLength += n;
                    }


                    // Only a non-empty body that arrived in full counts as success, so a
                    // zero-length body is Net_Error.
                    if (data.Length != 0 && readLength == hwResponse.ContentLength)
                    {
                        outString = data;
                        return UpdateStatus.Net_OK;
                    }
                    else
                    {

                        outString = null;
                        return UpdateStatus.Net_Error;
                    }
                }
                else
                {
                    outString = null;
                    return UpdateStatus.Net_Error;
                }
            }
            catch (WebException ex)
            {
                outString = null;
                bl = 0;
                return UpdateStatus.Net_RError;
            }
            catch (Exception ex)
            {
                outString = null;
                bl = 0;
                // Unlike httpPost, non-web exceptions here give Net_Unknow rather than Net_RError.
                return UpdateStatus.Net_Unknow;
            }
            finally
            {
                if (hwResponse != null)
                    hwResponse.Close();
            }
        }
        /// <summary>
        /// 发送编程代码
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ResultData SendCodeData(string Addr, int Port, int TimeOut, byte[] bytes)
        {
            try
            {
                // Input has to be exactly 24 bytes; any other length returns null without
                // connecting.
                if (bytes.Length != 24)
                    return null;
                // The data field carries all 24 bytes in Base64.
                string InfoStr = Convert.ToBase64String(bytes);
                string keyStr = "";
                // clientId is bytes 1 through 13 as two-digit uppercase hex, 26 characters in all,
                // so byte 0 and bytes 14 to 23 are left out; 0x0A becomes "a", then "0a", then
                // "0A".
                for (int i = 1; i <= 13; i++)
                {
                    string tempStr = System.Convert.ToString(bytes[i], 16);
                    if (tempStr.Length != 2)
                        tempStr = "0" + tempStr;
                    keyStr += tempStr.ToUpper();
                }

                string str20 = ZALDANOJsonManager.SwitchToJSON(new SendData()
                {
                    cmd = 946,//发送下载STM32代码
                    data = InfoStr,//串号
                    clientId = keyStr
                });
                // The receive timeout in milliseconds is applied after Connect, so only the reads
                // inside SendAndRecv are bounded by it.
                SendCodeDataTC = new TcpClient();
                SendCodeDataTC.Connect(Addr, Port); //尝试连接主机Addr的Port端口
                SendCodeDataTC.ReceiveTimeout = TimeOut;

                // SendAndRecv logs its own failures and returns null, so a read timeout comes back
                // as a null result rather than an exception.
                byte[] recbBytes = SendAndRecv(SendCodeDataTC.GetStream(), str20);

                if (SendCodeDataTC == null)
                    throw new Exception("没有可用的链接");
                SendCodeDataTC.Close();
                SendCodeDataTC = null;

                if (recbBytes != null && recbBytes.Length != 0)
                {
                    // The reply text, which still ends with the ClassSecret.IM() marker, is parsed
                    // as ResultData JSON.
                    return (ResultData)ZALDANOJsonManager.ParseJSON<ResultData>(Encoding.UTF8.GetString(recbBytes, 0, recbBytes.Length));
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Connection and parsing errors are rethrown to the caller.
                throw (ex);
            }
        }

        #region an  #### 以下代码用于更新程序代码
        /// <summary>
        /// 下载
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool DownloadFile(string URL, string dir, string FileName, string v)
        {
            try
            {
                //更新
                if (!Directory.Exists(dir))
                {
                    // Creates the target directory, along with any missing parent directories.
                    Directory.CreateDirectory(dir);
                }
                System.Net.HttpWebRequest Myrq = (HttpWebRequest)System.Net.HttpWebRequest.Create(URL);

                System.Net.HttpWebResponse myrp = (HttpWebResponse)Myrq.GetResponse();

                long totalBytes = myrp.ContentLength;


                System.IO.Stream st = myrp.GetResponseStream();

                // FileMode.Create overwrites an existing file of the same name.
                System.IO.Stream so = new System.IO.FileStream(dir + "\\" + FileName, System.IO.FileMode.Create);

                // Copies the response to the file in 1024-byte blocks until Read returns 0.
                byte[] by = new byte[1024];
                while (true)
                {
                    int osize = st.Read(by, 0, (int)by.Length);

                    if (osize > 0)
                    {
                        so.Write(by, 0, osize);
                    }
                    else break;
                }

                so.Close();
                st.Close();
                myrp.Close();

                // ver.cfg is looked up relative to the current working directory.
                if (System.IO.File.Exists("ver.cfg"))
                {
                    Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                    // If appSettings has no "updateurl" key, the indexer gives null, the
                    // assignment throws, and the catch logs the error and returns false.
                    config.AppSettings.Settings["updateurl"].Value = v;
                    config.Save();
                    ConfigurationManager.RefreshSection("appSettings");
                    return true;
                }

                // The download has already been written at this point, but the result is false
                // because ver.cfg was not found.
                return false;

            }
            catch (Exception ex)
            {
                Log.ZALDANOLog.WriteLog(ex);
                return false;
            }

        }

        /// <summary>
        /// 检查是否有注册
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void checkIsRegiser(out string recStr, string senStr)
        {

            try
            {
                // Connects to MyStrings.GServer_IP on port 19771 and waits up to 60 seconds for
                // each read.
                SendCodeDataTC = new TcpClient();
                SendCodeDataTC.Connect(MyStrings.GServer_IP, 19771); //尝试连接主机Addr的Port端口
                SendCodeDataTC.ReceiveTimeout = 60000;
                NetworkStream ns = SendCodeDataTC.GetStream();
                // SendAndRecvNoN reads until the server closes the connection, so the server is
                // expected to close after replying.
                byte[] recbBytes = SendAndRecvNoN(ns, senStr);

                // A null reply makes GetString throw, which the catch turns into a null recStr.
                string retStr = Encoding.UTF8.GetString(recbBytes, 0, recbBytes.Length);


                recStr = retStr;

                if (SendCodeDataTC == null)
                    throw new Exception("没有可用的链接");
                ns.Close();
                SendCodeDataTC.Close();
                SendCodeDataTC = null;

                return;
            }
            catch (Exception ex)
            {
                // Every failure leaves recStr null, and the exception is discarded.
                recStr = null;

            }
        }

        #endregion
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void toRegiser(out string recStr, string senStr)
        {

            try
            {
                // Same exchange as checkIsRegiser: port 19771, a 60-second read timeout and a
                // reply read until the server closes.
                SendCodeDataTC = new TcpClient();
                SendCodeDataTC.Connect(MyStrings.GServer_IP, 19771); //尝试连接主机Addr的Port端口
                SendCodeDataTC.ReceiveTimeout = 60000;
                NetworkStream ns = SendCodeDataTC.GetStream();
                byte[] recbBytes = SendAndRecvNoN(ns, senStr);

                // A null reply throws here and recStr ends up null.
                string retStr = Encoding.UTF8.GetString(recbBytes, 0, recbBytes.Length);

                recStr = retStr;

                if (SendCodeDataTC == null)
                    throw new Exception("没有可用的链接");
                ns.Close();
                SendCodeDataTC.Close();
                SendCodeDataTC = null;

                return;
            }
            catch (Exception ex)
            {
                recStr = null;

            }
        }
        /// <summary>
        /// 发送编程代码
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string getNewCode(out string recData, string senStr)
        {

            try
            {
                // Uses port 10086 and allows each read up to 15 minutes.
                SendCodeDataTC = new TcpClient();
                SendCodeDataTC.Connect(MyStrings.GServer_IP, 10086); //尝试连接主机Addr的Port端口
                SendCodeDataTC.ReceiveTimeout = 15 * 60 * 1000;
                NetworkStream ns = SendCodeDataTC.GetStream();
                byte[] recbBytes = SendAndRecvNoN(ns, senStr);

                string retStr = Encoding.UTF8.GetString(recbBytes, 0, recbBytes.Length);

                string str2 = null;
                if (retStr != null)
                {
                    // After a 200 ms pause the same request is sent again on the same stream, and
                    // its reply is read until the stream ends.
                    Thread.Sleep(200);
                    byte[] recbBytes2 = SendAndRecvNoN(ns, senStr);

                    str2 = Encoding.UTF8.GetString(recbBytes2, 0, recbBytes2.Length);
                }

                // The second reply goes out through recData, while the first one is the return
                // value.
                recData = str2;

                if (SendCodeDataTC == null)
                    throw new Exception("没有可用的链接");
                ns.Close();
                SendCodeDataTC.Close();
                SendCodeDataTC = null;

                return retStr;
            }
            catch (Exception ex)
            {
                // Any exception, including a null reply reaching GetString, makes both the output
                // and the return value null.
                recData = null;
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string getFileData()
        {
            // Returns null without making any request.
            return null;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void loginClient(out byte[] recData, string senStr)
        {

            try
            {
                // Same connection setup as checkIsRegiser, on port 19771 with a 60-second timeout.
                SendCodeDataTC = new TcpClient();
                SendCodeDataTC.Connect(MyStrings.GServer_IP, 19771); //尝试连接主机Addr的Port端口
                SendCodeDataTC.ReceiveTimeout = 60000;
                NetworkStream ns = SendCodeDataTC.GetStream();
                byte[] recbBytes = SendAndRecvNoN(ns, senStr);


                // The raw bytes are handed back undecoded, so a null reply passes through as null
                // and the connection is still closed normally.
                recData = recbBytes;

                if (SendCodeDataTC == null)
                    throw new Exception("没有可用的链接");
                ns.Close();
                SendCodeDataTC.Close();
                SendCodeDataTC = null;
            }
            catch (Exception ex)
            {
                recData = null;

            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string getSockets(string ad, int p)
        { 
            try
            {
                // Command 1057 is sent with versionCode 2, and SendAndRecv appends the end marker.
                string str20 = ZALDANOJsonManager.SwitchToJSON(new SendVersion()
                {
                    cmd = 1057,//获取单个固件的下载列表
                    versionCode = 2,
                });
                SendCodeDataTC = new TcpClient();
                SendCodeDataTC.Connect(ad, p); //尝试连接主机Addr的Port端口
                // A 2-second read timeout keeps this query short.
                SendCodeDataTC.ReceiveTimeout = 2 * 1000;
                NetworkStream ns = SendCodeDataTC.GetStream();
                byte[] recbBytes = SendAndRecv(ns, str20);

                if (SendCodeDataTC == null)
                    throw new Exception("没有可用的链接");
                ns.Close();
                SendCodeDataTC.Close();
                SendCodeDataTC = null;


                if (recbBytes != null && recbBytes.Length != 0)
                {
                    // The returned text still ends with the ClassSecret.IM() marker.
                    return Encoding.UTF8.GetString(recbBytes, 0, recbBytes.Length);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Connection errors are rethrown to the caller.
                throw (ex);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetRegionInfo(out RegionInfo[] regioninfos)
        {
            regioninfos = null;
            try
            {
                // Downloads the listing at ServerAddr + "/FTP/FirmwareData/" as bytes.
                WebClient MyWebClient = new WebClient();
                string str1 = MyStrings.ServerAddr + "/FTP/FirmwareData/";
                byte[] serverByte = MyWebClient.DownloadData(str1);

                // Carriage returns are stripped so that splitting on '\n' handles both CRLF and LF
                // line endings.
                string xmlStr = Encoding.UTF8.GetString(serverByte).Replace("\r", "");

                string[] strs = xmlStr.Split('\n');

                List<RegionInfo> list = new List<RegionInfo>();
                for (int i = 0; i < strs.Length; i++)
                {
                    // Blank lines, such as the one after a trailing newline, are skipped.
                    if (strs[i] == null || strs[i] == "")
                        continue;

                    string[] strs1 = strs[i].Split('#');

                    // Only lines containing '#' are used, and the text before the first '#' is
                    // passed to the RegionInfo constructor; "A#x#y" yields "A".
                    if (strs1 != null && strs1.Length >= 2)
                    {
                        RegionInfo region = new RegionInfo(strs1[0]);
                        list.Add(region);
                    }
                }

                regioninfos = list.ToArray();
                return;
            }
            catch (Exception ex)
            {
                // Download and parsing errors are rethrown to the caller.
                throw (ex);
            }
        }


        /// <summary>
        /// 刚更新后需要更新STM32以上版本
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetFirmwareUpdateInfo(string serial, List<string> STM32_FileList, List<FPGAInfo> FPGA_FileList, out bool IsShowSelectVersion, out string Info)
        {
            Info = null;
            IsShowSelectVersion = false;
            try
            {
                // Both lists are cleared first, so a failure leaves them empty or only partly
                // filled.
                STM32_FileList.Clear();
                FPGA_FileList.Clear();
                WebClient wc = new WebClient();
                wc.Headers.Add("Content-Type", "application/json;charset=UTF-8");

                string str1 = MyStrings.ServerAddr + "/UpdateData.aspx?m=";
                // Posts "serial=" plus the serial number and decodes the reply as UTF-8.
                byte[] serverByte = wc.UploadData(str1, "POST", Encoding.UTF8.GetBytes("serial=" + serial));

                string retS = Encoding.UTF8.GetString(serverByte);

                if (retS == null || retS.Length == 0)
                    return false;

                // The reply is split on NUL characters into at least five fields: a file count, a
                // '&'-separated file list, one flag character per item, a "0"/"1" switch, and an
                // info text.
                string[] strs1 = retS.Split(new char[] { '\0' });

                // Fewer than five fields, or a count that isn't an integer, returns false.
                if (strs1.Length < 5)
                    return false;

                int oldFileCount;
                if (!int.TryParse(strs1[0], out oldFileCount))
                {
                    return false;
                }

                string[] clientFileList = strs1[1].Split(new char[] { '&' });
                if (clientFileList != null && clientFileList.Length != 0)
                {
                    bool isexistXiugai = false;
                    int C2XCount = 0;
                    // Example: count "3", list "update-xiugai.cfg&update-C2x.cfg" and flags "10"
                    // add update-xiugai.cfg to STM32_FileList and give C2XCount 2, producing FPGA
                    // items 1 (flag true) and 2 (flag false).
                    if (clientFileList[0] == "update-xiugai.cfg")
                    {
                        STM32_FileList.Add("update-xiugai.cfg");
                    }
                    else if (clientFileList[0] == "update-C2x.cfg")
                    {
                        isexistXiugai = true;
                        C2XCount = oldFileCount;
                    }
                    // The second entry is only checked when the list has exactly two entries, and
                    // it takes one off the count.
                    if (!isexistXiugai && clientFileList.Length == 2)
                    {
                        if (clientFileList[1] == "update-C2x.cfg")
                        {
                            isexistXiugai = true;
                            C2XCount = oldFileCount - 1;
                        }
                    }
                    if (isexistXiugai && C2XCount > 0)
                    {

                        for (int i = 0; i < C2XCount; i++)
                        {
                            FPGAInfo item = new FPGAInfo();
                            item.num = i + 1;
                            // Each item reads its flag from the third field; if that field is
                            // shorter than C2XCount, the index throws and the method returns false
                            // with the list only partly built.
                            item.IsNeedToGotoVersionPage = strs1[2][i] == '1' ? true : false;
                            FPGA_FileList.Add(item);
                        }
                    }
                }
                // Any value other than "0" or "1" leaves IsShowSelectVersion false.
                if (strs1[3] == "0")
                {
                    IsShowSelectVersion = false;
                }
                else if (strs1[3] == "1")
                {
                    IsShowSelectVersion = true;
                }
                // The fifth field is returned as-is as Info.
                Info = strs1[4];
                return true;
            }
            catch (Exception ex)
            {
            }
            // Any exception is swallowed and reported only as false.
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetSTM32UpdateInfo(string serial, out string[] Regions)
        {

            Regions = null;
            try
            {
                WebClient MyWebClient0 = new WebClient();
                // Reads the listing at ServerAddr + "/FTP/Firmware/" and returns false if it is
                // empty.
                string str1 = MyStrings.ServerAddr + "/FTP/Firmware/";
                byte[] serverByte = MyWebClient0.DownloadData(str1);

                string xmlStr = Encoding.UTF8.GetString(serverByte).Replace("\r", "");
                if (xmlStr == null || xmlStr.Length == 0)
                    return false;
                string[] strs = xmlStr.Split('\n');
                if (strs == null || strs.Length < 0)
                    return false;
                List<string> list = new List<string>();
                foreach (string item in strs)
                {
                    // Lines without '#', blank ones included, are skipped, and the text before the
                    // first '#' becomes a region entry.
                    string[] strs1 = item.Split('#');
                    if (strs1 != null && strs1.Length > 1)
                    {
                        list.Add(strs1[0]);
                    }
                }
                // A listing with no matching lines still returns true, with an empty array.
                Regions = list.ToArray();
                return true;
            }
            catch (Exception ex)
            {
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static UpdateStatus getUpdateInfo(out string Info2)
        {
            Info2 = "";
            // The update file is fetched from a fixed address and not from ServerAddr.
            string url = "http://updates.example/PClient_VR/UpgradeFile/update.cfg";

            try
            {
                // Sends the current user's default credentials with the request.
                var response = new WebClient() { Credentials = CredentialCache.DefaultCredentials };
                var data = response.DownloadData(url);

                if (data == null || data.Length == 0)
                {
                    return UpdateStatus.Net_Error;
                }

                // Decoded with the system's default code page, and Info2 is set before the checks,
                // so it holds the text in every outcome except an empty download.
                string ret = Encoding.Default.GetString(data);

                Info2 = ret;
                // Replies under 128 bytes never count as success: the exact error page gives
                // Net_RError and anything else gives Net_Unknow.
                if (data.Length < 128)
                {
                    if (Encoding.ASCII.GetString(data) == "<html><body>error</body></html>")
                    {
                        return UpdateStatus.Net_RError;
                    }
                    else
                    {
                        return UpdateStatus.Net_Unknow;
                    }
                }
                else
                {
                    return UpdateStatus.Net_OK;
                }
            }
            catch (Exception ex)
            {
            }
            // Reached only after an exception, which is swallowed.
            return UpdateStatus.Net_Unknow;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HttpUploadFileForUpdate(string str)
        {
                try
                {
                    // The file uploaded is always NewUpdate.exe in the application's base
                    // directory.
                    var strPath = AppDomain.CurrentDomain.BaseDirectory + "NewUpdate.exe";
                    HttpWebRequest request = WebRequest.Create("http://updates.example/update/update.ashx") as HttpWebRequest;
                    CookieContainer cookieContainer = new CookieContainer();
                    request.CookieContainer = cookieContainer;
                    request.AllowAutoRedirect = true;
                    request.Method = "POST";
                    request.ContentType = "application/x-www-form-urlencoded";//这一句是必须的
                    string datefalg = DateTime.Now.Ticks.ToString("x");//这个用于分隔内容
                    request.ContentType = "multipart/form-data; boundary=" + datefalg;
                    byte[] boundarybytes = System.Text.Encoding.UTF8.GetBytes("--" + datefalg + "\r\n");//重要！
                    byte[] endbytes = System.Text.Encoding.UTF8.GetBytes("\r\n--" + datefalg + "--\r\n");
                    int pos = strPath.LastIndexOf("\\");
                    // The name sent in the part headers is the caller's string, not one taken from
                    // the file path.
                    string fileName = str;
                    //请求头部信息 
                    StringBuilder sbHeader = new StringBuilder(
                        string.Format("Content-Disposition:form-data;name=\"file\";filename=\"{0}\"\r\nContent-Type:application/octet-stream\r\n\r\n",
                        fileName));
                    byte[] postHeaderBytes = Encoding.UTF8.GetBytes(sbHeader.ToString());

                    // Like HttpUploadFile, this loads the whole file with a single Read and writes
                    // the same multipart layout.
                    FileStream fs = new FileStream(strPath, FileMode.Open,
                                        FileAccess.Read);
                    byte[] bArr = new byte[fs.Length];
                    fs.Read(bArr, 0, bArr.Length);
                    fs.Close();
                    Stream postStream = request.GetRequestStream();
                    postStream.Write(boundarybytes, 0, boundarybytes.Length);
                    postStream.Write(postHeaderBytes, 0, postHeaderBytes.Length);
                    postStream.Write(bArr, 0, bArr.Length);
                    postStream.Write(endbytes, 0, endbytes.Length);
                    //Close
                    postStream.Close();
                    // The status code is read but not used; a non-success status makes GetResponse
                    // throw, and the catch logs it.
                    HttpWebResponse response = request.GetResponse() as HttpWebResponse;
                    int sc = 0;
                    sc = (int)(response.StatusCode);

                    StreamReader reader2 = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                    // The reader is closed without reading the body, so the server's reply text is
                    // never looked at.
                    reader2.Close();
                    response.Close();
                }
                catch (Exception ex)
                {
                    Log.ZALDANOLog.WriteLog(ex);
                }

        }

    }

}
