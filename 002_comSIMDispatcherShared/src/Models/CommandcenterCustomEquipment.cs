using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace com.SIMDispatcher.Shared.Models
{
    /// <summary>
    /// Represents a <see cref="CommandcenterCustomEquipment"/>.
    /// </summary>
    public class CommandcenterCustomEquipment : ReactiveObject
    {
        /// <summary>
        /// Gets or sets the number of this <see cref="CommandcenterCustomEquipment"/>.
        /// </summary>
        [Reactive] public int Number { get; set; }
        /// <summary>
        /// Gets or sets the name of this <see cref="CommandcenterCustomEquipment"/>.
        /// </summary>
        [Reactive] public string Text { get; set; }

        /// <summary>
        /// Converts the <see cref="CommandcenterCustomEquipment.Number"/> and <see cref="CommandcenterCustomEquipment.Text"/> to a string.
        /// </summary>
        /// <returns>A string representing <see cref="CommandcenterCustomEquipment"/>.</returns>
        public override string ToString()
        {
            // Produces "number - text", for example Number 12 and Text "Ladder" give "12 -
            // Ladder". The text is inserted as is, so a null Text leaves nothing after the dash.
            return $@"{Number} - {Text}";
        }
    }
}
