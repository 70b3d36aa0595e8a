/*
 * Keeps a process-wide table of localized strings, images and icons keyed by token, saved in a
 * binary file next to a second file that records the last write time of each resource assembly
 * seen. The constructor loads both files under a named mutex. UpdateResourceAssembly checks an
 * assembly and its satellites for the current UI culture and language, and a new or changed
 * timestamp empties the table and deletes the items file. Serialize writes the table only when
 * dirty, and writes the assembly record only after the table write did not fail. Desktop must be
 * set before Path, because Path builds both file names from it when set.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Diagnostics;
using System.Drawing;
using Callalor.DDP.BaseUtils.CommandLineHelper;
using System.Collections.Generic;
using System.Text;
using System.Reflection;

namespace Callalor.DDP.FoundationObjects.Localization
{
	public class ResourceItemCache
	{
		/// <summary>
		/// Loads the saved cache at once, so the file names from Path must already be in place when
		/// an instance is created.
		/// </summary>
		internal ResourceItemCache()
		{
            Deserialize();
        }


		/// <summary>
		/// Records the file's full path with its last write time. Two cases empty the whole item
		/// table and delete the items file, so entries built from older resources are not reused: a
		/// path not seen before while no assembly change is pending, or a known path whose time
		/// differs.
		/// </summary>
		private void CheckSatelliteAssembly(FileSystemInfo assemblyInfo)
		{
            // Uses the same lock as AddObject and the getters, so a lookup never sees the table
            // half cleared.
            lock (_cacheHT.SyncRoot)
			{				
                if(!_assembliesCache.ContainsKey(assemblyInfo.FullName))
				{
                    _assembliesCache.Add(assemblyInfo.FullName, assemblyInfo.LastWriteTime);					
                    // Only the first new path clears the table. Later new paths are just recorded
                    // until Serialize saves the record and resets the flag.
                    if (!_assemblyCacheUpdated)
					{
						_dirty = true;
						_assemblyCacheUpdated = true;
						_cacheHT.Clear();
                        FileInfo fileInfo = new FileInfo(_fileName);
                        if (fileInfo.Exists)
                        {
                            fileInfo.Delete();
                        }
                    }
                }
				else
				{
					DateTime storedLastWriteTime = _assembliesCache[assemblyInfo.FullName];
					// Equal times leave the table untouched; any difference, newer or older,
					// invalidates it.
					if(assemblyInfo.LastWriteTime != storedLastWriteTime)
					{
                        _assembliesCache[assemblyInfo.FullName] = assemblyInfo.LastWriteTime;
						_assemblyCacheUpdated = true;
						_cacheHT.Clear();
                        FileInfo fileInfo = new FileInfo(_fileName);
                        if (fileInfo.Exists)
						{
                            fileInfo.Delete();
						}
					}
				}
			}
		}

		private bool _dirty;
		/// <summary>
		/// Write-only; lets other code in the assembly force or suppress the next table write.
		/// </summary>
		internal bool Dirty
		{
			set { _dirty = value; }
		}

		/// <summary>
		/// Builds both file names by putting the desktop name in front of the fixed names and
		/// combining the result with the given folder, which is created if missing. For example,
		/// desktop "Main" and folder "cache" give cache\MainResourceItemsCache.bin and
		/// cache\MainAssembliesData.bin.
		/// </summary>
		public static string Path
		{
			set 
			{
				// An empty prefix is refused because the file names and the mutex name are built
				// from it.
				if (_desktop.Length == 0)
				{
					throw new ArgumentException("The type of the Desktop is not defined. You have to set the Desktop property.");
				}
				if (string.IsNullOrEmpty(value))
				{
					throw new ArgumentException("The path can not be null or empty.");
				}
				if(!Directory.Exists(value))
				{
					Directory.CreateDirectory(value);
				}
				
				StringBuilder assembliesDataFileNameBuilder = new StringBuilder( _desktop);
				assembliesDataFileNameBuilder.Append( ResourceItemCache.FILE_NAME_ASSEMBLIES_DATA );
				_fileNameAssembliesData = System.IO.Path.Combine(value, assembliesDataFileNameBuilder.ToString());

				StringBuilder fileNameBuilder = new StringBuilder();
				fileNameBuilder.Append(_desktop);
				fileNameBuilder.Append(ResourceItemCache.FILE_NAME);
                _fileName = System.IO.Path.Combine(value, fileNameBuilder.ToString());
			}
		}

		/// <summary>
		/// The mutex name reads this value on every call, but the file names take it only when Path
		/// is set. Changing it later therefore moves the mutex without moving the files.
		/// </summary>
		public static string Desktop
		{
			set { _desktop = value; }
		}
			
		/// <summary>
		/// Checks up to three files in this order: the satellite in the folder named after the full
		/// UI culture (assembly X.dll under de-CH gives de-CH\X.resources.dll), the one in the
		/// two-letter language folder (de\X.resources.dll), then the assembly itself. Missing
		/// satellites are skipped; a null assembly, or one whose file is absent, does nothing.
		/// </summary>
		public void UpdateResourceAssembly(Assembly assembly)
		{
            if(assembly == null)
            {
                return;
            }
            FileInfo fileInfo = new FileInfo(assembly.Location);
			if(fileInfo.Exists)
			{
				StringBuilder newFileName = new StringBuilder(System.IO.Path.GetFileNameWithoutExtension(fileInfo.Name)); 
				newFileName.Append(".resources.dll");

				DirectoryInfo  assemblyDirectory  = fileInfo.Directory;
				
				string fileDirectory = System.IO.Path.Combine(assemblyDirectory.FullName, Thread.CurrentThread.CurrentUICulture.Name);
				string newFilePath = System.IO.Path.Combine(fileDirectory,newFileName.ToString());
				FileInfo resourceFileInfo = new FileInfo(newFilePath);
                if (resourceFileInfo.Exists)
                {
                    CheckSatelliteAssembly(resourceFileInfo);
                }

                fileDirectory = System.IO.Path.Combine(assemblyDirectory.FullName, Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName);
                newFilePath = System.IO.Path.Combine(fileDirectory, newFileName.ToString());
                FileInfo languageResourceFileInfo = new FileInfo(newFilePath);
                if (languageResourceFileInfo.Exists)
                {
                    CheckSatelliteAssembly(languageResourceFileInfo);
                }

				// Because the main assembly is checked too, rebuilding it also invalidates the
				// cached items.
				CheckSatelliteAssembly(fileInfo);
			}
		}

		/// <summary>
		/// Null or empty tokens are ignored; Hashtable.Add throws ArgumentException if the token is
		/// already stored.
		/// </summary>
		internal static void AddObject(string token, object value)
		{
			if(string.IsNullOrEmpty(token))
			{
				return;
			}
			lock (_cacheHT.SyncRoot)
			{
				_cacheHT.Add(token, value);
			}
		}

		/// <summary>
		/// Returns true with the stored value when the token exists, otherwise false and null. A
		/// token holding an image or icon makes the cast throw InvalidCastException, and a null
		/// token makes ContainsKey throw ArgumentNullException.
		/// </summary>
		internal static bool GetString(string token, out string value)
		{
			bool result = false;
			value = null;
			
			lock (_cacheHT.SyncRoot)
			{
				if(_cacheHT.ContainsKey(token))
				{
					value = (string)_cacheHT[token];
					result = true;
				}
			}
			return result;
		}

		internal static bool GetImage(string token, out Image value)
		{
			bool result = false;
			value = null;
			
			lock (_cacheHT.SyncRoot)
			{
				if(_cacheHT.ContainsKey(token))
				{
					value = (Image)_cacheHT[token];
					result = true;
				}
			}
			return result;
		}

		internal static bool GetIcon(string token, out Icon value)
		{
			bool result = false;
			value = null;
			lock (_cacheHT.SyncRoot)
			{
				if(_cacheHT.ContainsKey(token))
				{
					value = (Icon)_cacheHT[token];
					result = true;
				}
			}
			return result;
		}

		/// <summary>
		/// Runs under the cross-process mutex. The DeleteResourcesCacheFile switch on the command
		/// line deletes both files and loads nothing. Otherwise the assembly record, if present,
		/// and the item table are read through the binder that limits the allowed types. Any
		/// failure deletes both files and empties both tables, and the mutex is released in every
		/// case.
		/// </summary>
		private void Deserialize()
        {
            Mutex mutex = null;
            try
            {
				// Synchronize File access
                mutex = SynchronizeFileAccess();
				FileInfo    fileInfo = new FileInfo(_fileName);
                FileInfo assemblyCacheFileInfo = new FileInfo(_fileNameAssembliesData);

                CommandLineHelper clHelper = CommandLineHelper.GetInstance();
                if ((clHelper != null) && (clHelper.ContainsCommandArg("DeleteResourcesCacheFile", true)))
                {
                    if (fileInfo.Exists)
                    {
                        fileInfo.Delete();
                    }
                    if (assemblyCacheFileInfo.Exists)
                    {
                        assemblyCacheFileInfo.Delete();
                    }
                    return;
                }
                
				// With no items file the assembly record stays empty too, so every assembly then
				// counts as new.
				if(fileInfo.Exists == false)
					return;
				
                lock (_cacheHT.SyncRoot)
                {
                    if (assemblyCacheFileInfo.Exists)
                    {
                        using (FileStream dictFs = new FileStream(_fileNameAssembliesData, FileMode.Open))
                        {
                            IFormatter formatterDictionary = new BinaryFormatter();
                            formatterDictionary.Binder = new CacheSerializationBinder();
                            _assembliesCache = (Dictionary<string, DateTime>)formatterDictionary.Deserialize(dictFs);
                        }
                    }

                    using (FileStream fs = new FileStream(_fileName, FileMode.Open))
                    {
                        IFormatter formatter = new BinaryFormatter();
                        formatter.Binder = new CacheSerializationBinder();
                        _cacheHT = (Hashtable)formatter.Deserialize(fs);
                    }
                } 
            }
            catch(System.Exception)
            {
                // We erase any corrupted or invalid file
                FileInfo fileInfo = new FileInfo(_fileName);
                FileInfo assemblyCacheFileInfo = new FileInfo(_fileNameAssembliesData);
                if (fileInfo.Exists)
                {
                    fileInfo.Delete();
                }
                if (assemblyCacheFileInfo.Exists)
                {
                    assemblyCacheFileInfo.Delete();
                }
                _assembliesCache.Clear();
                _cacheHT.Clear();
            }
            finally
            {
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }
        }
 
		/// <summary>
		/// Deletes any existing file and writes a fresh one. A failure is traced and returned as
		/// false instead of being thrown.
		/// </summary>
		private static bool SerializeDictionary(string fileName, object dictionary)
        {  
            try
            {
				FileInfo    fileInfo = new FileInfo(fileName);
				if(fileInfo.Exists)
				{
					fileInfo.Delete();
				}

                BinaryFormatter bf = new BinaryFormatter();
                using (FileStream fs = new FileStream(fileName, FileMode.Create))
				{
                    bf.Serialize(fs, dictionary);
				}
            }
			catch(System.Exception ex)
			{
				Trace.WriteLine("The Serialisation of the file" + fileName + " was not succesfully");
				Trace.WriteLine("The following Exception was thrown:");
				Trace.WriteLine(ex.Message);
				return false;
			}
			return true;
        }
 
        /// <summary>
        /// Clears the dirty flag even when the table write failed. The assembly record is written
        /// only if that write succeeded or was not needed; otherwise its flag stays set and the
        /// record is retried on the next call.
        /// </summary>
        internal void Serialize()
        {
			Mutex mutex = null;
            try
            {
				// Synchronize File access
				mutex = SynchronizeFileAccess();
				bool serializeResult = true;
                lock (_cacheHT.SyncRoot)
                {
                    if (_dirty)
                    {
                        serializeResult = SerializeDictionary(_fileName, _cacheHT);
                    }
                    _dirty = false;
                    if (_assemblyCacheUpdated)
                    {
                        // This keeps the saved timestamps from being written beside an items file
                        // that failed to save.
                        if (serializeResult)
                        {
                            SerializeDictionary(_fileNameAssembliesData, _assembliesCache);
                            _assemblyCacheUpdated = false;
                        }
                    }
                }
            }
        	finally
            {
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }
		}
		
 
        /// <summary>
        /// Opens or creates the named system mutex "&lt;desktop&gt;ResourceItemCacheMutex" and asks
        /// for initial ownership. If the mutex already existed, the caller does not own it yet and
        /// blocks in WaitOne until the holder releases it. Callers release it in a finally block.
        /// </summary>
        private static Mutex SynchronizeFileAccess()
        {
            bool mutexFree;
			StringBuilder mutexNameBuilder = new StringBuilder( _desktop);
			mutexNameBuilder.Append( "ResourceItemCacheMutex");
			Mutex mutex = new Mutex(true, mutexNameBuilder.ToString(), out mutexFree);
			if(!mutexFree)
			{
				mutex.WaitOne();
			}
			return mutex;
        }

        // Restricts the cache files to the types the cache stores
        private sealed class CacheSerializationBinder : SerializationBinder
        {
            /// <summary>
            /// Names are matched by ordinal prefix. Generic names include their type arguments, so
            /// only the forms whose first type argument is string pass.
            /// </summary>
            private static readonly string[] AllowedTypePrefixes = new string[]
            {
                "System.Collections.Hashtable",
                "System.Collections.Generic.Dictionary`2[[System.String",
                "System.Collections.Generic.KeyValuePair`2[[System.String",
                "System.Collections.Generic.GenericEqualityComparer`1[[System.String",
                "System.Drawing.Bitmap",
                "System.Drawing.Icon",
                "System.Drawing.Imaging.Metafile",
                "System.String",
                "System.DateTime"
            };

            /// <summary>
            /// A type outside the list throws SerializationException, which Deserialize handles by
            /// deleting the files. An allowed name is resolved together with its assembly and
            /// throws if it cannot be loaded.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                foreach (string prefix in AllowedTypePrefixes)
                {
                    if (typeName.StartsWith(prefix, StringComparison.Ordinal))
                    {
                        return Type.GetType(typeName + ", " + assemblyName, true);
                    }
                }
                throw new SerializationException("Unexpected type in the resource cache: " + typeName);
            }
        }

		private static string _fileName = string.Empty;
        private static string _fileNameAssembliesData = string.Empty;

        /// <summary>
        /// Static, so every instance shares one table; Deserialize swaps in the loaded object.
        /// </summary>
        private static Hashtable _cacheHT = new Hashtable();
        private Dictionary<string, DateTime> _assembliesCache = new Dictionary<string, DateTime>();
		
        private const string FILE_NAME = "ResourceItemsCache.bin";
        private const string FILE_NAME_ASSEMBLIES_DATA = "AssembliesData.bin";
		/// <summary>
		/// Set when an assembly change empties the table, and cleared once Serialize has written
		/// the record.
		/// </summary>
		private static bool _assemblyCacheUpdated = false;

		private static string _desktop = string.Empty;
	}
}
