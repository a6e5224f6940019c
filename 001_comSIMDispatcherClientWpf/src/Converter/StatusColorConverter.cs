using com.SIMDispatcher.Client.Wpf.Factorys;
using com.SIMDispatcher.Client.Wpf.Helpers;
using com.SIMDispatcher.Shared.Models;
using com.SIMDispatcher.Shared.Services;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace com.SIMDispatcher.Client.Wpf.Converter;

/// <summary>
/// The colour of a unit status through StatusColor.GetHex, so the user's status colours apply: the
/// background, or the text colour with the parameter "Foreground".
/// </summary>
public class StatusColorConverter : IValueConverter {
	public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
		var logonService = ServiceProviderFactory.ServiceProvider.GetService<LogonService>();
		return new BrushConverter().ConvertFromString(StatusColor.GetHex(logonService, (UnitStatus)value, "Foreground".Equals(parameter)));
	}

	public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
		throw new NotSupportedException();
	}
}
