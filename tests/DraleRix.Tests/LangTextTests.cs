/*
 * Tests the language settings: reading the language code from appSettings, saving a switch to the
 * config file, loading a per-language JSON file with an English fallback, the language table, and
 * the property dictionary. Each config check runs in a fresh AppDomain with its own config file,
 * because appSettings are read once per domain.
 */
using System;
using System.IO;
using DataType;
using Xunit;

namespace DraleRix.Tests
{
    public class LangTextTests
    {
        public class Texts : LangStringBase
        {
            public string title { get; set; }
            public string unset { get; set; }
        }

        /// <summary>
        /// Runs the action in a new domain whose .config holds the language key, so each read
        /// sees its own appSettings.
        /// </summary>
        private static string InDomain(string config, CrossAppDomainDelegate action)
        {
            // ApplicationBase keeps the test assemblies loadable in the new domain.
            // ConfigurationFile makes getLangType read only the temp config.
            AppDomain domain = AppDomain.CreateDomain("lang", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
            try
            {
                domain.DoCallBack(action);
                // The delegate runs in the other domain, so its result comes back as domain data
                // under "lang". An action that sets nothing gives null.
                return (string)domain.GetData("lang");
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static string ConfigWith(string langType)
        {
            string config = Path.GetTempFileName();
            // The key comes from Values.语言版本, so the file holds exactly the setting that
            // getLangType looks up.
            File.WriteAllText(config, "<configuration><appSettings><add key=\"" + Values.语言版本 + "\" value=\"" + langType + "\" /></appSettings></configuration>");
            return config;
        }

        private static void ReadLangType()
        {
            AppDomain.CurrentDomain.SetData("lang", new LangStringBase().getLangType());
        }

        private static void SwitchToRussian()
        {
            new LangStringBase().setLangType("ru-RU");
        }

        [Fact]
        public void ConfigKeyGivesTheLanguageAndUnknownCodesGiveEnglish()
        {
            Assert.Equal("ru-RU", InDomain(ConfigWith("ru-RU"), ReadLangType));
            // An unrecognised code such as ChineseText is expected to read back as en-US.
            Assert.Equal("en-US", InDomain(ConfigWith("ChineseText"), ReadLangType));
        }

        [Fact]
        public void SwitchIsSavedToTheConfigFile()
        {
            string config = ConfigWith("zh-CN");
            // The switch runs in one domain and the read in another, so ru-RU can only appear if
            // setLangType wrote it into the file.
            InDomain(config, SwitchToRussian);
            Assert.Equal("ru-RU", InDomain(config, ReadLangType));
        }

        [Fact]
        public void InitReadsCurrentLanguageFileThenFallsBackToEnglish()
        {
            Texts texts = new Texts();
            string dir = Path.Combine(Path.GetTempPath(), "langtext-" + Path.GetRandomFileName()) + "/";
            Directory.CreateDirectory(dir);
            File.WriteAllText(dir + texts.getLangType() + ".json", "{\"title\":\"current\"}");
            File.WriteAllText(dir + "en-US.json", "{\"title\":\"english\"}");

            Assert.Equal("current", texts.Init(new Texts(), dir).title);
            // With the current-language file gone, only en-US.json is left for Init to use.
            File.Delete(dir + texts.getLangType() + ".json");
            Assert.Equal("english", texts.Init(new Texts(), dir).title);
        }

        [Fact]
        public void LanguageTableIsReadFromTheLangTypeFolder()
        {
            // Link makes the backslash path findable on Unix before InitLangType checks for it.
            WindowsPaths.Link("langType\\langType.json");
            LangTypeMoudules table = new LangTypeMoudules();
            table = table.InitLangType(table);

            Assert.Equal("English", table.getProperties(table.modudlesLangType)["EnglishText"]);
            Assert.Equal("Authorization", table.getProperties(table.modulesInfo.authorModule.titleName)["EnglishText"]);
        }

        [Fact]
        public void PropertiesAreKeyedByPropertyNameWithoutUnsetTexts()
        {
            var dic = new LangStringBase().getProperties(new Texts { title = "t" });
            Assert.Equal("t", dic["title"]);
            // A null property is expected to be left out of the dictionary rather than stored as
            // null.
            Assert.False(dic.ContainsKey("unset"));
        }
    }
}
