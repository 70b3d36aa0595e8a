/*
 * Modal dialog for editing one resource item, either as a lookup by token, assembly name and base
 * name, or as a constant value. The constructor fills the fields from the item and picks text mode
 * for a ResourceString or picture mode otherwise by disabling the input that does not apply; later
 * handlers read constantText.Enabled to know the mode. Preview builds a resource from the typed
 * lookup and shows the result or an error marker, the file picker and Clear set or drop a constant
 * picture, and the read-only properties hand the final values to the caller after OK.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Resources;


namespace Callalor.DDP.DDPMenuEditor
{
	#region DDPResourceItemEditorForm
	/// <summary>
	/// Summary description for DDPResourceItemEditorForm.
	/// </summary>
	public class DDPResourceItemEditorForm : System.Windows.Forms.Form
	{
		#region Private Member Variables

		private System.Windows.Forms.TextBox assemblyName;
		private System.Windows.Forms.TextBox baseName;
		
		private System.Windows.Forms.Button ok;
		private System.Windows.Forms.Button cancel;
		private System.Windows.Forms.Label baseNameLabel;
		private System.Windows.Forms.Label assemblyNameLabel;
		private System.Windows.Forms.Label tokenLabel;
		private System.Windows.Forms.TextBox token;
		private System.Windows.Forms.TextBox constantText;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Set only by the file picker and cleared by Clear; the constructor does not fill it from
		/// the item, so it stays null unless a file is chosen in this dialog.
		/// </summary>
		private System.Drawing.Icon constantIcon;
		/// <summary>
		/// True for any non-string item other than an exact ResourceImage; chooses icon or image
		/// handling in the picker and preview, and stays false for strings and a null item.
		/// </summary>
		private readonly bool  useConstantIcon;
		private System.Windows.Forms.Button constantImgSelector;
		private System.Windows.Forms.Label textPreview;
		private System.Windows.Forms.Button preview;
		private System.Windows.Forms.PictureBox imagePreview;
		private System.Windows.Forms.Button clearConstant;

		/// <summary>
		/// Localized captions, kept as fields so the change handler can match its sender by
		/// reference.
		/// </summary>
		private ResourceString editingResourceItemString;
		private ResourceString enterTokenHereString;
		private ResourceString enterAssemblyNameHereString;
		private ResourceString enterBaseNameHereString;
		private ResourceString alternativeString;
		private ResourceString clearString;
		private ResourceString imageAndTextString;
		private ResourceString previewOverrideString;
		private ResourceString okString;
		private ResourceString cancelString;
		private System.Windows.Forms.Label constantLabel;
		private System.Windows.Forms.GroupBox imageTextPreview;

		/// <summary>
		/// Counterpart of constantIcon for image items, with the same lifetime.
		/// </summary>
		private System.Drawing.Image constantImage;
		#endregion

		#region Class Public Properties

		/// <summary>
		/// These properties read the controls and fields live, so the caller reads them after
		/// ShowDialog returns.
		/// </summary>
		public string AssemblyName
		{
			get
			{
				return assemblyName.Text;
			}
		}

		public string BaseName
		{
			get
			{
				return baseName.Text;
			}
		}

		public string Token
		{
			get
			{
				return token.Text;
			}
		}

		public string ConstantText
		{
			get
			{
				return constantText.Text;
			}
		}
		public System.Drawing.Image ConstantImage
		{
			get
			{
				return constantImage;
			}
		}

		public System.Drawing.Icon ConstantIcon
		{
			get
			{
				return constantIcon;
			}
		}
		#endregion

		#region Class Public Methods
		public DDPResourceItemEditorForm(ResourceItem item)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Runs after InitializeComponent so the localized captions replace the text set there.
			CreateAndApplyResourceStrings();			
			// With a null item nothing is filled and both constant inputs stay enabled.
			if (item != null)
			{
				token.Text = item.Token;

				// The cast expects an AssemblyResourceDescription; when the reference is null the
				// two name boxes stay empty.
				if (item.ResourceDescription.Reference != null)
				{
					baseName.Text = ((AssemblyResourceDescription)item.ResourceDescription.Reference).BaseName;
					assemblyName.Text = ((AssemblyResourceDescription)item.ResourceDescription.Reference).Assembly;
				}

				// Text mode: the picture button is disabled while constantText stays enabled,
				// which marks text mode for the handlers.
				if (item.GetType() == typeof(ResourceString))
				{
					// Example: token, base name and assembly name all empty with item Text "Open"
					// puts "Open" in the constant box; a token "Save" with an empty ConstantText
					// leaves the box empty; an empty Text never counts as constant.
					constantImgSelector.Enabled = false;
					// See if the state is a token or a constant
					// It is a constant if the token, baseanme,
					// and assemblyname are empty strings.

					if ( ( ( token.Text == string.Empty &&
						baseName.Text == string.Empty &&
						assemblyName.Text == string.Empty) ||
						((ResourceString)item).ConstantText != string.Empty) &&
						((ResourceString)item).Text != string.Empty)
					{
						// It is a constant
						constantText.Text = ((ResourceString)item).Text;
					}
				}
				else
				{
					if (item.GetType() == typeof(ResourceImage) )
						useConstantIcon = false;
					else
						useConstantIcon = true;

					// Picture mode: disabling constantText is what the preview and clear handlers
					// test.
					constantText.Enabled = false;
					// See if the state is a token or a constant
					// It is a constant if the token, baseanme,
					// and assemblyname are empty strings.

					bool constantFound = false;
					// A constant picture on the item counts even when lookup fields are filled;
					// the exact type checks leave constantFound false for any other class.
					if (item.GetType() == typeof(ResourceIcon) && 
						((Callalor.DDP.DesktopObjects.Resources.ResourceIcon)item).ConstantIcon != null)
						constantFound = true;
					if (item.GetType() == typeof(Callalor.DDP.DesktopObjects.Resources.ResourceImage) && 
						((Callalor.DDP.DesktopObjects.Resources.ResourceImage)item).ConstantImage != null)
						constantFound = true;

					// Example: an icon item with empty token, base and assembly, or with a
					// ConstantIcon, shows its Icon as a bitmap; otherwise the preview stays empty
					// until Preview is clicked.
					if (
						(token.Text == string.Empty &&
						baseName.Text == string.Empty &&
						assemblyName.Text == string.Empty) ||
						constantFound)
					{
						// It is a constant
						if (useConstantIcon)
						{
							if (((Callalor.DDP.DesktopObjects.Resources.ResourceIcon)item).Icon != null)
							{
								imagePreview.Image = ((Callalor.DDP.DesktopObjects.Resources.ResourceIcon)item).Icon.ToBitmap();
							}
						}
						else
						{
							imagePreview.Image = ((Callalor.DDP.DesktopObjects.Resources.ResourceImage)item).Image;
						}
					}
				}
			}
		}


		#endregion


		#region IDisposable Impementation:

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Private Methods

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.token = new System.Windows.Forms.TextBox();
			this.assemblyName = new System.Windows.Forms.TextBox();
			this.baseName = new System.Windows.Forms.TextBox();
			this.ok = new System.Windows.Forms.Button();
			this.cancel = new System.Windows.Forms.Button();
			this.baseNameLabel = new System.Windows.Forms.Label();
			this.assemblyNameLabel = new System.Windows.Forms.Label();
			this.tokenLabel = new System.Windows.Forms.Label();
			this.constantLabel = new System.Windows.Forms.Label();
			this.constantText = new System.Windows.Forms.TextBox();
			this.constantImgSelector = new System.Windows.Forms.Button();
			this.imageTextPreview = new System.Windows.Forms.GroupBox();
			this.preview = new System.Windows.Forms.Button();
			this.textPreview = new System.Windows.Forms.Label();
			this.imagePreview = new System.Windows.Forms.PictureBox();
			this.clearConstant = new System.Windows.Forms.Button();
			this.imageTextPreview.SuspendLayout();
			this.SuspendLayout();
			// 
			// token
			// 
			this.token.Location = new System.Drawing.Point(16, 40);
			this.token.Name = "token";
			this.token.Size = new System.Drawing.Size(256, 20);
			this.token.TabIndex = 0;
			this.token.Text = "";
			// 
			// assemblyName
			// 
			this.assemblyName.Location = new System.Drawing.Point(16, 88);
			this.assemblyName.Name = "assemblyName";
			this.assemblyName.Size = new System.Drawing.Size(256, 20);
			this.assemblyName.TabIndex = 1;
			this.assemblyName.Text = "";
			// 
			// baseName
			// 
			this.baseName.Location = new System.Drawing.Point(16, 136);
			this.baseName.Name = "baseName";
			this.baseName.Size = new System.Drawing.Size(256, 20);
			this.baseName.TabIndex = 2;
			this.baseName.Text = "";
			// 
			// ok
			// 
			this.ok.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.ok.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.ok.Location = new System.Drawing.Point(344, 168);
			this.ok.Name = "ok";
			this.ok.Size = new System.Drawing.Size(88, 24);
			this.ok.TabIndex = 7;
			this.ok.Text = "OK";
			// 
			// cancel
			// 
			this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cancel.Location = new System.Drawing.Point(440, 168);
			this.cancel.Name = "cancel";
			this.cancel.Size = new System.Drawing.Size(88, 24);
			this.cancel.TabIndex = 8;
			this.cancel.Text = "Cancel";
			// 
			// baseNameLabel
			// 
			this.baseNameLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.baseNameLabel.Location = new System.Drawing.Point(16, 120);
			this.baseNameLabel.Name = "baseNameLabel";
			this.baseNameLabel.Size = new System.Drawing.Size(256, 16);
			this.baseNameLabel.TabIndex = 5;
			this.baseNameLabel.Text = "Enter BaseName Here:";
			// 
			// assemblyNameLabel
			// 
			this.assemblyNameLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.assemblyNameLabel.Location = new System.Drawing.Point(16, 72);
			this.assemblyNameLabel.Name = "assemblyNameLabel";
			this.assemblyNameLabel.Size = new System.Drawing.Size(248, 16);
			this.assemblyNameLabel.TabIndex = 6;
			this.assemblyNameLabel.Text = "Enter AssemblyName Here:";
			// 
			// tokenLabel
			// 
			this.tokenLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.tokenLabel.Location = new System.Drawing.Point(16, 24);
			this.tokenLabel.Name = "tokenLabel";
			this.tokenLabel.Size = new System.Drawing.Size(248, 16);
			this.tokenLabel.TabIndex = 7;
			this.tokenLabel.Text = "Enter Token Here:";
			// 
			// constantLabel
			// 
			this.constantLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.constantLabel.Location = new System.Drawing.Point(288, 24);
			this.constantLabel.Name = "constantLabel";
			this.constantLabel.Size = new System.Drawing.Size(232, 16);
			this.constantLabel.TabIndex = 8;
			this.constantLabel.Text = "Alternatively, enter Constant Value Here:";
			// 
			// constantText
			// 
			this.constantText.Location = new System.Drawing.Point(288, 40);
			this.constantText.Name = "constantText";
			this.constantText.Size = new System.Drawing.Size(136, 20);
			this.constantText.TabIndex = 3;
			this.constantText.Text = "";
			// 
			// constantImgSelector
			// 
			this.constantImgSelector.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.constantImgSelector.Location = new System.Drawing.Point(432, 40);
			this.constantImgSelector.Name = "constantImgSelector";
			this.constantImgSelector.Size = new System.Drawing.Size(23, 21);
			this.constantImgSelector.TabIndex = 4;
			this.constantImgSelector.Text = "...";
			this.constantImgSelector.Click += new System.EventHandler(this.constantImgSelector_Click);
			// 
			// imageTextPreview
			// 
			this.imageTextPreview.Controls.Add(this.preview);
			this.imageTextPreview.Controls.Add(this.textPreview);
			this.imageTextPreview.Controls.Add(this.imagePreview);
			this.imageTextPreview.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.imageTextPreview.Location = new System.Drawing.Point(288, 64);
			this.imageTextPreview.Name = "imageTextPreview";
			this.imageTextPreview.Size = new System.Drawing.Size(240, 96);
			this.imageTextPreview.TabIndex = 12;
			this.imageTextPreview.TabStop = false;
			this.imageTextPreview.Text = "Image and Text Preview";
			// 
			// preview
			// 
			this.preview.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.preview.Location = new System.Drawing.Point(104, 64);
			this.preview.Name = "preview";
			this.preview.Size = new System.Drawing.Size(128, 24);
			this.preview.TabIndex = 6;
			this.preview.Text = "Preview Override";
			this.preview.Click += new System.EventHandler(this.preview_Click);
			// 
			// textPreview
			// 
			this.textPreview.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.textPreview.Location = new System.Drawing.Point(104, 24);
			this.textPreview.Name = "textPreview";
			this.textPreview.Size = new System.Drawing.Size(128, 24);
			this.textPreview.TabIndex = 13;
			// 
			// imagePreview
			// 
			this.imagePreview.Location = new System.Drawing.Point(16, 24);
			this.imagePreview.Name = "imagePreview";
			this.imagePreview.Size = new System.Drawing.Size(72, 64);
			this.imagePreview.TabIndex = 12;
			this.imagePreview.TabStop = false;
			// 
			// clearConstant
			// 
			this.clearConstant.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.clearConstant.Location = new System.Drawing.Point(464, 40);
			this.clearConstant.Name = "clearConstant";
			this.clearConstant.Size = new System.Drawing.Size(64, 21);
			this.clearConstant.TabIndex = 5;
			this.clearConstant.Text = "Clear";
			this.clearConstant.Click += new System.EventHandler(this.clearConstant_Click);
			// 
			// DDPResourceItemEditorForm
			// 
			this.AcceptButton = this.ok;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancel;
			this.ClientSize = new System.Drawing.Size(538, 198);
			this.Controls.Add(this.clearConstant);
			this.Controls.Add(this.imageTextPreview);
			this.Controls.Add(this.constantImgSelector);
			this.Controls.Add(this.constantText);
			this.Controls.Add(this.baseName);
			this.Controls.Add(this.assemblyName);
			this.Controls.Add(this.token);
			this.Controls.Add(this.constantLabel);
			this.Controls.Add(this.tokenLabel);
			this.Controls.Add(this.assemblyNameLabel);
			this.Controls.Add(this.baseNameLabel);
			this.Controls.Add(this.cancel);
			this.Controls.Add(this.ok);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DDPResourceItemEditorForm";
			this.Text = "Editing ResourceItem";
			this.imageTextPreview.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	
		/// <summary>
		/// Builds a new AssemblyResourceDescription from the pool, fills in the typed base and
		/// assembly names, and adds it to the pool's ResourceDescriptions, so each click adds
		/// another; then creates a string, icon or image from the token. An empty string or null
		/// picture shows the error marker from DDPActionErrorManager instead.
		/// </summary>
		private void preview_Click(object sender, System.EventArgs args)
		{
			try
			{
				AssemblyResourceDescription description = DDPMenuEditorManager.GetInstance().DesktopObjectPool.NewAssemblyResourceDescription();
				description.BaseName = baseName.Text;
				description.Assembly = assemblyName.Text;

				// Add the description to the pool
				DDPMenuEditorManager.GetInstance().DesktopObjectPool.ResourceDescriptions.Add(description);

				if (constantText.Enabled)
				{
					ResourceString resString = description.CreateString(token.Text);
					textPreview.Text = resString.Text;
					if (resString.Text == string.Empty)
					{
						textPreview.Text = DDPActionErrorManager.GetInstance().ErrorString.Text;
					}
				}
				else
				{
					if (useConstantIcon)
					{
						ResourceIcon resIcon = description.CreateIcon(token.Text);
						imagePreview.Image = (resIcon.Icon.ToBitmap());
					}
					else
					{
						ResourceImage resImage = description.CreateImage(token.Text);
						imagePreview.Image = (resImage.Image);
					}
					if (imagePreview.Image == null)
					{
						imagePreview.Image = DDPActionErrorManager.GetInstance().ErrorIcon.Icon.ToBitmap();
					}
				}
			}
			catch
			{
				// Any exception during the lookup, such as a null Icon reaching ToBitmap, shows
				// the same error marker for the current mode.
				if (constantText.Enabled)
				{
					textPreview.Text = DDPActionErrorManager.GetInstance().ErrorString.Text;
				}
				else
				{
					imagePreview.Image = DDPActionErrorManager.GetInstance().ErrorIcon.Icon.ToBitmap();
				}
			}
		}

		/// <summary>
		/// Offers only .ico files for icon items and .bmp or .jpeg for images; the result of
		/// ShowDialog is not checked, but a cancelled fresh dialog leaves FileName empty, so
		/// nothing changes.
		/// </summary>
		private void constantImgSelector_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog();

			if(useConstantIcon)
			{
				dlg.Filter ="Icons (*.ico)|*.ico";
			}
			else
			{
				dlg.Filter ="Bitmap (*.bmp)|*.bmp|Jpeg(*.jpeg)|*.jpeg";
			}

			dlg.ShowDialog();

			if (dlg.FileName != string.Empty) 
			{
				if (useConstantIcon)
				{
					constantIcon = new Icon(dlg.FileName);
					imagePreview.Image = constantIcon.ToBitmap();
				}
				else
				{
					constantImage = System.Drawing.Image.FromFile(dlg.FileName);
					imagePreview.Image = constantImage;
				}
				// Blanking the lookup fields makes the returned values read as a constant rather
				// than a lookup.
				token.Text = string.Empty;
				assemblyName.Text = string.Empty;
				baseName.Text = string.Empty;
			}

		}

		/// <summary>
		/// Loads each caption through the editor's own AssemblyResourceDescription, subscribes to
		/// its ResourceItemChanged so captions follow later changes, and applies the current text
		/// once now.
		/// </summary>
		private void CreateAndApplyResourceStrings()
		{
			AssemblyResourceDescription ard = DDPMenuEditorManager.GetInstance().AssemblyResourceDescription;

			editingResourceItemString = ard.CreateString("EditingResourceItem");
			enterTokenHereString = ard.CreateString("EnterTokenHere");
			enterAssemblyNameHereString = ard.CreateString("EnterAssemblyNameHere");
			enterBaseNameHereString = ard.CreateString("EnterBaseNameHere");
			alternativeString = ard.CreateString("Alternative");
			clearString = ard.CreateString("Clear");
			imageAndTextString = ard.CreateString("ImageAndTextPreview");
			previewOverrideString = ard.CreateString("PreviewOverride");
			okString = ard.CreateString("Ok");
			cancelString = ard.CreateString("Cancel");

			editingResourceItemString.ResourceItemChanged += new ResourceItemChangedEventHandler(ResourceItemChangedEventHandler);
			enterTokenHereString.ResourceItemChanged += new ResourceItemChangedEventHandler(ResourceItemChangedEventHandler);
			enterAssemblyNameHereString.ResourceItemChanged +=new ResourceItemChangedEventHandler(ResourceItemChangedEventHandler);    
			enterBaseNameHereString.ResourceItemChanged +=new ResourceItemChangedEventHandler(ResourceItemChangedEventHandler);
			alternativeString.ResourceItemChanged += new ResourceItemChangedEventHandler(ResourceItemChangedEventHandler);
			clearString.ResourceItemChanged += new ResourceItemChangedEventHandler(ResourceItemChangedEventHandler);
			imageAndTextString.ResourceItemChanged += new ResourceItemChangedEventHandler(ResourceItemChangedEventHandler);
			previewOverrideString.ResourceItemChanged += new ResourceItemChangedEventHandler(ResourceItemChangedEventHandler);
			okString.ResourceItemChanged += new ResourceItemChangedEventHandler(ResourceItemChangedEventHandler);
			cancelString.ResourceItemChanged += new ResourceItemChangedEventHandler(ResourceItemChangedEventHandler);

			Text = editingResourceItemString.Text;
			tokenLabel.Text = enterTokenHereString.Text;
			assemblyNameLabel.Text = enterAssemblyNameHereString.Text;
			baseNameLabel.Text = enterBaseNameHereString.Text;
			constantLabel.Text = alternativeString.Text;
			clearConstant.Text = clearString.Text;
			imageTextPreview.Text = imageAndTextString.Text;
			preview.Text = previewOverrideString.Text;
			ok.Text = okString.Text;
			cancel.Text = cancelString.Text;            
		}

		/// <summary>
		/// Finds which caption changed by reference and copies its new text to the one control it
		/// labels; unknown senders are ignored.
		/// </summary>
		private void ResourceItemChangedEventHandler(ResourceItem sender, EventArgs args)
		{            
			if (sender == editingResourceItemString) Text = editingResourceItemString.Text;
			else if (sender == enterTokenHereString) tokenLabel.Text = enterTokenHereString.Text;
			else if (sender == enterAssemblyNameHereString) assemblyNameLabel.Text = enterAssemblyNameHereString.Text;
			else if (sender == enterBaseNameHereString) baseNameLabel.Text = enterBaseNameHereString.Text;
			else if (sender == alternativeString) constantLabel.Text = alternativeString.Text;
			else if (sender == clearString) clearConstant.Text = clearString.Text;
			else if (sender == imageAndTextString) imageTextPreview.Text = imageAndTextString.Text;
			else if (sender == previewOverrideString) preview.Text = previewOverrideString.Text;
			else if (sender == okString) ok.Text = okString.Text;
			else if (sender == cancelString) cancel.Text = cancelString.Text;            
		}

		/// <summary>
		/// Text mode empties the constant box; picture mode drops both stored pictures and the
		/// preview, leaving the lookup fields as they are.
		/// </summary>
		private void clearConstant_Click(object sender, System.EventArgs args)
		{
			if (constantText.Enabled)
			{
				constantText.Text = string.Empty;

			}
			else
			{
				constantIcon = null;
				constantImage = null;
				imagePreview.Image = null;
			}
		}

		#endregion

	}
	#endregion //DDPResourceItemEditorForm
}
