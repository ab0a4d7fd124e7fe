/*
 * Logs in to a POP3 server on port 110 with the configured user and password, fetches every
 * message, and marks for deletion those whose Subject equals the configured title. Every reply
 * goes through ReceiveData, which passes the decoded text to Console_Write. For a long reply,
 * Console_Write parses the headers and, when the subject matches, decodes the body and hands it
 * with its Date to clsD. The deleteMails field links the two: Receive clears it before each RETR,
 * Console_Write sets it while that reply is read, and Receive checks it straight after to decide
 * on DELE.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

namespace Braderen
{
    class Pop3Client
    {
        private clsIni clsI;
        private clsData clsD;
        private bool deleteMails = false;
        /// <summary>
        /// Stores both objects before connecting, because Console_Write reads clsI and clsD while
        /// replies arrive.
        /// </summary>
        public void Main2(clsIni clsii, clsData clsdd)
        {
            clsI = clsii;
            clsD = clsdd;
            Receive(clsI.pop3Server, 110, clsI.pop3User, clsI.pop3Pass);
        }
        /// <summary>
        /// Writes nothing to the console. Text of 256 characters or fewer is ignored, and a longer
        /// text is treated as a retrieved message.
        /// </summary>
        void Console_Write(string str)
        {
            if (str.Length > 256)
            {
                Boolean bBase64 = false;
                int charset = 0;
                DateTime dtDt = new DateTime();
                // Drops the three-character "S: " or "C: " prefix that the callers add.
                str = str.Substring(3);
                str = str.Replace("\r", "");
                string[] msg = str.Split("\n" .ToCharArray());
                StringBuilder naka = new StringBuilder();
                Boolean partNaka = false;
                // The last two entries are skipped: once the \r characters are gone, a reply
                // ending "\r\n.\r\n" splits into ..., ".", "", so these are the terminator and the
                // empty tail.
                for (int i = 0; i < msg.Length - 2; i++)
                {
                    // Body lines are collected with CRLF endings. The blank separator line is not
                    // added, because partNaka is still false when it is seen.
                    if (partNaka)
                    {
                        naka.Append(msg[i]);
                        naka.Append("\r\n");
                    }
                    // The first empty line ends the headers. Every line after it is body text, and
                    // the Date, Subject and encoding checks run only on the header lines.
                    if (!partNaka && msg[i].Length == 0)
                    {
                        partNaka = true;
                    }

                    if (!partNaka && msg[i].StartsWith("Date:"))
                    {
                        string strtmp = msg[i].Substring("Date:" .Length);
                        strtmp = strtmp.Trim();
                        // Only the part up to the time is parsed, e.g. "Sat, 01 Sep 2007 00:00:00",
                        // which drops the zone. A value that does not parse leaves dtDt unset.
                        DateTime.TryParse(Regex.Match(strtmp, @"^.*?\d{1,2}:\d{2}(:\d{2})?").Value, out dtDt);
                    }
                    if (!partNaka && msg[i].StartsWith("Subject:"))
                    {
                        string strTitle = msg[i].Substring("Subject:" .Length).Trim();
                        // Only the text on the Subject: line itself is compared, after trimming. A
                        // mismatch stops processing at once, with deleteMails still false.
                        if (strTitle != clsI.pop3Title)
                            return;
                        deleteMails = true;
                    }
                    if (!partNaka && msg[i].StartsWith("Content-Transfer-Encoding:"))
                    {
                        string strtmp = msg[i].Substring("Content-Transfer-Encoding:" .Length).Trim().ToLower();
                       if ((strtmp == "base64"))
                       {
                           bBase64 = true;
                       }
                   }
                    // Unlike the header checks, this test also runs on body lines. The last
                    // matching line decides, and within one line iso-2022-jp overrides shift_jis.
                    string strTmp = msg[i].ToLower();
                    if (strTmp.Contains("charset"))
                    {
                        if (strTmp.Contains("shift_jis"))
                        {
                            charset = 932;
                        }
                        if (strTmp.Contains("iso-2022-jp"))
                        {
                            charset = 50220;
                        }
                    }
                }
                // A message without the set subject is neither stored nor deleted.
                if (!deleteMails)
                    return;

                if (bBase64)
                {
                    // FromBase64String skips the CRLFs between the collected lines. The bytes are
                    // read as UTF-8 unless a charset line set a code page.
                    byte[] Bytes = System.Convert.FromBase64String(naka.ToString());
                    string str2 = "";
                    if (charset == 0)
                    {
                        str2 = UTF8Encoding.UTF8.GetString(Bytes);
                    }
                    else
                    {
                        str2 = Encoding.GetEncoding(charset).GetString(Bytes); 
                    }
                    // dtDt is DateTime's default value when no Date header parsed.
                    this.clsD.setData_date(dtDt, str2, "0");
                }
                else
                {
                    this.clsD.setData_date(dtDt, naka.ToString(), "0");
                }
            }
        }

        /// <summary>
        /// Reads exactly one reply after each command, then sends the next. Returns each message's
        /// text without its status line.
        /// </summary>
        string[] Receive(string hostName, int portNumber, string userId, string passWord)
        {
            string[] mails;
            string sResponse = "";
            NetworkStream Stream;
            TcpClient tcpClient = new TcpClient();
            tcpClient.ReceiveTimeout = 10000;
            tcpClient.SendTimeout = 10000;

            try
            {
                tcpClient.Connect(hostName, portNumber);
                Stream = tcpClient.GetStream();
                sResponse = ReceiveData(Stream); // S: +OK

                SendData(Stream, "USER " + userId + "\r\n"); // C: USER user
                sResponse = ReceiveData(Stream);  // S: +OK

                SendData(Stream, "PASS " + passWord + "\r\n"); // C: PASS password
                sResponse = ReceiveData(Stream); // S: +OK user successfully logged on

                SendData(Stream, "STAT\r\n"); // C: STAT
                sResponse = ReceiveData(Stream); // S: +Ok maildrop open 5 28272
                // The message count is the second space-separated token, e.g. "+OK 5 28272" gives
                // 5.
                int MessageCount = int.Parse(sResponse.Split(' ')[1]);

                mails = new string[MessageCount];

                // POP3 numbers messages from 1, so message i is stored in mails[i - 1].
                for (int i = 1; i <= MessageCount; i++)
                {
                    deleteMails = false;
                    SendData(Stream, "RETR " + i.ToString() + "\r\n"); // C: RETR 1
                    sResponse = ReceiveData(Stream, true);
                    // Keeps everything after the first CRLF, which drops the +OK status line. The
                    // closing "." line stays in the stored text.
                    mails[i - 1] = sResponse.Substring(sResponse.IndexOf("\r\n") + 2);

                    if (deleteMails)
                    {
                        // Under POP3, DELE only marks a message. The server removes it once QUIT
                        // ends the session, so a session that fails before QUIT removes nothing.
                        SendData(Stream, "DELE " + i.ToString() + "\r\n"); // dele message no
                        sResponse = ReceiveData(Stream);
                    }
                }

                SendData(Stream, "QUIT\r\n"); // quit
                sResponse = ReceiveData(Stream); // bye bye ...
            }
            catch
            {
                throw;
            }
            finally
            {
                tcpClient.Close();
            }
            return mails;
        }

        string ReceiveData(NetworkStream stream, Boolean multiLines, int bufferSize)
        {
            return ReceiveData(stream, multiLines, bufferSize, Encoding.GetEncoding(50220));
        }

        string ReceiveData(NetworkStream stream, Boolean multiLines)
        {
            return ReceiveData(stream, multiLines, 256);
        }
        string ReceiveData(NetworkStream stream)
        {
            return ReceiveData(stream, false);
        }
        /// <summary>
        /// Re-decodes the whole accumulated byte buffer after each chunk, so a character split
        /// across two reads decodes once both parts are in. Throws IOException on an early close
        /// and ApplicationException on a -ERR reply.
        /// </summary>
        string ReceiveData(NetworkStream stream, bool multiLines, int bufferSize, Encoding enc)
        {
            byte[] buffer = new byte[bufferSize];
            int bytes;
            string sBuffer = "";
            MemoryStream ms = new MemoryStream();
            bool keepReading;
            do
            {
                bytes = stream.Read(buffer, 0, buffer.Length);
                // The server closed the connection before the reply was complete.
                if (bytes == 0)
                    throw new IOException("Connection closed");
                ms.Write(buffer, 0, bytes);
                sBuffer = enc.GetString(ms.ToArray());
                // A one-line reply ends once no more data is waiting and the text ends with CRLF.
                // A multi-line reply also needs the CRLF.CRLF terminator, so a pause in the middle
                // of a long message just continues the loop.
                if (!stream.DataAvailable && (multiLines && !sBuffer.StartsWith("-ERR") || sBuffer.EndsWith("\r\n")))
                    keepReading = multiLines && !sBuffer.EndsWith("\r\n.\r\n");
                else
                    keepReading = true;
            }
            while (keepReading);
            // response begins with "-" if the servers response is negative
            ms.Close();
            // This check runs before Console_Write, so error replies are never parsed.
            if (sBuffer.StartsWith("-ERR"))
                throw new System.ApplicationException("Received Error");
            Console_Write("S: " + sBuffer);
            return sBuffer;
        }

        void SendData(NetworkStream stream, string msg, Encoding enc)
        {
            byte[] bytes = enc.GetBytes(msg);
            stream.Write(bytes, 0, bytes.Length);
            Console_Write("C: " + msg);
        }

        void SendData(NetworkStream stream, string msg)
        {
            SendData(stream, msg, Encoding.ASCII);
        }
    }
}
