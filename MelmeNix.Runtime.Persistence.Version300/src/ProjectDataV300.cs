/*
 * Reads saved engineering data of format 3.0 for a whole project, for topology nodes and for DTMs.
 * The public Deserialize(byte[]) builds one MmBinaryFormatter, registers trusted assemblies on its
 * whitelist and hands the formatter and a MemoryStream to the subclass override. Each override
 * adds its own type mappings and surrogates, then pulls values from the stream in a fixed order.
 * Writing is never possible: every Serialize path throws. Property setters call OnDataChanged,
 * which does nothing, so filling the data through setters during reading has no side effects.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Runtime.Serialization;
using SydaRio.BinarySerialization;
using Fdt;
using Fdt.BinarySerialization;
using Fdt.Dtm;
using Fdt.Dtm.Network;
using MelmeNix.Runtime.Persistence.Version300.TypeInfoProviders;
using MelmeNix.Runtime.BackwardCompatible;
using Fdt.Messages;
using SydaRio.BinarySerialization.TypeBinders;
using System.Drawing;
using MelmeNix.Runtime.Exceptions;
using System.Collections;
using System.Globalization;
using TopologyNodeType = MelmeNix.Runtime.Persistence.Version2x.TopologyNodeType;


namespace MelmeNix.Runtime.Persistence.Version300
{
	#region class EngineeringDataBase
	/// <summary>
	/// Provides base funktionality for project file version 3.0.
	/// </summary>
	/// <remarks>
	/// During the serialization process (save) the OnDataChanged method
	/// will call by each changing of properties. In this case no changes will be made
	/// because changes will be only done after the serialization process.
	/// </remarks>
	public abstract class EngineeringDataBase
	{
		#region operations
        /// <summary>
        /// Serializes the project engineering data.
        /// </summary>
        /// <returns>A byte array representing the project engineering data.</returns>
        public byte[] Serialize()
        {
            // Always throws, so data in this format can only be read, never written.
            throw new NotSupportedException(Fdt.PlatformContext.Message.SERIALIZE_METHOD_NOT_SUPPORTED);
        }

        /// <summary>
        /// Each subclass override shown here also throws, so it is never used to write data.
        /// </summary>
        protected abstract void Serialize(IFormatter formatter, Stream stream);


        /// <summary>
        /// Deserializes project engineering data.
        /// </summary>
        /// <param name="data">A byte array representing the project engineering data.</param>
        public void Deserialize(byte[] data)
        {
            // Uses a fresh default TypeBindingPolicy. None of the overrides shown read the policy.
            Deserialize(data, new TypeBindingPolicy());
        }


        /// <summary>
        /// Deserializes project engineering data.
        /// </summary>
        /// <param name="data">A byte array representing the project engineering data.</param>
        /// <param name="bindingPolicy"><see cref="MelmeNix.Runtime.BackwardCompatible.TypeBindingPolicy"/>.</param>
        public void Deserialize(byte[] data, TypeBindingPolicy bindingPolicy)
        {
            ITypeWhiteList whitelist;
            // Every override casts the IFormatter back to MmBinaryFormatter, so the overrides work
            // only when they are reached through this method.
            MmBinaryFormatter formatter = new MmBinaryFormatter();
            whitelist = formatter.TypeWhiteList;
            // Registers three assemblies on the whitelist before anything is read: the one that
            // defines FdtDatatype<> and the two FDT 3.x interface assemblies. The overrides add
            // further types and mappings to this same whitelist.
            whitelist.AddTrustedAssembly(typeof(Fdt.FdtDatatype<>).Assembly.FullName, true, true);
            whitelist.AddTrustedAssembly(StringLiterals.Constants.FDT_VERSION_3_X_INTERFACES_ASSEMBLY_NAME, true, true);
            whitelist.AddTrustedAssembly(StringLiterals.Constants.FDT_VERSION_3_X_INTERFACES_DEVICE_DEDICATED_ASSEMBLY_NAME, true, true);

            MemoryStream stream = new MemoryStream(data);
            // The stream is disposed when the override returns, so the override must read
            // everything it needs within this call.
            using (stream)
            {
		        Deserialize(formatter, stream, bindingPolicy);
            }
        }

		/// <summary>
		/// Is called during the deserialization process (restore).
		/// </summary>
		/// <param name="formatter">A <see cref="MmBinaryFormatter"/>.</param>
		/// <param name="stream">A stream.</param>
        protected abstract void Deserialize(IFormatter formatter, Stream stream, TypeBindingPolicy bindingPolicy);

		#endregion operations
		/// <summary>
		/// Initializes a new instance of EngineeringDataBase
		/// </summary>
		protected EngineeringDataBase() 
		{
		}
		/// <summary>
		/// Is called when a parameter has changed.
		/// </summary>
		/// <param name="parameter">Name of the changed property.</param>
		protected void OnDataChanged(string parameter)
		{
		}
	}
	#endregion class EngineeringDataBase
	#region class TopologyNodeEngineeringData


	/// <summary>
	/// Provides V3 specific functionality.
	/// </summary>
	/// <remarks>
	/// During the serialization process (save) the OnDataChanged method
	/// will call by each changing of properties. In this case no changes will be made
	/// because changes will be only done after the serialization process.
	/// </remarks>
	public sealed class TopologyNodeEngineeringData : EngineeringDataBase
	{
		#region fields
		/// <summary>
		/// Decides which payload Deserialize expects after the version number: channel caption and
		/// protocols, or channel IDs.
		/// </summary>
		private TopologyNodeType _type;
		private string _nodeId;
		private IList<string> _parentNodes;
		private IList<string> _childNodes;
		private string _channelCaption;
		/// <summary>
		/// Its runtime type also chooses the DataContract type when protocols are read, so it must
		/// not be null at that point. The constructor sets it to an empty array.
		/// </summary>
		private BusCategory[] _fdtProtocols;
		/// <summary>
		/// Filled only when a DTMNode is read.
		/// </summary>
		private IList<string> _channelIDs;
		#endregion fields
		#region properties
		/// <summary>
		/// Type of the node.
		/// </summary>
		public TopologyNodeType Type
		{
			get {return _type;}
			set
			{
				_type = value;

				// Triggers OnDataChanged, which does nothing.
				OnDataChanged("Type");
			}
		}
		/// <summary>
		/// ID of the node.
		/// </summary>
		public string NodeId { get { return _nodeId; } private set { _nodeId = value; } }
		/// <summary>
		/// IDs of the parent nodes.
		/// </summary>
		public IList<string> ParentNodes { get { return _parentNodes; } private set { _parentNodes = value; } }
		/// <summary>
		/// IDs of the child nodes.
		/// </summary>
		public IList<string> ChildNodes { get { return _childNodes; } private set { _childNodes = value; } }
		/// <summary>
		/// User defined name of the channel.
		/// </summary>
		public string ChannelCaption { get { return _channelCaption; } set { _channelCaption = value; } }
		/// <summary>
		/// The supported protocols por this node.
		/// </summary>
		public BusCategory[] SupportedProtocols { get { return _fdtProtocols; } set { _fdtProtocols = value; } }
		/// <summary>
		/// IDs of the channels.
		/// </summary>
		public IList<string> ChannelIDs { get { return _channelIDs; } set { _channelIDs = value; } }
        #endregion properties
		#region operations
        /// <summary>
        /// Always throws; topology nodes can only be read.
        /// </summary>
        protected override void Serialize(IFormatter formatter, Stream stream)
        {
            throw new NotSupportedException(Fdt.PlatformContext.Message.SERIALIZE_METHOD_NOT_SUPPORTED);
        }

		/// <summary>
		/// Deserializes topology node data.
		/// </summary>
		/// <param name="formatter">A <see cref="IFormatter"/>.</param>
		/// <param name="stream">A stream.</param>
        protected override void Deserialize(IFormatter formatter, Stream stream, TypeBindingPolicy bindingPolicy)
		{
			ITypeWhiteList whitelist;
			MmBinaryFormatter mmFormatter = (MmBinaryFormatter)formatter;
			whitelist = mmFormatter.TypeWhiteList;

			// StringCollection is needed for the child and parent lists and may be needed for
			// channel IDs. It is registered both as a type and under a name mapped to the base
			// classes assembly.
			whitelist.AddTrustedType(typeof(StringCollection), true);
			whitelist.AddTrustedTypeMapping(StringLiterals.ClassNames.SydaRio.StringCollection, StringLiterals.Constants.MS_FRAMEWORK_BASE_CLASSES_ASSEMBLY_NAME, true, typeof(StringCollection));

			//register Type for deserialization:
			whitelist.AddTrustedType(typeof(TopologyNodeType), true);
			// The same class name is mapped for both 3.x interface assemblies, so a node type
			// written against either one binds to the local TopologyNodeType.
			whitelist.AddTrustedTypeMapping(StringLiterals.ClassNames.MelmeNix.TopologyNodeType, StringLiterals.Constants.FDT_VERSION_3_X_INTERFACES_ASSEMBLY_NAME, true, typeof(TopologyNodeType));
			whitelist.AddTrustedTypeMapping(StringLiterals.ClassNames.MelmeNix.TopologyNodeType, StringLiterals.Constants.FDT_VERSION_3_X_INTERFACES_DEVICE_DEDICATED_ASSEMBLY_NAME, true, typeof(TopologyNodeType));
			// Stream layout: node type, version, a payload that depends on the type, node ID,
			// child IDs, then parent IDs.
			_type = (TopologyNodeType)mmFormatter.Deserialize(stream);
			int serializedVersion = (int)formatter.Deserialize(stream);
			switch (_type)
			{
				case TopologyNodeType.CommChannelNode:
					// A channel node accepts any version up to 2; for example, version 3 is
					// rejected with expected 2 and found 3.
					if (serializedVersion > 2)
					{
						string message = string.Format(CultureInfo.InvariantCulture, MessageTexts.CommChannelVersionTooNew(), 2, serializedVersion);
						throw new EngineeringDataReadException(null, message);
					}
					_channelCaption = (string)formatter.Deserialize(stream);

					// Protocols are stored as a byte array that holds a DataContract payload
					// nested inside the binary stream. They are read with a separate
					// DataContractSerializer.
					byte[] bytes = (byte[])formatter.Deserialize(stream);
					using (MemoryStream mem = new MemoryStream(bytes))
					{
						DataContractSerializer mySerializer = new DataContractSerializer(_fdtProtocols.GetType());
						_fdtProtocols = (BusCategory[])mySerializer.ReadObject(mem);
					}
					break;
				case TopologyNodeType.DTMNode:
					// A DTM node must be exactly version 1.
					if (serializedVersion != 1)
					{
						string message = string.Format(CultureInfo.InvariantCulture, MessageTexts.DtmNodeVersionMismatch(), 1, serializedVersion);
						throw new EngineeringDataReadException(null, message);
					}
					object channelIdsObj = formatter.Deserialize(stream);

					// Channel IDs may be stored as a generic string list or as a StringCollection.
					// A StringCollection is copied into a new List<string>. Any other object
					// leaves _channelIDs as it was, which is an empty list on a new instance.
					IList<string> channellist = channelIdsObj as IList<string>;
					if (channellist != null)
					{
						_channelIDs = channellist;
					}
					else
					{
						StringCollection channelcoll = channelIdsObj as StringCollection;
						if (channelcoll != null)
						{
					    _channelIDs = new List<string>();
						foreach (string s in channelcoll)
						{
						    _channelIDs.Add(s);
    					}
    					}
					}
					break;
				default:
					// Unknown node types stop reading before the common tail.
					throw new EngineeringDataReadException(null, MessageTexts.UnknownNodeType());
			}

			// Common tail read for both node types, in this order: ID, children, parents.
			_nodeId = (string)formatter.Deserialize(stream);
			StringCollection childColl = (StringCollection)formatter.Deserialize(stream);
			// New lists replace the old ones, so reading again does not add to earlier entries.
			_childNodes = new List<string>();
			foreach (string s in childColl)
			{
				ChildNodes.Add(s);
			}
			StringCollection parentColl = (StringCollection)formatter.Deserialize(stream);
			_parentNodes = new List<string>();
			foreach (string s in parentColl)
			{
				ParentNodes.Add(s);
			}
		}

		#endregion operations

		#region construction and destruction
		/// <summary>
		/// Initializes a new instance of TopologyNodeEngineeringData
		/// </summary>
		public TopologyNodeEngineeringData()
		{
			// Collections start non-null and empty, so the getters never return null on a new
			// instance. NodeId stays null unless the other constructor is used.
			_channelCaption = string.Empty;
			_fdtProtocols = new BusCategory[0];
			_channelIDs = new List<string>();
			_childNodes = new List<string>();
			_parentNodes = new List<string>();
		}
		/// <summary>
		/// Initializes a new instance of TopologyNodeEngineeringData
		/// </summary>
		/// <param name="nodeId">ID of the node.</param>
		public TopologyNodeEngineeringData(string nodeId)
			:this()
		{
			_nodeId = nodeId;
		}
		#endregion construction and destruction
	}


	#endregion class TopologyNodeEngineeringData
	#region class DtmEngineeringData

	/// <summary>
	/// Provides V3 specific functionality.
	/// </summary>
	/// <remarks>
	/// During the serialization process (save) the OnDataChanged method
	/// will call by each changing of properties. In this case no changes will be made
	/// because changes will be only done after the serialization process.
	/// </remarks>
	public sealed class DtmEngineeringData : EngineeringDataBase
	{
		#region fields
		private string _dtmId;
		private string _xmlParameterTag;
		private BusAddress[] _deviceBusAddress;
		private DtmCategory _type;
		private FDTVersion _fdtVersion;
		/// <summary>
		/// Setting this property also overwrites Type and FdtVersion with the provider's values.
		/// </summary>
		private TypeInfoProvider _deviceTypeInfo;
		#endregion fields
		#region construction and destruction
		/// <summary>
		/// Initializes a new instance of DtmEngineeringData
		/// </summary>
		public DtmEngineeringData()
		{
			// Starts as an empty list; Deserialize replaces it with a new list sized from the
			// stored count.
			AddressInfoList = new List<AddressInfo>();
		}
		#endregion construction and destruction
        #region properties
		/// <summary>
		/// Gets or sets the ID of a DTM.
		/// </summary>
		public string DtmId
		{
			get{return _dtmId;}
			set
			{
				// An equal value returns early, so OnDataChanged is not called.
				if(_dtmId == value)
				{
					return;
				}
				_dtmId = value;
				OnDataChanged("DtmId");
			}
		}
		/// <summary>
		/// Gets or sets the xml parameter.
		/// </summary>
		public string XmlParameterTag
		{
			get{return _xmlParameterTag;}
			set
			{
				if(_xmlParameterTag == value)
				{
					return;
				}
				_xmlParameterTag = value;
				OnDataChanged("XmlParameterTag");
			}
		}
		/// <summary>
		/// Gets or sets the <see cref="BusAddress"/>.
		/// </summary>
		public BusAddress[] DeviceBusAddress
		{
			get{return _deviceBusAddress;}
			set
			{
				_deviceBusAddress = value;
				OnDataChanged("DeviceBusAddress");
			}
		}
		/// <summary>
		/// Has no change notification, unlike the other properties.
		/// </summary>
		public List<AddressInfo> AddressInfoList { get; set; } 
		/// <summary>
		/// Gets or sets the <see cref="DtmCategory"/>.
		/// </summary>
		public DtmCategory Type
		{
			get{return _type;}
			set
			{
				if(_type == value)
				{
					return;
				}
				_type = value;
				OnDataChanged("Type");
			}
		}
		/// <summary>
		/// Gets or sets the fdt version.
		/// </summary>
		public FDTVersion FdtVersion
		{
			get{return _fdtVersion;}
			set
			{
				if(_fdtVersion == value)
				{
					return;
				}
				_fdtVersion = value;
				OnDataChanged("FdtVersion");
			}
		}
        /// <summary>
        /// Gets or sets the Device Type Info.
        /// </summary>
        public TypeInfoProvider DeviceTypeInfo
        {
            get { return _deviceTypeInfo; }
            set
            {
                // The same instance, or null set twice, is ignored.
                if (_deviceTypeInfo == value)
                    return;

                _deviceTypeInfo = value;
                if (_deviceTypeInfo != null)
                {
                    // Deserialize assigns DeviceTypeInfo last, so these provider values override
                    // the Type and FdtVersion read earlier from the stream.
                    Type = _deviceTypeInfo.DtmType;
                    FdtVersion = _deviceTypeInfo.SupportedFdtVersion;
                }
                OnDataChanged("DeviceTypeInfo");
            }
        }
        #endregion properties
		#region operations
        /// <summary>
        /// Always throws; DTM data can only be read.
        /// </summary>
        protected override void Serialize(IFormatter formatter, Stream stream)
        {
            throw new NotSupportedException(Fdt.PlatformContext.Message.SERIALIZE_METHOD_NOT_SUPPORTED);
        }
		/// <summary>
		/// Deserializes DTM data.
		/// </summary>
		/// <param name="formatter">A <see cref="IFormatter"/>.</param>
		/// <param name="stream">A stream.</param>
		/// <param name="bindingPolicy"><see cref="MelmeNix.Runtime.BackwardCompatible.TypeBindingPolicy"/>.</param>
        protected override void Deserialize(IFormatter formatter, Stream stream, TypeBindingPolicy bindingPolicy)
		{
			MmBinaryFormatter mmFormatter = (MmBinaryFormatter)formatter;
			// Only a maximum is checked; every version up to 5 goes through the same read path.
			int serializedVersion = (int)mmFormatter.Deserialize(stream);
			if(serializedVersion > 5)
			{
                string message = string.Format(CultureInfo.InvariantCulture, MessageTexts.DataVersionTooNew(), 2, serializedVersion);
				throw new EngineeringDataReadException(null, message);
			}
			// Read order: ID, XML parameter tag, category, bus addresses, address info count and
			// entries, FDT version, then device type info.
			DtmId = (string)mmFormatter.Deserialize(stream);
		    XmlParameterTag = (string)mmFormatter.Deserialize(stream);
			Type = (DtmCategory)mmFormatter.Deserialize(stream);
			
			// A BusAddress surrogate must be installed before the address array at the next read
			// step.
			SurrogateSelector surrogateSelector = new SurrogateSelector();
			surrogateSelector.AddSurrogate(typeof(BusAddress), mmFormatter.Context, new SerializationSurrogate());
            mmFormatter.SetSurrogateSelector(surrogateSelector);
			
			//register BusAddress for deserialization:
			mmFormatter.TypeWhiteList.AddTrustedType(typeof(BusAddress), true);
			//register BusAddress[] for deserialization:
			mmFormatter.TypeWhiteList.AddTrustedType(typeof(BusAddress[]), true);

			//...in version 3.x Interfaces assembly:
			mmFormatter.TypeWhiteList.AddTrustedTypeMapping(StringLiterals.ClassNames.MelmeNix.BusAddress, StringLiterals.Constants.FDT_VERSION_3_X_INTERFACES_ASSEMBLY_NAME, true, typeof(BusAddress));
			// The BusAddress element and its collection name are mapped to the local types for
			// both 3.x interface assemblies.
			mmFormatter.TypeWhiteList.AddTrustedTypeMapping(StringLiterals.ClassNames.MelmeNix.BusAddressCollection, StringLiterals.Constants.FDT_VERSION_3_X_INTERFACES_ASSEMBLY_NAME, true, typeof(BusAddress[]));

			//...in version 3.x Interfaces Device dedicated assembly:
			mmFormatter.TypeWhiteList.AddTrustedTypeMapping(StringLiterals.ClassNames.MelmeNix.BusAddress, StringLiterals.Constants.FDT_VERSION_3_X_INTERFACES_DEVICE_DEDICATED_ASSEMBLY_NAME, true, typeof(BusAddress));
			mmFormatter.TypeWhiteList.AddTrustedTypeMapping(StringLiterals.ClassNames.MelmeNix.BusAddressCollection, StringLiterals.Constants.FDT_VERSION_3_X_INTERFACES_DEVICE_DEDICATED_ASSEMBLY_NAME, true, typeof(BusAddress[]));

			DeviceBusAddress = (BusAddress[])formatter.Deserialize(stream);
			// The count is followed by that many address info entries. A count of 0 gives an empty
			// list; a negative count makes the List constructor throw.
			int count = (int)formatter.Deserialize(stream);
			AddressInfoList = new List<AddressInfo>(count);
			for (int i = 0; i < count; i++)
			{
				AddressInfo pair = ReadAddressInfo(mmFormatter, stream);
				AddressInfoList.Add(pair);
			}

			// The selector is detached, the FDTVersion surrogate is added to the same selector,
			// which still holds the BusAddress surrogate, and the selector is then attached again.
			mmFormatter.SetSurrogateSelector(null);
			surrogateSelector.AddSurrogate(typeof(FDTVersion), mmFormatter.Context, new SerializationSurrogate());
            mmFormatter.SetSurrogateSelector(surrogateSelector);
			
			//register FDTVersion for deserialization:
			mmFormatter.TypeWhiteList.AddTrustedType(typeof(FDTVersion), true);
			
			// FDTVersion is mapped only for the 3.x interfaces assembly, not the device dedicated
			// one.
			mmFormatter.TypeWhiteList.AddTrustedTypeMapping(StringLiterals.ClassNames.MelmeNix.FDTVersion, StringLiterals.Constants.FDT_VERSION_3_X_INTERFACES_ASSEMBLY_NAME, true, typeof(FDTVersion));
			
			FDTVersion deserializedFdtVersion = (FDTVersion)formatter.Deserialize(stream);
			// A missing or major-0 version becomes 1.2 before it is stored.
			FdtVersion = EnsureDefaultFdtVersion(deserializedFdtVersion);

			// Surrogates are removed so the type info provider reads with a plain formatter.
			mmFormatter.SetSurrogateSelector(null);

			// Uses the defaulted FdtVersion. A stored version with major 0 is therefore read as
			// 1.2 type info.
			DeviceTypeInfo = TypeInfoProvider.Create(FdtVersion, formatter, stream);
		}

        /// <summary>
        /// Each entry is a known-types list followed by a byte array with the DataContract form of
        /// one AddressInfo.
        /// </summary>
        private static AddressInfo ReadAddressInfo(IFormatter formatter, Stream stream)
        {
            IEnumerable<Type> storedKnownTypes = (IEnumerable<Type>)formatter.Deserialize(stream);
            List<Type> knownTypes = new List<Type>();
            // A null list gives an empty known-types list; null entries inside it are skipped.
            if (storedKnownTypes != null)
            {
                foreach (Type t in storedKnownTypes)
                {
                    // Keeps only types from AddressInfo's assembly or the FdtDatatype<> assembly,
                    // or types that derive from FdtDatatype<>. Others are dropped and are not
                    // passed to the serializer.
                    if (t != null && (t.Assembly == typeof(AddressInfo).Assembly || t.Assembly == typeof(Fdt.FdtDatatype<>).Assembly || IsFdtDatatype(t)))
                    {
                        knownTypes.Add(t);
                    }
                }
            }
            byte[] contractBytes = (byte[])formatter.Deserialize(stream);
            using (MemoryStream contractStream = new MemoryStream(contractBytes))
            {
                DataContractSerializer serializer = new DataContractSerializer(typeof(AddressInfo), knownTypes);
                return (AddressInfo)serializer.ReadObject(contractStream);
            }
        }

        /// <summary>
        /// An FDT data type, such as a protocol's or a DTM's own device address, wherever it is defined.
        /// </summary>
        private static bool IsFdtDatatype(Type type)
        {
            // Walks the base chain from the type itself. For example, class A : B and class B :
            // FdtDatatype<int> return true at B; a type whose chain reaches object without a match
            // returns false.
            for (Type baseType = type; baseType != null; baseType = baseType.BaseType)
            {
                if (baseType.IsGenericType && baseType.GetGenericTypeDefinition() == typeof(Fdt.FdtDatatype<>))
                {
                    return true;
                }
            }
            return false;
        }

        private FDTVersion EnsureDefaultFdtVersion(FDTVersion fdtVersion)
        {
            // When the FDT version of the project is loaded from a file saved with an older version, the Major number is deserialized with
            // value 0, i.e. 'undefined'. In this case we always return FDT version '1.2'.
            if (fdtVersion == null || fdtVersion.Major == 0)
                return FDTVersion.FdtVersion12;
            else
                return fdtVersion;
        }
        #endregion operations
	}


	#endregion class DtmEngineeringData
	#region class ProjectEngineeringData
    /// <summary>
    /// Represents the project engineering data. based on V3.
    /// </summary>
    public sealed class ProjectEngineeringData : EngineeringDataBase
    {
        /// <summary>
        /// Always empty after Deserialize, because stored icons are skipped.
        /// </summary>
        private SortedList _deviceIcons;
        private IList<string> _rootNodes;

        /// <summary>
        /// Initializes a new instance of ProjectEngineeringData
        /// </summary>
        public ProjectEngineeringData()
        {
            // Both collections start empty, so the getters never return null.
            SetRootNodes(new List<string>());
            SetDeviceIcons(new SortedList());
        }

        /// <summary>
        /// Gets the device icons.
        /// </summary>
        public SortedList DeviceIcons
        {
            get { return _deviceIcons; }
        }
        private void SetDeviceIcons(SortedList value)
        {
            _deviceIcons = value;
        }
        /// <summary>
        /// Gets a list of root nodes.
        /// </summary>
        public IList<string> RootNodes
        {
            get { return _rootNodes; }
        }
        private void SetRootNodes(IList<string> value)
        {
            _rootNodes = value;
        }

        /// <summary>
        /// Throws InvalidOperationException, unlike the other classes, which throw
        /// NotSupportedException.
        /// </summary>
        protected override void Serialize(IFormatter formatter, Stream stream)
        {
            throw new InvalidOperationException(Fdt.PlatformContext.Message.PROJECT_WRITE_FILE_NOT_SUPPORTED);
        }

        protected override void Deserialize(IFormatter formatter, Stream stream, TypeBindingPolicy bindingPolicy)
        {
            MmBinaryFormatter mmFormatter = (MmBinaryFormatter)formatter;
            // The outer version may be at most 2. Version 2 adds an icon block before the root
            // nodes.
            int serializedVersion = (int) formatter.Deserialize(stream);
            if(serializedVersion > 2)
            {
                string message = string.Format(
                    System.Globalization.CultureInfo.InvariantCulture, MessageTexts.ProjectDataVersionTooNew(), 2, serializedVersion);
				throw new EngineeringDataReadException(null, message);

            }

            if (serializedVersion >= 2)
            {
                // The icon block has its own version, which must be 1.
                serializedVersion = (int)formatter.Deserialize(stream);
                if (serializedVersion != 1)
                {
                    string message = string.Format(
                        System.Globalization.CultureInfo.InvariantCulture, MessageTexts.DataVersionTooNew(), 1, serializedVersion);
                    throw new EngineeringDataReadException(null, message);

                }
                //it is possible that the write process missed setting route for serialization of icons. so, set route properly before serializing icon
                ISurrogateSelector surrogateSelector = formatter.SurrogateSelector;
                mmFormatter.TypeWhiteList.AddTrustedType(typeof(Icon), true);
                mmFormatter.TypeWhiteList.AddTrustedType(typeof(Size), true);

                // Icon and Size must be resolvable even though the icons are not kept, since the
                // formatter steps over that object.
                mmFormatter.TypeWhiteList.AddTrustedTypeMapping(StringLiterals.ClassNames.MsFramwork.IconImage, StringLiterals.Constants.MS_FRAMEWORK_DRAWING_ASSEMBLY_NAME, true, typeof(Icon));
                mmFormatter.TypeWhiteList.AddTrustedTypeMapping(StringLiterals.ClassNames.MsFramwork.IconSizeStruct, StringLiterals.Constants.MS_FRAMEWORK_DRAWING_ASSEMBLY_NAME, true, typeof(Size));
                // Skips the stored icon object in the stream; the icons are replaced by an empty
                // list.
                mmFormatter.MoveToNextObject(stream);

                SetDeviceIcons(new SortedList());
                formatter.SurrogateSelector = surrogateSelector;//set correct selector back to formatter
            }
            //deserialize parameters only wich are "real" project parameters
            //hashtable is not needed any more
            serializedVersion = (int) formatter.Deserialize(stream);
            if (serializedVersion != 1)
            {
                string message = string.Format(
                    System.Globalization.CultureInfo.InvariantCulture, MessageTexts.RootNodesVersionMismatch(), 1, serializedVersion);
                throw new EngineeringDataReadException(null, message);

            }

            // Registers StringCollection on this formatter's whitelist, because root nodes are
            // stored as a StringCollection.
            mmFormatter.TypeWhiteList.AddTrustedType(typeof(StringCollection), true);
            mmFormatter.TypeWhiteList.AddTrustedTypeMapping(StringLiterals.ClassNames.SydaRio.StringCollection, StringLiterals.Constants.MS_FRAMEWORK_BASE_CLASSES_ASSEMBLY_NAME, true, typeof(StringCollection));

            StringCollection rootNodes = (StringCollection)formatter.Deserialize(stream);
            // A new list replaces the old one, so reading again does not keep earlier root nodes.
            SetRootNodes(new List<string>());
            foreach (string rootnode in rootNodes)
            {
              RootNodes.Add(rootnode);
            }
        }
    }
	#endregion class ProjectEngineeringData
}
