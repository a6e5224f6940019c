using System;
using System.Globalization;
using System.Windows.Data;

namespace com.SIMDispatcher.Client.Wpf.Converter;

/// <summary>
/// Places an item on the map: a vehicle's Position (latitude, longitude) or an operation's Location
/// becomes a MapControl.Location; anything without both coordinates gives no position.
/// </summary>
public class MapLocationConverter : IValueConverter {
	public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
		return value switch {
			double[] { Length: 2 } position => new MapControl.Location(position[0], position[1]),
			Shared.Models.Location { Lat: not null, Lng: not null } location => new MapControl.Location(location.Lat.Value, location.Lng.Value),
			_ => null,
		};
	}

	public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
		throw new NotSupportedException();
	}
}
