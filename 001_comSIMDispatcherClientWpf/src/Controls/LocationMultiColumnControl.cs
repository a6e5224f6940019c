/*
 * Narrows the rows of a Syncfusion multi-column drop-down to those whose text fields contain the
 * typed search text, comparing lower-cased strings.
 */
using com.SIMDispatcher.Shared.Models;
using Syncfusion.UI.Xaml.Grid;
using System.Windows;
using System.Windows.Controls;

namespace com.SIMDispatcher.Client.Wpf.Controls
{
    public class LocationMultiColumnControl : SfMultiColumnDropDownControl
    {
        protected override bool FilterRecord(object item)
        {
            if (item is Location location)
            {
                // A Location matches if its street, object name, or its Poi's verbal name or
                // search tags contain the text. Null fields are skipped instead of throwing; for
                // example, "bahn" matches street "Bahnhofstr.".
                return (location.Street != null && location.Street.ToLower().Contains(this.SearchText.ToLower())) ||
                        (location.ObjectName != null && location.ObjectName.ToLower().Contains(this.SearchText.ToLower())) ||
                        (location.Poi != null && location.Poi.VerbalName != null && location.Poi.VerbalName.ToLower().Contains(this.SearchText.ToLower())) ||
                        (location.Poi != null && location.Poi.SearchTags != null && location.Poi.SearchTags.ToLower().Contains(this.SearchText.ToLower()));
            }

            else if (item is Address address)
            {
                // An Address is checked on its street only.
                return (address.Street != null && address.Street.ToLower().Contains(this.SearchText.ToLower()));
            }
            else
            {
                // Items of any other type never match.
                return false;
            }
        }
    }
}
