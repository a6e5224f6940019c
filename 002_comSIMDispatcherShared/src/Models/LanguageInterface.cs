/*
 * Interface languages numbered 0 to 2; System is 0 and so the default.
 */
using System.Text.Json;

namespace com.SIMDispatcher.Shared.Models
{
    public enum LanguageInterface
    {
        System = 0,
        de_DE = 1,
        en_US = 2
    }
}
