/*
 * Converts images and icons to and from Base64 strings through memory streams. Any failure is
 * rethrown as a serializing or deserializing exception, with the original exception as its inner
 * exception.
 */
using System;
using System.Drawing;
using System.IO;
using Callalor.DDP.DDPMenuLoader;

namespace Callalor.DDP.DDPMenuEditor.ImageHelper
{
	public class ImageHelper
	{
		private ImageHelper()
		{
		}

		public static string GetSerialisedImage(Image image)
		{
			try
			{
				string output;
				using (MemoryStream bufferedStream = new MemoryStream(1024))
				{
					// RawFormat saves the image in the encoding it was loaded with.
					image.Save(bufferedStream, image.RawFormat);
					byte[] buffer = bufferedStream.ToArray();
					output = System.Convert.ToBase64String(buffer);
				}
				return output;
			}
			catch (Exception e)
			{
				throw new SerializingImageException(e.Message, e);
			}
		}

		public static string GetSerialisedIcon(Icon icon)
		{
			try
			{
				string output;
				using (MemoryStream bufferedStream = new MemoryStream(1024))
				{
					icon.Save(bufferedStream);
					byte[] buffer = bufferedStream.ToArray();
					output = System.Convert.ToBase64String(buffer);
				}
				return output;
			}
			catch (Exception e)
			{
				throw new SerializingImageException(e.Message, e);
			}
		}

		/// <summary>
		/// Any type other than Icon produces an Image.
		/// </summary>
		public static object DeserialiseImage(string serialisedInfo, Type type)
		{
			try
			{
				Icon icon = null;
				Image image = null;
				byte[] buffer = System.Convert.FromBase64String(serialisedInfo);
				MemoryStream bufferedStream = new MemoryStream(buffer);

				if (type == typeof(Icon))
					icon = new Icon(bufferedStream);
				else
					image = Image.FromStream(bufferedStream);
				// Only the icon's stream is closed, because Image.FromStream needs its stream to
				// stay open for the image's lifetime.
				if (type == typeof(Icon))
					bufferedStream.Close();

				if (type == typeof(Icon))
					return icon;
				else
					return image;
			}
			catch (Exception e)
			{
				throw new DeserializingImageException(e.Message, e);
			}
		}
	}
}
