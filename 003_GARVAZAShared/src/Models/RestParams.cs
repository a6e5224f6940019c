/*
 * A named parameter with an optional value, passed to the IRestService execute methods.
 */
using ReactiveUI.Fody.Helpers;

namespace GARVAZA.Shared.Models
{
    public class RestParams
    {
        public string? Value { get; set; }

        public string Name { get; set; }

        public RestParams(string name, string? value = null)
        {
            Value = value;
            Name = name;
        }
    }
}
