using System;
using System.Windows.Data;

namespace MelmeNix.Application.ApplicationViews.Converter
{
	/// <summary>
	///  Format the Channel and UsedProtocol data
	/// </summary>
	public class ChannelUsedProtocolFormatConverter : IMultiValueConverter
	{
		private const string OutputFormat = "{0} : {1}";

		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Exactly two values are expected, channel first. Values that are not strings count as
			// empty.
			string channel = values[0] as string;
			string usedProtocol = values[1] as string;
			bool isChannelEmpty = string.IsNullOrEmpty(channel);

			if (string.IsNullOrEmpty(usedProtocol))
			{
				// no protocol
				if (!isChannelEmpty)
				{
					// return only channel
					return channel;
				}

				// no channel or protocol
				return string.Empty;
			}

			// has protocol
			if (isChannelEmpty)
			{
				// return only protocol
				return usedProtocol;
			}

			// returning "channel + used protocol"
			return string.Format(System.Globalization.CultureInfo.CurrentCulture, OutputFormat, channel, usedProtocol);
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
