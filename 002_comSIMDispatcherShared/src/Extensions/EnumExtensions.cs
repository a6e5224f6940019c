using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace com.SIMDispatcher.Shared.Extensions
{
    public static class EnumExtensions
    {
        /// <summary>
        /// Looks up the label in the resource set named after the enum type, in the given culture.
        /// An unknown culture name falls back to "en". A missing resource set or key falls back to
        /// the Display attribute.
        /// </summary>
        public static string GetDisplayDescription(this Enum e, string cultureName)
        {
            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }

            string? result =  e.ToString();

            string name = e.GetType().Name;

            // An empty culture name skips resources and uses only the Display attribute.
            if(!String.IsNullOrEmpty(cultureName))
            {
                System.Globalization.CultureInfo culture;

                try
                {
                    culture = new System.Globalization.CultureInfo(cultureName);
                }
                catch (System.Globalization.CultureNotFoundException)
                {
                    culture = new System.Globalization.CultureInfo("en");
                }

                var manager = new System.Resources.ResourceManager("com.SIMDispatcher.Shared.Localization." + name + "Localization", Assembly.GetExecutingAssembly());

                try
                {
                    // A missing key in an existing resource set returns null rather than throwing.
                    result = manager.GetString(e.ToString(), culture) ?? e.GetDisplayDescription();
                }
                catch (System.Resources.MissingManifestResourceException)
                {
                    result = e.GetDisplayDescription();
                }
            }
            else
            {
                return e.GetDisplayDescription();
            }
            return result;
        }
        /// <summary>
        /// Uses the Display attribute's Description, falling back to the member name. Values with
        /// no named member, such as combined flags, also fall back to ToString.
        /// </summary>
        public static string GetDisplayDescription(this Enum e)
        {
            var description = e.GetType()
                                .GetMember(e.ToString())
                                .FirstOrDefault()?
                                .GetCustomAttribute<DisplayAttribute>()?
                                .GetDescription() ?? e.ToString();

            if(!String.IsNullOrWhiteSpace(description))
            {
                return description;
            }
            else
            {
                return e.ToString();
            }
        }
    }
}
