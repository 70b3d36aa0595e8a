using System;
using System.IO;


namespace Callalor.DDP.DotNetBarImplementation.GUI
{
  /// <summary>
  /// Customization data used for bar elements that originate from actions.
  /// This data is stored in bar manager's user defined variant.
  /// </summary>
  internal class ActionGUICustomData
  {
    private string _text = string.Empty;
    private bool _textChanged;
    private bool _beginGroupChanged;
    private bool _beginGroup;
    private DevComponents.DotNetBar.eButtonStyle _buttonStyle;
    private bool _buttonStyleChanged;


    /// <summary>
    /// True when a customized text is available (bar is being customized by user)
    /// </summary>        
    public bool TextChanged
    {
      get
      {
        return _textChanged;
      }
    }


    /// <summary>
    /// Customized text value.
    /// </summary>
    public string Text
    {
      get
      {
        return _text;
      }
    }


    /// <summary>
    /// True when a customized 'BeginGroup' is available (bar is being customized by user)
    /// </summary>  
    public bool BeginGroupChanged
    {
      get
      {
        return _beginGroupChanged;
      }
    }


    /// <summary>
    /// Customized value for the bar's 'BeginGroup' flag.
    /// </summary>
    public bool BeginGroup
    {
      get
      {
        return _beginGroup;
      }
    }


    public DevComponents.DotNetBar.eButtonStyle ButtonStyle
    {
      get
      {
        return _buttonStyle;
      }
    }


    public bool ButtonStyleChanged
    {
      get
      {
        return _buttonStyleChanged;
      }
    }


    /// <summary>
    /// Any text, even one equal to the action's, marks the text as customized; UpdateCustomizedText
    /// is the path that filters equal text out.
    /// </summary>
    public void SetCustomizedText(string text)
    {
      _text = text;
      _textChanged = true;
    }


    public void ResetText()
    {
      _text = String.Empty;
      _textChanged = false;
    }


    public void SetBeginGroup(bool beginGroup)
    {
      _beginGroup = beginGroup;
      _beginGroupChanged = true;
    }


    public void ResetBeginGroup()
    {
      // Resetting also clears the value so HasCustomizations and serialized output reflect a
      // neutral state.
      _beginGroupChanged = false;
      _beginGroup = false;
    }

    
    public void SetButtonStyle(DevComponents.DotNetBar.eButtonStyle buttonStyle)
    {
      _buttonStyle = buttonStyle;
      _buttonStyleChanged = true;
    }


    public void ResetButtonStyle()
    {
      _buttonStyle = DevComponents.DotNetBar.eButtonStyle.Default;
      _buttonStyleChanged = false;
    }


    /// <summary>
    /// Afterwards HasCustomizations is false.
    /// </summary>
    public void ResetAll()
    {
      ResetText();
      ResetBeginGroup();
      ResetButtonStyle();
    }


    /// <summary>
    /// Returns true when any of the possible customizations is available
    /// Call before <see cref="CreateByteArray"/>
    /// </summary>
    public bool HasCustomizations
    {
      get
      {
        return _textChanged ||
               _beginGroupChanged ||
               _buttonStyleChanged;
      }
    }


    /// <summary>
    /// Creates a byte array with all customization data
    /// </summary>
    /// <returns>byte array</returns>
    public byte[] CreateByteArray()
    {
      MemoryStream memoryStream = new MemoryStream();
      BinaryWriter binaryWriter = new BinaryWriter(memoryStream);

      // save items here
      binaryWriter.Write(_textChanged);
      // BinaryWriter writes the string length-prefixed, so the reader can consume it without a
      // separator; the field order here must match GetInfoFromByteArray exactly.
      binaryWriter.Write(_text);
      binaryWriter.Write(_beginGroupChanged);
      binaryWriter.Write(_beginGroup);
      binaryWriter.Write(_buttonStyleChanged);
      // Stored as a 32-bit int; any change to the enum's numeric values changes how previously
      // saved data is read back.
      binaryWriter.Write((int)_buttonStyle);

      // Closing the writer flushes it into the memory stream; ToArray still works on the closed
      // MemoryStream.
      binaryWriter.Close();

      byte[] byteArray = memoryStream.ToArray();
      memoryStream.Close();

      return byteArray;
    }


    /// <summary>
    /// Extracts the available customizations from a byte array
    /// </summary>
    /// <param name="byteArray">byte array or null in order to reset all customizations</param>
    public void GetInfoFromByteArray(byte[] byteArray)
    {
      // A null array means "no stored customization" and clears every flag and value.
      if (byteArray == null)
      {
        ResetAll();
        return;
      }

      MemoryStream memoryStream = new MemoryStream(byteArray, false);
      BinaryReader binaryReader = new BinaryReader(memoryStream);

      // extract the information from stream
      _textChanged = binaryReader.ReadBoolean();
      // Reads must follow the write order in CreateByteArray; a shorter or reordered array throws
      // EndOfStreamException or misassigns fields.
      _text = binaryReader.ReadString();
      _beginGroupChanged = binaryReader.ReadBoolean();
      _beginGroup = binaryReader.ReadBoolean();
      _buttonStyleChanged = binaryReader.ReadBoolean();
      // The int is cast without range checking, so an unknown value yields an undefined
      // eButtonStyle rather than an error.
      _buttonStyle = (DevComponents.DotNetBar.eButtonStyle)(binaryReader.ReadInt32());

      binaryReader.Close();
      memoryStream.Close();
    }


    /// <summary>
    /// Updates the text customization data, based on the customized bar item's text and underlying action element's text.
    /// </summary>
    /// <param name="barManager">The customized bar manager.</param>
    /// <param name="actionText">The text of the action element.</param>
    /// <param name="customizedText">The text of the customized item.</param>
    internal void UpdateCustomizedText(BarGUIManager barManager, 
                      string actionText,
                      string customizedText)
    {
      // Changes are only recorded while the user is customizing, so programmatic text updates
      // never become customizations.
      if (barManager == null || !barManager.IsCustomizing)
        return;

      // Do not store null values!
      if (customizedText == null)
        return;

      // Only store the customized text if it's different from the action's text!
      if (customizedText.CompareTo(actionText) != 0)
        SetCustomizedText(customizedText);
      else
        ResetText();
    }
  }
}
