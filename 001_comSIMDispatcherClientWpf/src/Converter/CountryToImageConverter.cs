/*
 * Maps a Country value to a pack URI for a flag SVG in the application's Resources/Flags folder,
 * for one-way bindings; converting back is not supported.
 */
using com.SIMDispatcher.Shared.Models;
using System;
using System.Globalization;
using System.Windows.Data;

namespace com.SIMDispatcher.Client.Wpf.Converter;

public class CountryToImageConverter : IValueConverter {
	public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {

		// A null value gives null, so the binding target receives no URI.
		if (value == null) {
			return null;
		}

		// The value must be a boxed Country, or this unboxing throws. Unlisted members return
		// null.
		return ((Country)value) switch {
			Country.Germany => new Uri("pack://application:,,,/SIM Dispatcher;component/Resources/Flags/de.svg"),
			Country.Austria => new Uri("pack://application:,,,/SIM Dispatcher;component/Resources/Flags/at.svg"),
			Country.Switzerland => new Uri("pack://application:,,,/SIM Dispatcher;component/Resources/Flags/ch.svg"),
			Country.Netherlands => new Uri("pack://application:,,,/SIM Dispatcher;component/Resources/Flags/nl.svg"),
			Country.UnitedKingdom => new Uri("pack://application:,,,/SIM Dispatcher;component/Resources/Flags/gb.svg"),
			Country.France => new Uri("pack://application:,,,/SIM Dispatcher;component/Resources/Flags/fr.svg"),
			Country.UnitedStatesOfAmerica => new Uri("pack://application:,,,/SIM Dispatcher;component/Resources/Flags/us.svg"),
			_ => null,
		};
	}

	public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
		throw new NotSupportedException();
	}
}
