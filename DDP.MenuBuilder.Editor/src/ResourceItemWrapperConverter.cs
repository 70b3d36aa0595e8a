using System;
using System.Data;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;

using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Resources;

namespace Callalor.DDP.DDPMenuEditor
{
	/// <summary>
	/// responsible for converting the Resource override column from a resource
	/// readonly message to the underlying value that will be set.  For example,
	/// if a string constant is set then this will return the Value of the
	/// ResourceStringWrapper as opposed to the custom "ResourceStringWrapper.ToString()
	/// implementation.
	/// </summary>
	class ResourceItemWrapperConverter : TypeConverter
	{
		/// <summary>
		/// Never converts from any type, so the grid shows the value as read-only text.
		/// </summary>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type destType)
	{
		return false;
		}
	
		/// <summary>
		/// Only conversion to string is supported.
		/// </summary>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
	{
		// note that source is always ResourceItemWrapper
			// destType constrainted to string
			return (destType == typeof(string));
		}
		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
	{
			return base.ConvertFrom(context, culture, value);
		}
	
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, System.Type destType)
		{
			// note that source is always ResourceItemWrapper
			// destType constrainted to string
			if(destType == typeof(string)) 
			{
				// The wrapper is read through the property descriptor, so context must hold both
				// the instance and the descriptor.
				ResourceItemWrapper rw			= context.PropertyDescriptor
					.GetValue(context.Instance) as ResourceItemWrapper;

				// check token/helptext
				if(rw.ResourceItem.GetType() == typeof(ResourceString)) 
					return ((ResourceString)rw.ResourceItem).Text;

				// check constant text/image
				if(rw.ConstantIcon !=null ||
					rw.ConstantImage != null) return string.Empty;
				
				// Strings show their resolved text, constant images and icons show blank, and
				// anything else shows its token.
				return rw.ResourceItem.Token;
			}
		
			// else
			return base.ConvertTo(context, culture, value, destType);
		}
	}
}
