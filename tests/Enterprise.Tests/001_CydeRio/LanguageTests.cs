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
                // LangManager reads "<working folder>./Language/"; Windows drops the dot, here it
                // names the folder beside the working folder.
                string langDir = work.Combine("run.", "Language");
                Directory.CreateDirectory(work.Combine("run"));
                Directory.CreateDirectory(langDir);
                foreach (string f in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Language"), "ASF950ConfigTool_*.LANG"))
                {
                    File.Copy(f, Path.Combine(langDir, Path.GetFileName(f)));
                }

                string oldDir = Directory.GetCurrentDirectory();
                LangManager lang;
                try
                {
                    Directory.SetCurrentDirectory(work.Combine("run"));
                    lang = new LangManager();
                }
                finally
                {
                    Directory.SetCurrentDirectory(oldDir);
                }

                Assert.True(lang.InitLangFileSelect(LangManager.LANG_ENG));
                Assert.Equal("Exit", lang.GetMessage(20010003));
                Assert.True(lang.InitLangFileSelect(LangManager.LANG_JPN));
                Assert.Equal("終了", lang.GetMessage(20010003));
                Assert.Equal("15文字以内で入力してください。", lang.ConvertMessage(30020207, "15"));
                Assert.True(lang.InitLangFileSelect(LangManager.LANG_ENG));
                Assert.Equal("Exit", lang.GetMessage(20010003));
            }
        }
    }
}
