using System;
using System.Windows;
using System.Windows.Data;

namespace MelmeNix.Application.ApplicationViews.Converter
{
	/// <summary>
	///  Converts the Address which shows on the Data Management dialog for display.
	///  When the Address is string.Empty or "-", an empty string is returned. Otherwise the address itself.
	///  The reason of this converter exists is due to the thickness issue of the Border in the Column Header.
	/// </summary>
	public class BusAddressDisplayConverter : IValueConverter
	{
		/// <summary>
		///  The address value which is displayed as empty.
		/// </summary>
		private const string EmptyAddress = "-";

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			string address = value as string;

			// Both a non-string value and the placeholder "-" show as blank.
			if (value == null || string.IsNullOrEmpty(address) || address == EmptyAddress)
			{
				return string.Empty;
			}

			return address;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// The binding is display only, so converting back is not supported.
			throw new NotSupportedException();
		}
	}
}
