using System;
using Microsoft.Win32;

namespace Retool.Utils
{
    /// <summary>
    /// Reads the Windows apps theme (light or dark) from the current user's registry.
    /// </summary>
    public class TDarkModeCheck
    {
        const string DEF_PERSONALIZE_KEY = @"Software\Microsoft\Windows\CurrentVersion\Themes\Personalize";

        /// <summary>
        /// AppsUseLightTheme: 1 light, 0 dark. Light where the value is missing.
        /// </summary>
        public static bool IsLightTheme()
        {
            try
            {
                using var key = Registry.CurrentUser.OpenSubKey(DEF_PERSONALIZE_KEY);
                if (key?.GetValue("AppsUseLightTheme") is int value)
                {
                    return value != 0;
                }
            }
            catch (Exception ex)
            {
                TLogger.Append("IsLightTheme " + ex.Message, TLogger.TType.tError);
            }
            return true;
        }
    }
}
