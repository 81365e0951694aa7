/*
 * Builds the language list, restores the saved choice and installs its string dictionary into the
 * application resources. OnLoad must run once before GetLang, since it sets CurrentLang and
 * CurrentDic. Custom strings are paired by position with the built-in keys in sorted order.
 * SetLanguage saves the choice and restarts the process, so the next OnLoad applies it.
 */
using BRIRILIO.Model;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;

namespace BRIRILIO.Language
{
    public static class LanguageLoader
    {
        private static string LangPath = Path.Combine(AppContext.BaseDirectory, "Langs");

        public static List<LanguageModel> Langs { get; } = new();

        /// <summary>
        /// Opens or creates the key with write access on each read; callers dispose it with using.
        /// </summary>
        private static RegistryKey SettingRegister => Registry.CurrentUser.CreateSubKey("Software\\RGBLink", true);

        public static ResourceDictionary DefaultDic => new() { Source = new Uri("Language/DefaultLang.xaml", UriKind.Relative) };

        public static LanguageModel CurrentLang { get; private set; }

        public static ResourceDictionary CurrentDic { get; private set; }

        public static void OnLoad()
        {
            // Index 0 is the fallback below, and it wins a name clash with a custom file because
            // Find returns the first match.
            Langs.Add(new DefaultLanguage());
            if (Directory.Exists(LangPath))
            {
                var files = Directory.GetFiles(LangPath, "*.lang");
                foreach (var file in files)
                {
                    var code = Path.GetFileNameWithoutExtension(file);
                    var lines = File.ReadAllLines(file);
                    Langs.Add(new CustomLanguage(code, lines));
                }
            }
            using (var settingRegister = SettingRegister)
            {
                // Without a saved value, the default language's name is used, which selects
                // Langs[0].
                var name = (string)settingRegister.GetValue("Language", "中文");
                var lang = Langs.Find(x => x.LangName == name);
                if (lang == null)
                    lang = Langs[0];
                CurrentLang = lang;
                CurrentDic = GetLangDic(lang);

                // Replaces the merged dictionary at index 5, so at least six must already be
                // present.
                Application.Current.Resources.MergedDictionaries[5] = CurrentDic;
            }

            #region 获取默认语言
            // Writes the built-in strings to the working directory, one per line in sorted-key
            // order. A .lang file is a name line followed by lines in this same order, so a string
            // containing a line break shifts every later entry. A folder that cannot be written
            // gets no example.
            var result = DefaultDic.Keys.OfType<string>().OrderBy(x => x);
            var str = string.Join("\n", result.Select(x => DefaultDic[x]));
            try
            {
                File.WriteAllText("example.txt", str);
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
            #endregion
        }

        private static ResourceDictionary GetLangDic(LanguageModel language)
        {
            if (language is DefaultLanguage)
                return DefaultDic;
            var dic = new ResourceDictionary();
            var i = 1;
            var keys = DefaultDic.Keys.OfType<string>().OrderBy(x => x);
            foreach (var key in keys)
            {
                var str = string.Empty;
                if (language.Langs.Length > i)
                    str = language.Langs[i++];
                dic.Add(key, str);
            }
            return dic;
        }

        public static void SetLanguage(LanguageModel lang)
        {
            using (var settingRegister = SettingRegister)
            {
                settingRegister.SetValue("Language", lang.LangName);
            }

            // Restarts the executable so that the new process's OnLoad picks up the saved
            // language.
            Process.Start(Environment.ProcessPath!);
            Application.Current.Shutdown();
        }

        public static string GetLang(this string key)
        {
            // Before OnLoad, CurrentDic is null and this throws.
            return (string)CurrentDic[key];
        }
    }
}
