/*
 * Writes a uniquely tagged line through ZALDANOLog.WriteLog. Checks it ends HPEROriginalLog.txt,
 * prefixed by a date, a time and a colon.
 */
using System.IO;
using System.Linq;
using Log;
using Xunit;

namespace DraleRix.Tests
{
    public class LogTests
    {
        [Fact]
        public void WriteLogAppendsATimestampedLine()
        {
            string text = "log-test " + Path.GetRandomFileName();
            ZALDANOLog.WriteLog(text);
            string last = File.ReadAllLines("HPEROriginalLog.txt").Last();
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d:" + text + "$", last);
        }
    }
}
