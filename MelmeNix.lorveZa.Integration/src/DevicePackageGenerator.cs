/*
 * Builds the description of a device package for upload. It zips the setup folder, the additional
 * files and the setup executable through ArchiveService, then computes an MD5 hash over the source
 * files. For each installed device type entry it creates a DeviceType and, for FDT major version
 * 1, a technology extension built from the DTM data. The public CreateDevicePackage stores the
 * upload context and progress callback in fields, and the private builders and BuildHashCode read
 * them from there. Those helpers therefore need that call to have run first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Xml;
using lorveZa.Archive;
using lorveZa.Model.Device;
using lorveZa.Model.Device.Fdt;
using MelmeNix.Application.lorveZa.Integration.Interface;
using MelmeNix.Application.lorveZa.Integration.Interface.Model;
using MelmeNix.Application.Infrastructure;
using IDeviceIdentificationEntry = MelmeNix.Runtime.IDeviceIdentificationEntry;
using IDeviceTypeInfoEntry = MelmeNix.Runtime.IDeviceTypeInfoEntry;
using IProtocolEntry = MelmeNix.Runtime.IProtocolEntry;
using DeviceType = lorveZa.Model.Device.DeviceType;
using DtmCategory = Fdt.Dtm.DtmCategory;
using IDeviceClassificationEntry = MelmeNix.Runtime.IDeviceClassificationEntry;
using IDtmInfoEntry = MelmeNix.Runtime.IDtmInfoEntry;
using IDtmInfoEntryFdt1 = MelmeNix.Runtime.IDtmInfoEntryFdt1;
using Protocol = lorveZa.Model.Device.Protocol;

namespace MelmeNix.lorveZa.Integration
{
	[Export( typeof( IDevicePackageGenerator ) )]
	[PartCreationPolicy( CreationPolicy.Shared )]
	public class DevicePackageGenerator : IDevicePackageGenerator
	{
		private readonly ILorveZaDeviceTypeIdentificationHelper _lorveZaDeviceTypeIdentificationHelper;
		private readonly IDataContractHelper _dataContractHelper;
		
		/// <summary>
		/// Set at the start of each public CreateDevicePackage call. Because the part is shared
		/// (one instance per container), a later call replaces the context an earlier one used.
		/// </summary>
		private PackageUploadContext _packageUploadContext;

		/// <summary>
		/// Takes a progress value and a message. BuildHashCode reports through it too, so it must
		/// be assigned before hashing starts.
		/// </summary>
		private Action< int, string > _progressCallback;

		[ImportingConstructor]
		public DevicePackageGenerator( ILorveZaDeviceTypeIdentificationHelper lorveZaDeviceTypeIdentificationHelper, IDataContractHelper dataContractHelper )
		{
			_dataContractHelper = dataContractHelper;
			_lorveZaDeviceTypeIdentificationHelper = lorveZaDeviceTypeIdentificationHelper;
		}

		public DevicePackage CreateDevicePackage( PackageUploadContext packageUploadContext, string devicePackagePath,
		                                          Action< int, string > progressCallback )
		{
			_progressCallback = progressCallback;
			_packageUploadContext = packageUploadContext;

			_progressCallback( 1, string.Format( CultureInfo.InvariantCulture, "Creating package:" ) );
			_progressCallback( 2, string.Format( CultureInfo.InvariantCulture, "Setup Directory: {0}",
			                                     _packageUploadContext.MainPackageDirectory ) );
			_progressCallback( 3, string.Format( CultureInfo.InvariantCulture, "Installed device Types: {0} device types foud",
			                                     _packageUploadContext.DeviceTypeInfoEntries.Count() ) );

			var packageGuid = Guid.NewGuid();

			_progressCallback( 5, string.Format( CultureInfo.InvariantCulture, "Creating zip file ..." ) );
			
			// The zip is written to devicePackagePath first. The hash below is computed from the
			// source files on disk, not from the zip.
			var archivedInfo = new ArchiveService().ArchiveDevicePackage( devicePackagePath, _packageUploadContext.MainPackageDirectory,
			                                                              _packageUploadContext.AdditionalFiles,
			                                                              _packageUploadContext.ExecutableSetupPath );
			// Additional files are passed by full path. BuildHashCode normalizes them again and
			// sorts them so the hash does not depend on list order.
			var uploadHashCode = BuildHashCode( _packageUploadContext.MainPackageDirectory , _packageUploadContext.AdditionalFiles.Select(file => file.FullName).ToList());


			var devicePackage = CreateDevicePackage( packageGuid, archivedInfo, uploadHashCode,
			                                         _packageUploadContext.DeviceTypeInfoEntries );
			var uploadPackageFileInfo = new FileInfo( devicePackagePath );
			// The ArchiveInfo built in the private CreateDevicePackage does not copy a size from
			// the archiving result. The size is therefore read here from the zip just written.
			devicePackage.ArchiveInfo.FileSize = uploadPackageFileInfo.Length;

			_progressCallback( 29, string.Format( CultureInfo.InvariantCulture, "Package succesfully created in {0}", devicePackagePath ) );

			return devicePackage;
		}

		private DevicePackage CreateDevicePackage( Guid packageGuid, ArchiveInfo archivedInfo, byte[] uploadHashCode,
		                                           IList< IDeviceTypeInfoEntry > deviceTypeInfoEntries )
		{
			var result = new DevicePackage
			             	{
			             		Id = packageGuid,
			             		Name = _packageUploadContext.PackageName,
			             		ArchiveInfo = new ArchiveInfo
			             		              	{
			             		              		Files = archivedInfo.Files,
			             		              		AdditionalFiles =archivedInfo.AdditionalFiles,
			             		              		Hash = uploadHashCode,
			             		              		SetupExecutable = archivedInfo.SetupExecutable,
			             		              		Notes = _packageUploadContext.PackageNotes
			             		              	},
			             		DeviceTypes = new List< DeviceType >(),
			             		Technology = new TechnologyInfo().Technology
			             	};

			// Integer step per device type. For example, 4 entries give 60 / 4 = 15, so the
			// entries report 15, 30, 45 and 60. With more than 60 entries the step is 0 and every
			// entry reports 0.
			var progressInterval = 60 / deviceTypeInfoEntries.Count();
			var count = 1;
			foreach ( var deviceTypeInfoEntry in deviceTypeInfoEntries )
			{
				var deviceType = CreateDeviceType( deviceTypeInfoEntry );
				var progress = count * progressInterval;
				
				// The FDT version is parsed separately for each check. A major version of 1 gets
				// the FDT 1.2.x extension, which carries the DTM info, classification,
				// identification XML and device id.
				if(new MelmeNix.Runtime.FDTVersion(deviceTypeInfoEntry.FdtVersion).Major==1)
				{
					_progressCallback( progress, string.Format( CultureInfo.InvariantCulture, "Creating Device Type Manifest: {0}", deviceTypeInfoEntry.Name ) );

					var fdt12XSpecificExtension = CreateFdt12XSpecificExtension( deviceTypeInfoEntry );

					deviceType.TechnologySpecificExtension = fdt12XSpecificExtension;
				}

				
				if(new MelmeNix.Runtime.FDTVersion(deviceTypeInfoEntry.FdtVersion).Major==2)
				{
					_progressCallback( progress, string.Format( CultureInfo.InvariantCulture, "Creating Device Type Manifest: {0}", deviceTypeInfoEntry.Name ) );
					
					var fdt2SpecificExtension =CreateFdt2SpecificExtension( deviceTypeInfoEntry );

					deviceType.TechnologySpecificExtension = fdt2SpecificExtension;
				}

				count++;
				// Device types are added in the same order as the input entries.
				result.DeviceTypes.Add( deviceType );
			}

			return result;
		}

		private DeviceType CreateDeviceType( IDeviceTypeInfoEntry deviceTypeInfoEntry )
		{
			// A new Guid is generated on every call, so the same installed device type gets a
			// different Id in each package.
			return new DeviceType
			       	{
			       		Id = Guid.NewGuid(),
			       		Category = MapCategory( deviceTypeInfoEntry.DTMType ),
			       		Name = deviceTypeInfoEntry.Name,
			       		Vendor = deviceTypeInfoEntry.Vendor.Name,
			       		Version = deviceTypeInfoEntry.Version,
						Protocols = MapProtocolInfos( deviceTypeInfoEntry ),
			       		ExtendedInfo = GetDeviceInfo( deviceTypeInfoEntry )
			       	};
		}

		private Fdt2SpecificExtension CreateFdt2SpecificExtension( IDeviceTypeInfoEntry deviceTypeInfoEntry )
		{
			throw new NotImplementedException();
		}

		private Fdt12xSpecificExtension CreateFdt12XSpecificExtension( IDeviceTypeInfoEntry deviceTypeInfoEntry )
		{
			var dtmInfoEntry = deviceTypeInfoEntry.DTM;

			// Only FDT 1 DTM entries expose a ProgId; any other DTM info type yields an empty
			// string. The same value is stored both in DtmInfo and on the extension itself.
			string progId = (dtmInfoEntry as IDtmInfoEntryFdt1)?.ProgId ?? string.Empty;

			var fdt12XSpecificExtension = new Fdt12xSpecificExtension
			{
				DtmInfo = new Fdt12xDtmInfo
				{
					Name = dtmInfoEntry.Name,
					Vendor = dtmInfoEntry.Vendor.Name,
					FdtVersion = dtmInfoEntry.FdtVersion.ToString(),
					Version = dtmInfoEntry.Version,
					Date = dtmInfoEntry.Date,
					ProgId = progId,
				},
				Classifications = MapClassifications(deviceTypeInfoEntry.Classifications),
				DeviceIdentificationXmls = MapDeviceIdentifications(deviceTypeInfoEntry.DeviceIdentifications),
				DeviceTypeXml = deviceTypeInfoEntry.FDTXml,
				DeviceId = _lorveZaDeviceTypeIdentificationHelper.GenerateDeviceTypeId(deviceTypeInfoEntry),
				ProgId = progId,
			};

			return fdt12XSpecificExtension;
		}



		/// <summary>
		/// Merges required protocols first, then supported ones, keeping only the first occurrence
		/// of each ProtocolId. That first occurrence's Name wins. For example, required [A] and
		/// supported [A, B] give [A (name from required), B].
		/// </summary>
		private List< Protocol > MapProtocolInfos( IDeviceTypeInfoEntry deviceTypeInfoEntry )
		{
			var result = new List< Protocol >();
			foreach ( var protocol in deviceTypeInfoEntry.RequiredProtocols )
			{
				if ( result.All( it => it.Id != protocol.ProtocolId ) )
				{
					result.Add( new Protocol { Id = protocol.ProtocolId, Name = protocol.Name} );
				}
			}
			foreach ( var protocol in deviceTypeInfoEntry.SupportedProtocols )
			{
				if ( result.All( it => it.Id != protocol.ProtocolId ) )
				{
					result.Add( new Protocol {Id = protocol.ProtocolId, Name = protocol.Name} );
				}
			}
			return result;
		}


		private string GetDeviceInfo( IDeviceTypeInfoEntry entry )
		{
			if ( new MelmeNix.Runtime.FDTVersion(entry.FdtVersion).Major == 1 )
			{
				return GetInfoFromXml(entry.FDTXml);
			}
			else
			{
				throw new NotImplementedException();
			}
		}

		/// <summary>
		/// Parses the FDT XML and takes the first element whose qualified tag name is exactly
		/// "fdt:DtmDeviceType". It returns that element's deviceTypeInformation attribute, or an
		/// empty string when the attribute is absent.
		/// </summary>
		private string GetInfoFromXml( string xmlDeviceTypeInfo )
		{
			var xDocument = new XmlDocument();
			xDocument.LoadXml( xmlDeviceTypeInfo );
			var attributes = xDocument.GetElementsByTagName( "fdt:DtmDeviceType" )[0].Attributes;
			if ( attributes != null )
			{
				if ( attributes["deviceTypeInformation"] != null )
				{
					return attributes["deviceTypeInformation"].Value;
				}
				return string.Empty;
			}
			return string.Empty;
		}

		/// <summary>
		/// Keeps one raw FdtXml string per identification, in input order, without removing
		/// duplicates.
		/// </summary>
		private List< string > MapDeviceIdentifications( IEnumerable< IDeviceIdentificationEntry > deviceIdentifications )
		{
			var result = new List<string>();
			foreach ( var deviceIdentification in deviceIdentifications )
			{
				result.Add(deviceIdentification.FdtXml);
			}

			return result;
		}

		/// <summary>
		/// Returns Unknown for an empty list. Normally the first classification is mapped. When
		/// there are at least two and the first contains "DtmSpecific", the second is mapped
		/// instead. For example, ["DtmSpecific…", "X"] maps "X", while a single "DtmSpecific…"
		/// entry is mapped as it is.
		/// </summary>
		private DeviceClassification MapClassifications( IEnumerable< IDeviceClassificationEntry > deviceClassificationEntries )
		{
			var deviceClassifications = deviceClassificationEntries.ToList();
			if(deviceClassifications.Count==0)
			{
				return DeviceClassification.Unknown;
			}
			if ( deviceClassifications.Count > 1 && deviceClassifications[0].Classification.Contains( "DtmSpecific" ) )
			{
				return FdtDeviceClassification2NeutralDeviceClassificationMapping.GetNeutralDeviceClassification(deviceClassifications[1].Classification);
			}
			return FdtDeviceClassification2NeutralDeviceClassificationMapping.GetNeutralDeviceClassification(deviceClassifications[0].Classification);
		}

		/// <summary>
		/// DeviceOrGateway, FieldBus, Accessory and NetworkSubnetwork all become Device. Only
		/// Gateway and HostSubnetwork keep their own category, and any other value stays Unknown.
		/// </summary>
		private DeviceCategory MapCategory( DtmCategory dtmType )
		{
			DeviceCategory category= DeviceCategory.Unknown;
			switch ( dtmType )
			{
				case DtmCategory.DeviceOrGateway:
					category = DeviceCategory.Device;
					break;
				case DtmCategory.HostSubnetwork:
					category = DeviceCategory.HostSubNetwork;
					break;
				case DtmCategory.FieldBus:
					category = DeviceCategory.Device;
					break;
				case DtmCategory.Accessory:
					category = DeviceCategory.Device;
					break;
				case DtmCategory.Gateway:
					category = DeviceCategory.Gateway;
					break;
				case DtmCategory.NetworkSubnetwork:
					category = DeviceCategory.Device;
					break;
			}
			return category;
		}

		/// <summary>
		/// Hashes the raw bytes of all files as one continuous stream with no separators. Only file
		/// contents and their order affect the result; names do not.
		/// </summary>
		private byte[] BuildHashCode( string setupRootFolder, IList<string> additionalFiles )
		{
			_progressCallback( 0, string.Format( CultureInfo.InvariantCulture, "Computing hash code ..." ) );
			
			var md5 = MD5.Create();
			// A single 1 MiB buffer is reused for every file. The TransformBlock output arguments
			// point back at the same buffer, since only the running hash is kept.
			var buffer = new byte[1024 * 1024];
			// Files are sorted by path relative to the root, i.e. with every occurrence of the
			// root string removed, so the hash does not depend on directory enumeration order.
			// GetFiles returns distinct paths, so ToDictionary sees no duplicate keys.
			foreach ( var filenamePair in Directory.GetFiles( setupRootFolder, "*", SearchOption.AllDirectories ).ToDictionary( file => file, file => file.Replace( setupRootFolder, string.Empty ) ).OrderBy( item => item.Value ) )
            {
				_progressCallback( 10, string.Format( CultureInfo.InvariantCulture, "  ... {0}", filenamePair.Value ) );
                using ( var fileStream = new FileStream( filenamePair.Key, FileMode.Open, FileAccess.Read ) )
                {
                    // Reads until the position reaches the length, feeding exactly the count
                    // returned by each Read into the hash.
                    while ( fileStream.Position < fileStream.Length )
                    {
                        var count = fileStream.Read( buffer, 0, buffer.Length );
                        md5.TransformBlock( buffer, 0, count, buffer, 0 );
                    }
                }
            }

			
	        // A null or empty list skips this second pass, and the hash then covers only the setup
	        // folder.
	        if(additionalFiles!=null && additionalFiles.Any())
	        {
		        // Additional files are ordered by their full path, so the order, and with it the
		        // resulting hash, stays the same from run to run.
		        foreach ( var filePath in additionalFiles.Select(file => new FileInfo(file).FullName).OrderBy( path => path, StringComparer.Ordinal ) )
		        {
			        _progressCallback( 15, string.Format( CultureInfo.InvariantCulture, "  ... {0}", filePath ) );
			        using ( var fileStream = new FileStream( filePath, FileMode.Open, FileAccess.Read ) )
			        {
				        while ( fileStream.Position < fileStream.Length )
				        {
					        var count = fileStream.Read( buffer, 0, buffer.Length );
					        md5.TransformBlock( buffer, 0, count, buffer, 0 );
				        }
			        }
		        }
	        }
			// Finishing with a zero-length final block closes the MD5 computation. md5.Hash is
			// only available after this call and is 16 bytes long.
			md5.TransformFinalBlock( buffer, 0, 0 );
			return md5.Hash;
		}
	}
}
