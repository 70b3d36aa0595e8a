using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;

namespace MelmeNix.Application.Infrastructure.Converter
{
    /// <summary>
    /// Shortens a long path for display: the root, "...", and as many of the last parts as fit,
    /// e.g. "C:\...\Setups\Device\setup.exe". A path that fits is returned unchanged, so a
    /// shortened path converts to itself.
    /// </summary>
    public class PathTrimmingConverter : IValueConverter
    {
        private const int MaximumLength = 60;
        private const string Ellipsis = "...";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var path = value as string;
            if (string.IsNullOrEmpty(path) || path.Length <= MaximumLength)
            {
                return path ?? string.Empty;
            }

            char separator = path.IndexOf(Path.DirectorySeparatorChar) >= 0 ? Path.DirectorySeparatorChar : '\\';
            string[] parts = path.Split(separator);
            string head = parts[0] + separator + Ellipsis;
            string tail = string.Empty;
            for (int index = parts.Length - 1; index > 0; index--)
            {
                string candidate = separator + parts[index] + tail;
                if (head.Length + candidate.Length > MaximumLength && tail.Length > 0)
                {
                    break;
                }

                tail = candidate;
            }

            return head + tail;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
