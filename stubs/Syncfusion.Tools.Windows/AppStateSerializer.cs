// Stand-in for the Syncfusion Windows Forms tools (not served): the application state serializer,
// written from the DDP callers. It keeps named values in memory and, when it has a file, reads
// them from it when created and writes them back on PersistNow (as XML).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Syncfusion.Runtime.Serialization
{
	/// <summary>Where a serializer keeps its state; the file modes append their extension to the path.</summary>
	public enum SerializeMode
	{
		XMLFile,
		BinaryFile
	}

	/// <summary>Named state values, kept in a file when the serializer has one.</summary>
	public class AppStateSerializer
	{
		private readonly Dictionary<string, string> _values = new Dictionary<string, string>();
		private readonly string _fileName;

		/// <summary>
		/// Creates a serializer on the file persistPath plus the mode's extension (".xml" or
		/// ".bin"), reading what the file holds; a null path keeps the state in memory only.
		/// </summary>
		public AppStateSerializer(SerializeMode mode, object persistPath)
		{
			Mode = mode;
			string path = persistPath as string;
			if (!string.IsNullOrEmpty(path))
			{
				_fileName = path + (mode == SerializeMode.BinaryFile ? ".bin" : ".xml");
				Load();
			}
		}

		public SerializeMode Mode { get; private set; }

		/// <summary>The file the state is kept in, or null.</summary>
		public string FileName
		{
			get { return _fileName; }
		}

		/// <summary>Stores a value under the key (null removes it).</summary>
		public void SerializeObject(string key, object value)
		{
			if (value == null)
			{
				_values.Remove(key);
				return;
			}
			_values[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		/// <summary>The value stored under the key, or null.</summary>
		public object DeserializeObject(string key)
		{
			string value;
			return _values.TryGetValue(key, out value) ? value : null;
		}

		/// <summary>True when a value is stored under the key.</summary>
		public bool Contains(string key)
		{
			return _values.ContainsKey(key);
		}

		/// <summary>Removes the values whose keys start with the prefix.</summary>
		public void RemovePrefix(string prefix)
		{
			foreach (string key in new List<string>(_values.Keys))
			{
				if (key.StartsWith(prefix, StringComparison.Ordinal))
				{
					_values.Remove(key);
				}
			}
		}

		/// <summary>Writes the state to the serializer's file (no file: nothing to do).</summary>
		public void PersistNow()
		{
			if (_fileName == null)
			{
				return;
			}
			string directory = Path.GetDirectoryName(_fileName);
			if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
			{
				Directory.CreateDirectory(directory);
			}
			XmlWriterSettings settings = new XmlWriterSettings { Indent = true };
			using (XmlWriter writer = XmlWriter.Create(_fileName, settings))
			{
				writer.WriteStartElement("AppState");
				foreach (KeyValuePair<string, string> pair in _values)
				{
					writer.WriteStartElement("Value");
					writer.WriteAttributeString("key", pair.Key);
					writer.WriteString(pair.Value);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
		}

		private void Load()
		{
			if (!File.Exists(_fileName))
			{
				return;
			}
			XmlDocument document = new XmlDocument();
			document.Load(_fileName);
			foreach (XmlElement element in document.SelectNodes("/AppState/Value"))
			{
				_values[element.GetAttribute("key")] = element.InnerText;
			}
		}
	}
}
