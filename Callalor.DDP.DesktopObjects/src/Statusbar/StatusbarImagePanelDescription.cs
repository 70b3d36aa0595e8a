/*
 * Statusbar panel description holding one resource image named "Image". The constructor subscribes
 * to the image's change event, so any change to the resource is raised on the panel as a property
 * change named "Image". Serialization writes base attributes, then child lists.
 */
using System;
using System.Xml;

using Callalor.DDP.DesktopObjects.Resources;

namespace Callalor.DDP.DesktopObjects.Statusbar {

	public class StatusbarImagePanelDescription : StatusbarPanelDescription {

		#region Member variables
		private readonly ResourceImage _image;
		#endregion

		#region Constructors
		/// <summary>
		///		Constructs an instance of <see cref="StatusbarImagePanelDescription"/>.

		/// </summary>
		protected internal StatusbarImagePanelDescription () {
			_image = new ResourceImage(this, "Image");
			// Without this handler, a change inside the resource image would not show up as a
			// property change of the panel.
			_image.ResourceItemChanged += new ResourceItemChangedEventHandler(ImageChanged);
		}
		#endregion

		#region Public methods
		public ResourceImage Image {
			get { return _image; }
		}

		protected internal override void WriteProperties(XmlWriter xmlWriter) {
			base.WriteProperties(xmlWriter);

			base.WriteChildListProperties(xmlWriter);
		}

        protected internal override bool HasPropertiesToWrite()
        {
            // Always true once constructed, since the readonly field is set in the constructor.
            return _image != null;
        }

        private void ImageChanged(ResourceItem sender, EventArgs args)
		{
			OnPropertyChanged("Image");
		}
		#endregion

		#region Protected methods
		protected internal override string GetXmlElement() {
			return "StatusbarImagePanelDescription";
		}
		#endregion
	}
}
