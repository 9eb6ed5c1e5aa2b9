using System;
using System.IO;
using CydeRio;
using Xunit;

namespace Enterprise.Tests.CydeRio
{
    public class LanguageTests
    {
        [Fact]
        public void LanguageSwitchLoadsTheJapaneseFileAndBackTheEnglishOne()
        {
            using (TempDir work = new TempDir())
            {
                LangManager lang = work.InLanguageFolder("ASF950ConfigTool_*.LANG", () => new LangManager());
                Assert.True(lang.InitLangFileSelect(LangManager.LANG_ENG));
                Assert.Equal("Exit", lang.GetMessage(20010003));
                Assert.True(lang.InitLangFileSelect(LangManager.LANG_JPN));
                Assert.Equal("終了", lang.GetMessage(20010003));
                // Message 30020207 with "15" filled in gives "15文字以内で入力してください。".
                Assert.Equal("15文字以内で入力してください。", lang.ConvertMessage(30020207, "15"));
                // Switching back checks that the English file replaces the Japanese messages
                // rather than keeping them.
                Assert.True(lang.InitLangFileSelect(LangManager.LANG_ENG));
                Assert.Equal("Exit", lang.GetMessage(20010003));
            }
        }
    }
}
