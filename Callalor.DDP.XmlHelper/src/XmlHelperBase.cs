using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace Callalor.DDP.XmlHelper
{
	/// <summary>
	/// Conversions shared by the xml helpers: images and icons to and from Base64 text,
	/// and the text of colours, border styles, keys and plain values.
	/// </summary>
	public abstract class XmlHelperBase
	{
		public Image DeserializeImage(string imageString)
		{
			return DeserializeImageFromByteArray(Convert.FromBase64String(imageString));
		}

		public Image DeserializeImageFromByteArray(byte[] imageBytes)
		{
			// The stream stays open for the life of the image, as GDI+ reads from it lazily.
			return Image.FromStream(new MemoryStream(imageBytes));
		}

		public byte[] SerializeImageToByteArray(Image image)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				image.Save(stream, ImageFormat.Png);
				return stream.ToArray();
			}
		}

		public string SerializeImage(Image image)
		{
			return Convert.ToBase64String(SerializeImageToByteArray(image));
		}

		public Icon DeserializeIcon(string iconString)
		{
			return DeserializeIconFromByteArray(Convert.FromBase64String(iconString));
		}

		public Icon DeserializeIconFromByteArray(byte[] iconBytes)
		{
			using (MemoryStream stream = new MemoryStream(iconBytes))
			{
				return new Icon(stream);
			}
		}

		public string SerializeIcon(Icon icon)
		{
			return Convert.ToBase64String(SerializeIconToByteArray(icon));
		}

		public byte[] SerializeIconToByteArray(Icon icon)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				icon.Save(stream);
				return stream.ToArray();
			}
		}

		/// <summary>
		/// An existing file name loads the icon file, any other text is a serialized icon.
		/// </summary>
		public Icon StringToIcon(string iconString)
		{
			if (File.Exists(iconString))
			{
				return new Icon(iconString);
			}
			return DeserializeIcon(iconString);
		}

		/// <summary>
		/// An existing file name loads the image file, any other text is a serialized image.
		/// </summary>
		public Image StringToImage(string imageString)
		{
			if (File.Exists(imageString))
			{
				return Image.FromFile(imageString);
			}
			return DeserializeImage(imageString);
		}

		/// <summary>
		/// Reads a colour name, "#RRGGBB" or "A, R, G, B"; text that is no colour gives Color.Empty.
		/// </summary>
		public Color StringToColor(string colorString)
		{
			try
			{
				return (Color)new ColorConverter().ConvertFromInvariantString(colorString);
			}
			catch (Exception)
			{
				return Color.Empty;
			}
		}

		public BorderStyle StringToBorderStyle(string borderStyleString)
		{
			return (BorderStyle)Enum.Parse(typeof(BorderStyle), borderStyleString, true);
		}

		/// <summary>
		/// Reads the key names as Keys.ToString writes them, e.g. "S, Control"; other text gives Keys.None.
		/// </summary>
		public Keys StringToKeyStroke(string keyStrokeString)
		{
			try
			{
				return (Keys)Enum.Parse(typeof(Keys), keyStrokeString, true);
			}
			catch (ArgumentException)
			{
				return Keys.None;
			}
		}

		public object StringToBoolIntString(string valueasString)
		{
			bool boolValue;
			if (bool.TryParse(valueasString, out boolValue))
			{
				return boolValue;
			}
			int intValue;
			if (int.TryParse(valueasString, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out intValue))
			{
				return intValue;
			}
			return valueasString;
		}
	}
}
