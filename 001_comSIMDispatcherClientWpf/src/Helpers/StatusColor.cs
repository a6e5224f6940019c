/*
 * Picks the hex color string for a unit status, either the text color or the background color
 * depending on the foreground flag. Per-user overrides from the logon service's UserSettings are
 * looked up by the status's int value. DefaultColors is used whenever the service, its settings,
 * the relevant dictionary or the entry for that status is missing.
 */
using com.SIMDispatcher.Shared.Models;
using com.SIMDispatcher.Shared.Services;

namespace com.SIMDispatcher.Client.Wpf.Helpers;

public static class StatusColor
{
    public static string GetHex(LogonService logonService, UnitStatus unitStatus, bool foreground)
    {
        if (logonService?.UserSettings == null)
        {
            if (!foreground)
            {
                return DefaultColors.StatusBackground((int)unitStatus);
            }
            else
            {
                return DefaultColors.StatusForeground((int)unitStatus);
            }
        }
        else
        {
            if (foreground)
            {
                // For example, if the status has no entry in StatusHexFontColors, the default
                // foreground color for that status is returned.
                if (logonService.UserSettings?.StatusHexFontColors == null || !logonService.UserSettings.StatusHexFontColors.ContainsKey((int)unitStatus))
                {
                    return DefaultColors.StatusForeground((int)unitStatus);
                }
                else
                {
                    // The user's string is returned as stored, without checking its format.
                    return logonService.UserSettings.StatusHexFontColors[(int)unitStatus];
                }
            }
            else
            {
                if (logonService.UserSettings?.StatusHexColors == null || !logonService.UserSettings.StatusHexColors.ContainsKey((int)unitStatus))
                {
                    return DefaultColors.StatusBackground((int)unitStatus);
                }
                else
                {
                    // As with font colors, the stored background string is returned unchanged.
                    return logonService.UserSettings.StatusHexColors[(int)unitStatus];
                }
            }
        }
    }


}
