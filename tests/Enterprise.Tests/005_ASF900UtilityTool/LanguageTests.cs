using System.IO;
using Xunit;
using LangManager = ASF900UtilityTool.LangManager;

namespace Enterprise.Tests.ASF900UtilityTool
{
    public class LanguageTests
    {
        [Fact]
        public void LanguageSwitchLoadsTheJapaneseFileAndBackTheEnglishOne()
        {
            using (TempDir work = new TempDir())
            {
                // Files matching this pattern are where the LangManager looks for its languages.
                LangManager lang = work.InLanguageFolder("ASF950UtilityTool_*.LANG", () => new LangManager());
                Assert.True(lang.InitLangFileSelect(LangManager.LANG_ENG));
                Assert.Equal("Maintenance", lang.GetMessage(70010002));
                Assert.True(lang.InitLangFileSelect(LangManager.LANG_JPN));
                Assert.Equal("メンテナンス", lang.GetMessage(70010002));
                Assert.Equal("プロセスの開始・停止と、データのバックアップ・復元・初期化を行います。", lang.GetMessage(70010003));
                // Every id of the English file has a Japanese text.
                string[] english = File.ReadAllLines(work.Combine("run.", "Language", "ASF950UtilityTool_English.LANG"));
                // Starts at index 2, past the first two lines. Each later line begins with an id
                // followed by a comma.
                for (int i = 2; i < english.Length; i++)
                {
                    // Checked while Japanese is loaded. An empty text counts as a missing id.
                    Assert.NotEqual(string.Empty, lang.GetMessage(long.Parse(english[i].Split(',')[0])));
                }
                // Switching back loads the English texts again.
                Assert.True(lang.InitLangFileSelect(LangManager.LANG_ENG));
                Assert.Equal("Starts and stops the processes and backs up, restores or initializes the data.", lang.GetMessage(70010003));
            }
        }
    }
}
