/*
 * Resource dictionary that assembles the app's theme from HandyControl skins plus the app's own
 * styles, in a light or dark variant. The first instance created is kept in Instance so that
 * SetDarkMode can be called at runtime. At design time only the default HandyControl skin and
 * theme are loaded.
 */
using System;
using System.Windows;

namespace BRIRILIO.Styles.Theme
{
    public class ColorThemeResources : ResourceDictionary
    {
        public const string SoftwareName = "DRGBmod";
        public const string StyleUri = "pack://application:,,,/BRIRILIO;component/Styles/Skin/BRIRILIOStyle.xaml";
        private const string BRIRILIODarkSkinStyleUri = "pack://application:,,,/BRIRILIO;component/Styles/Skin/DarkTheme.xaml";
        public static ColorThemeResources Instance { get; private set; }

        public ColorThemeResources()
        {
            // Only the first constructed instance is stored; later ones leave Instance unchanged.
            Instance ??= this;
            if (HandyControl.Tools.DesignerHelper.IsInDesignMode)
            {
                MergedDictionaries.Add(HandyControl.Tools.ResourceHelper.GetSkin(HandyControl.Data.SkinType.Default));
                MergedDictionaries.Add(HandyControl.Tools.ResourceHelper.GetTheme());
            }
            else
            {
                SetDarkMode(RegistryConfig.Current.IsDark);
            }
        }

        public void SetDarkMode(bool isDark)
        {
            // Clearing first and adding in this order makes later dictionaries win on duplicate
            // keys, so the dark app skin overrides the app style, which overrides HandyControl's
            // resources.
            MergedDictionaries.Clear();
            MergedDictionaries.Add(HandyControl.Tools.ResourceHelper.GetSkin(isDark ? HandyControl.Data.SkinType.Dark : HandyControl.Data.SkinType.Default));
            MergedDictionaries.Add(HandyControl.Tools.ResourceHelper.GetStandaloneTheme());
            MergedDictionaries.Add(GetBRIRILIOSkin());
            if (isDark)
            {
                MergedDictionaries.Add(GetBRIRILIODarkSkin());
            }
        }

        public static ResourceDictionary GetBRIRILIOSkin() => new()
        {
            Source = new Uri(StyleUri)
        };

        public static ResourceDictionary GetBRIRILIODarkSkin() => new()
        {
            Source = new Uri(BRIRILIODarkSkinStyleUri)
        };
    }
}
