using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace DraleRix.Tests
{
    public class UpdaterTests
    {
        /// <summary>
        /// JMDatabase.exe unzips the new client over its own folder, so it sits beside DraleRix.exe
        /// with its language files and loads neither DraleRix.exe nor PriraVik.dll.
        /// </summary>
        [Fact]
        public void UpdaterSitsBesideTheClientAndLoadsNoneOfItsFiles()
        {
            string startFolder = AppDomain.CurrentDomain.BaseDirectory.Replace(Path.Combine("tests", "DraleRix.Tests"), "006_DraleRix");
            Assert.True(File.Exists(Path.Combine(startFolder, "DraleRix.exe")));
            Assert.True(File.Exists(Path.Combine(startFolder, "lang", "ObdeRa", "en-US.json")));
            AssemblyName[] references = Assembly.ReflectionOnlyLoadFrom(Path.Combine(startFolder, "JMDatabase.exe")).GetReferencedAssemblies();
            Assert.DoesNotContain(references, r => r.Name == "DraleRix" || r.Name == "PriraVik");
        }
    }
}
