namespace Valvinex {
    using System.Configuration;
    using System.Drawing;

    /// <summary>
    /// Items of the user's skin whose colours the configuration holds.
    /// </summary>
    public enum SkinColor {
        MenuBackground,
        BoxColor
    }

    /// <summary>
    /// The user's settings, read from appSettings in the program's config file (Wasadiag.exe.config).
    /// </summary>
    public static class UserConfig {
        /// <summary>
        /// Returns the HTML colour held under the item's name, for example "#B2A370" for
        /// MenuBackground.
        /// </summary>
        public static Color GetSkinColor(SkinColor Item) {
            return ColorTranslator.FromHtml(ConfigurationManager.AppSettings[Item.ToString()]);
        }
    }
}
