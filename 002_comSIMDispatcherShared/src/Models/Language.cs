/*
 * Locales numbered 1 to 3, with NotSet as 0 and thus the default value.
 */
using System.Text.Json;

namespace com.SIMDispatcher.Shared.Models
{
    public enum Language
    {
        NotSet = 0,
        de_DE = 1,
        de_AT = 2,
        de_CH = 3
    }
}
