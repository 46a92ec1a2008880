/*
 * Appends timestamped UTF-8 text lines to log files. Each method writes to its own file and opens,
 * appends one line to and closes that file on every call, so no handle or state survives between
 * calls. Every method swallows any exception, so a failed write loses the entry without the caller
 * knowing.
 */
#region Using Directives

using System;
using System.Runtime.CompilerServices;

#endregion

namespace Log
{
    public class ZALDANOLog
    {
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteLog(Exception ex)
        {
            // Joins the message and stack trace with a newline and hands them to the string
            // overload, so exceptions land in the same file as plain entries.
            try
            {
                ZALDANOLog.WriteLog(ex.Message + Environment.NewLine + ex.StackTrace);
            }
            catch (Exception error)
            {
            }
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteLog(string data)
        {
            try
            {
                // FileMode.Append creates the file if it is missing and starts writing at its end.
                var streamWriter = new System.IO.FileStream("" + "HPEROriginalLog.txt", System.IO.FileMode.Append);
                string str = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // Each line is the timestamp, a colon, then the data.
                byte[] by = System.Text.Encoding.UTF8.GetBytes(str + ":" + data + Environment.NewLine);
                streamWriter.Write(by, 0, by.Length);
                streamWriter.Close();
            }
            catch (Exception error)
            {
            }
        }
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteLogForUpdate(string data,string str)
        {
            try
            {
                var streamWriter = new System.IO.FileStream("" + "MonitorAirflow_update.txt", System.IO.FileMode.Append);
                // The ffff format adds four fractional-second digits, which is finer than the
                // timestamp WriteLog uses.
                string strT = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ffff");
                byte[] by = System.Text.Encoding.UTF8.GetBytes(strT + ":" + str + ":" + data + Environment.NewLine);
                streamWriter.Write(by, 0, by.Length);
                streamWriter.Close();
            }
            catch (Exception error)
            {
            }
        }
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteLogForStr(string data,string str)
        {
            try
            {
                // The file name comes from str, so each distinct tag writes to its own _Error
                // file, and the tag is also repeated inside each line.
                var streamWriter = new System.IO.FileStream(str + "_Error.txt", System.IO.FileMode.Append);
                string strT = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ffff");
                byte[] by = System.Text.Encoding.UTF8.GetBytes(strT + ":" + str + ":" + data + Environment.NewLine);
                streamWriter.Write(by, 0, by.Length);
                streamWriter.Close();
            }
            catch (Exception error)
            {
            }
        }
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteLogForJM(string data, string str)
        {
            try
            {
                // This uses the same line layout as WriteLogForUpdate but writes to a different
                // fixed file.
                var streamWriter = new System.IO.FileStream("HPExchangeRateMonitor.txt", System.IO.FileMode.Append);
                string strT = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ffff");
                byte[] by = System.Text.Encoding.UTF8.GetBytes(strT + ":" + str + ":" + data + Environment.NewLine);
                streamWriter.Write(by, 0, by.Length);
                streamWriter.Close();
            }
            catch (Exception error)
            {
            }
        }
    }
}
