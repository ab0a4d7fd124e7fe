/*
 * Fetches mail from a POP3 server over TCP port 110 and stores matching message bodies in clsData.
 * Receive sends USER, PASS and STAT, then RETR for each message. Every server reply goes through
 * ReceiveData, which passes it to Console_Write. Console_Write treats any reply longer than 256
 * characters as a message and reads its headers. If the Subject equals pop3Title, it stores the
 * decoded body under the Date and sets deleteMails. Receive clears that flag before each RETR and
 * sends DELE only when it is set.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Net.Sockets;

namespace Braderen
{
    class pop3
    {
        clsIni clsI;
        clsData clsD;
        /// <summary>
        /// Shared between the Console_Write call that happens inside ReceiveData and the RETR loop
        /// in Receive.
        /// </summary>
        bool deleteMails;
        /// <summary>
        /// Every exception is caught and ignored, so a failed connection or a -ERR reply looks the
        /// same as success. Messages stored before a failure stay in clsD.
        /// </summary>
        public void Main2(clsIni clsii, clsData clsdd)
        {
            clsI = clsii;
            clsD = clsdd;
            try
            {
                Receive(clsI.pop3Server, 110, clsI.pop3User, clsI.pop3Pass);

            }
            catch { }
        }

        #region - メール取得 -
        private void Console_Write(string str)
        {
            // The length threshold skips short status replies and the sent commands.
            if (str.Length > 256)
            {
                bool isBase64 = false;
                int encoding = 0;
                DateTime dt = new DateTime();

                // Removes the three-character "S: " or "C: " prefix added by the callers.
                str = str.Substring(3);
                str = str.Replace("\r", "");
                string[] ary = str.Split("\n".ToCharArray());
                StringBuilder sb = new StringBuilder();
                bool body = false;
                // A multi-line reply ends with ".\n" after the "\r" characters are removed, so
                // splitting leaves "." and "" as the last two items. Stopping at Length-2 skips
                // both.
                for (int i = 0; i < ary.Length - 2; i++)
                {
                    if (body)
                    {
                        sb.Append(ary[i]);
                        sb.Append("\r\n");
                    }
                    else if (ary[i].Length == 0)
                        body = true;
                    // 日付・件名・エンコードはヘッダー行だけから読む
                    if (!body && ary[i].StartsWith("Date:"))
                    {
                        // 時刻までを読む（タイムゾーンは捨てる）
                        DateTime.TryParse(Regex.Match(ary[i].Substring(5).Trim(), @"^.*?\d{1,2}:\d{2}(:\d{2})?").Value, out dt);
                    }
                    // The header text is compared as raw text after Trim. A non-matching subject
                    // returns early, so nothing is stored and deleteMails stays false.
                    if (!body && ary[i].StartsWith("Subject:"))
                    {
                        if (ary[i].Substring("Subject:".Length).Trim() != clsI.pop3Title)
                            return;
                        deleteMails = true;
                    }
                    if (!body && ary[i].StartsWith("Content-Transfer-Encoding:"))
                    {
                        if (ary[i].Substring("Content-Transfer-Encoding:".Length).Trim().ToLower() == "base64")
                            isBase64 = true;
                    }
                    string lcs = ary[i].ToLower();
                    // This check runs on every line, body lines included, and the last charset
                    // match wins. 932 is the Shift_JIS code page and 50220 is ISO-2022-JP.
                    if (lcs.Contains("charset"))
                    {
                        if (lcs.Contains("shift_jis")) encoding = 932;
                        if (lcs.Contains("iso-2022-jp")) encoding = 50220;
                    }
                }
                // 件名が一致しないメールは保存しない
                if (!deleteMails)
                    return;
                if (isBase64)
                {
                    // Invalid Base64 throws FormatException. The exception leaves through
                    // ReceiveData and Receive and is swallowed in Main2, ending the session.
                    byte[] bt = Convert.FromBase64String(sb.ToString());
                    string str1 = "";
                    if (encoding == 0)
                    {
                        str1 = Encoding.UTF8.GetString(bt);
                    }
                    else
                    {
                        str1 = System.Text.Encoding.GetEncoding(encoding).GetString(bt);
                    }
                    // dt keeps its default value when no Date header is present or TryParse fails.
                    clsD.setData(dt, str1);
                }
                else
                {
                    clsD.setData(dt, sb.ToString());
                }
            }
        }

        /// <summary>
        /// メール取得
        /// </summary>
        /// <param name="hostName">ホスト名</param>
        /// <param name="portNumber">ポート番号</param>
        /// <param name="userId">ユーザＩＤ</param>
        /// <param name="passWord">パスワード</param>
        /// <returns>メールの配列</returns>
        private string[] Receive(string hostName, int portNumber, string userId, string passWord)
        {
            // With these timeouts, a read or write that waits more than 10 seconds throws. The
            // exception ends the session.
            TcpClient tcpClient = new TcpClient();
            tcpClient.ReceiveTimeout = 10000; // 10秒 
            tcpClient.SendTimeout = 10000; // 10秒 
            string[] mailMsg;
            string response = "";

            try
            {
                tcpClient.Connect(hostName, portNumber);
                NetworkStream myNetworkStream = tcpClient.GetStream();

                response = ReceiveData(myNetworkStream);
                SendData(myNetworkStream, "USER " + userId + "\r\n");

                response = ReceiveData(myNetworkStream);
                SendData(myNetworkStream, "PASS " + passWord + "\r\n");

                response = ReceiveData(myNetworkStream);
                SendData(myNetworkStream, "STAT\r\n");

                response = ReceiveData(myNetworkStream);
                // A STAT reply has the form "+OK count size", so element 1 is the message count.
                int numberOfMails = int.Parse(response.Split(' ')[1]);
                mailMsg = new string[numberOfMails];
                // 各メールを読込 
                for (int i = 1; i <= numberOfMails; i++)
                {
                    deleteMails = false;
                    SendData(myNetworkStream, "RETR " + i + "\r\n");
                    response = ReceiveData(myNetworkStream, true);
                    // Drops the "+OK" status line. Main2 ignores the returned array.
                    mailMsg[i - 1] = response.Substring(response.IndexOf("\r\n") + 2);
                    // 読込むため削除 
                    if (deleteMails)
                    {
                        // Under POP3, DELE only marks a message. The server removes it when the
                        // session ends with QUIT.
                        SendData(myNetworkStream, "DELE " + i + "\r\n");
                        response = ReceiveData(myNetworkStream);
                    }
                }
                SendData(myNetworkStream, "QUIT\r\n");
                response = ReceiveData(myNetworkStream);
            }
            catch
            {
                // Rethrows with the original stack. The finally block still closes the connection.
                throw; // 呼出し元に例外を通知 
            }
            finally
            {
                tcpClient.Close();
            }
            return mailMsg;
        }
        #endregion

        #region Receiveメソッド 
        /// <summary>
        /// メール受信処理
        /// </summary>
        /// <param name="stream">NetWorkStreamオブジェクト</param>
        /// <param name="multiLines">受信するストリームは複数行か（true:複数行　false:単数行）</param>
        /// <param name="bufferSize">受信するバイト数（既定=256）</param>
        /// <returns>メール</returns>
        private string ReceiveData(NetworkStream stream, 
            bool multiLines, 
            int bufferSize,
            System.Text.Encoding enc)
        {
            // Keeps every byte received so far and decodes the whole buffer after each read, so a
            // multi-byte sequence split across reads still decodes. The loop ends only when no
            // more data is pending. A single-line reply must end with CRLF, and a multi-line reply
            // must end with CRLF.CRLF. A reply starting with "-ERR" throws ApplicationException
            // after the loop.
            byte[] buffer = new byte[bufferSize];
            int allReadBytes=0;
            string result = "";
            System.IO.MemoryStream ms = new MemoryStream();

            while (true)
            {
                allReadBytes=stream.Read(buffer, 0, buffer.Length);
                // 応答の途中で切断された
                if (allReadBytes == 0)
                    throw new IOException("Connection closed");
                ms.Write(buffer, 0, allReadBytes);
                result = enc.GetString(ms.ToArray());

                if (!stream.DataAvailable)
                {
                    if (!multiLines || result.StartsWith("-ERR"))
                        if (!result.EndsWith("\r\n"))
                            continue;
                    if (!multiLines || result.EndsWith("\r\n.\r\n")) break;
                }
            }
            ms.Close();
            if (result.StartsWith("-ERR"))
            {
                throw new ApplicationException("Received Error");
            }
            Console_Write("S: " + result);
            return result;
        }
        private string ReceiveData(NetworkStream stream,
            bool multiLines,
            int bufferSize)
        {
            // The default decoding is code page 50220.
            return ReceiveData(stream, multiLines, bufferSize,
                System.Text.Encoding.GetEncoding(50220));
        }

        private string ReceiveData(NetworkStream stream, bool multiLines)
        {
            // Reads in 256-byte chunks.
            return ReceiveData(stream, multiLines, 256);
        }

        private string ReceiveData(NetworkStream stream)
        {
            return ReceiveData(stream, false);
        }
        #endregion

        #region SendDataメソッド 
        /// <summary>
        /// POP３クライアントにメール送信処理
        /// </summary>
        /// <param name="stream">NetworkStreamオブジェクト</param>
        /// <param name="msg">送信するメール</param>
        private void SendData(NetworkStream stream, string msg)
        {
            /*
	             包含文字 ASCII コードポイント：
	            半角スペース 0x20 SP.
	            コントロールコード 0x0D CR.
	            コントロールコード 0x0A LF
             */
            SendData(stream, msg, System.Text.Encoding.ASCII);
        }
        private void SendData(NetworkStream stream, string msg,
            System.Text.Encoding enc)
        {
            // Encoding.ASCII replaces any non-ASCII character with '?', so user names and
            // passwords are sent only as ASCII.
            byte[] sBuffer = enc.GetBytes(msg);
            stream.Write(sBuffer, 0, sBuffer.Length);
            // Sent commands reach Console_Write with a "C: " prefix. They are ignored there unless
            // longer than 256 characters.
            Console_Write("C: " + msg);
        }
        #endregion

    }
}
