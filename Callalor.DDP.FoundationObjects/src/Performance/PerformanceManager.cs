using System;
using System.IO;
using System.Diagnostics;
using System.Globalization;
using System.Collections;
using System.Management;
using System.Reflection;
using Callalor.DDP.BaseUtils.CommandLineHelper;


namespace Callalor.DDP.FoundationObjects.Performance
{
	public class PerformanceManager
	{		
		#region PerformanceManager Members
			
		#region Initialize

        private static readonly ServicesCreationManager<PerformanceManager>
                                                    _serviceCreationManager =
                                                    new ServicesCreationManager<PerformanceManager>();

        private readonly ArrayList _filters = new ArrayList();
				
		#region File Variables

        private string _logFilePath = "DDP.FoundationObjects.PerformanceManager.txt";

        private readonly Hashtable _runningWatches = new Hashtable();

        internal static bool InitComplete
        {
            get
            {
                if(!StaticObjectsPool.IsVariableRegistered("Callalor.DDP.FoundationObjects.Performance.InitComplete"))
                {
                    StaticObjectsPool.RegisterStaticObject("Callalor.DDP.FoundationObjects.Performance.InitComplete", false);
                }
                return (bool) (StaticObjectsPool.GetValue("Callalor.DDP.FoundationObjects.Performance.InitComplete"));
            }
            set
            {
                if (!StaticObjectsPool.IsVariableRegistered("Callalor.DDP.FoundationObjects.Performance.InitComplete"))
                {
                    StaticObjectsPool.RegisterStaticObject("Callalor.DDP.FoundationObjects.Performance.InitComplete", false);
                }
                StaticObjectsPool.SetValue("Callalor.DDP.FoundationObjects.Performance.InitComplete", value);
            }
        }

        private long _lastKey;
        private StreamWriter _writer;
        
        public static bool IsInitialized
        {
            get { return InitComplete; }
        }

		#endregion
		
		#region Log system info members
		
		private static string GetProcessorName()
		{
		  try
		  {
			  ManagementClass mc = new ManagementClass("Win32_Processor");
			  ManagementObjectCollection moc = mc.GetInstances();
				
			  foreach (ManagementObject mo in moc)
				  return mo["Name"].ToString();
		  }
		  catch{}
		  return "Unknown";
		}

		private static string GetProcessorSpeed()
		{
		  try
		  {
			  ManagementClass mc = new ManagementClass("Win32_Processor");
			  ManagementObjectCollection moc = mc.GetInstances();
				
			  foreach (ManagementObject mo in moc)
				  return mo["CurrentClockSpeed"] + " MHz";
		  }
		  catch{}
		  return "Unknown";
		}

		private static string GetPhysicalMemory()
		{
		  try
		  {
			  ManagementClass mc = new ManagementClass("Win32_PhysicalMemory"); 
			  ManagementObjectCollection moc = mc.GetInstances();
			  long bytes = 0;
			  foreach(ManagementObject mo in moc)
				  bytes += Convert.ToInt64(mo["Capacity"]);
				    
			  bytes = bytes / 1048576;
			  return bytes + " MB";
		  }
		  catch{}
		  return "Unknown";
		}
		#endregion

		public void Initialize(string fileName)
		{
			_logFilePath = fileName;
            Initialize();
		}

        public void Initialize()
        {
            try
            {
                bool active = false;
                string comment = string.Empty;

                CommandLineHelper helper = CommandLineHelper.GetInstance();
                string performanceArg = helper.GetCommandArg("Performance", true);

                if (performanceArg != null && performanceArg != string.Empty)
                {
                    active = true;
                    comment = performanceArg;
                }

                if (active == false)
                    return;

                if (InitComplete == true)
                    return;

                _writer = new StreamWriter(_logFilePath, false);
                _writer.AutoFlush = true;
                _writer.WriteLine("PerformanceManager; Comment;" + comment + "; ; 0");

                InitComplete = true;
            }
            catch
            {
                _writer = null;
                InitComplete = false;
            }
        }

		#region LogSystemInfo
        private void LogSystemInfo()
		{
			if(_writer == null)
				return;

			string buildType = "Release";
#if DEBUG
            buildType = "Debug";
#endif
            string version = Assembly.GetCallingAssembly().GetName().Version.ToString();
            string fullDateTime = System.DateTime.Now.ToShortDateString() + " " + System.DateTime.Now.ToShortTimeString();
			string machineName = System.Environment.MachineName;
			string userName = System.Environment.UserName;
			string cpuSpeed = GetProcessorSpeed();
			string cpuType = GetProcessorName();
			string ram = GetPhysicalMemory();
			string os = System.Environment.OSVersion.ToString();

			_writer.WriteLine("PerformanceManager; Date and Time;" + fullDateTime + "; ; 0");
			_writer.WriteLine("PerformanceManager; Build;" + buildType + "; ; 0");
            _writer.WriteLine("PerformanceManager; Version of FoundationObjects Assembly;" + version + "; ; 0");
			_writer.WriteLine("PerformanceManager; Machine Name;" + machineName + "; ; 0");
			_writer.WriteLine("PerformanceManager; User Name;" + userName + "; ; 0");
			_writer.WriteLine("PerformanceManager; Operating System;" + os + "; ; 0");
			_writer.WriteLine("PerformanceManager; CPU Type;" + cpuType + "; ; 0");
			_writer.WriteLine("PerformanceManager; CPU Speed;" + cpuSpeed + "; ; 0");
			_writer.WriteLine("PerformanceManager; Physical Memory;" + ram + "; ; 0");

		}
		#endregion
		
		public void Close()
		{			
			if(_writer != null)
			{
				_writer.WriteLine("Closing Performance Manager--> Active Watches Remaining --> " + _runningWatches.Count);
				StopRemainingWatches();

				LogSystemInfo();
				_writer.Close();
				_writer = null;
			}

            InitComplete = false;
		}

        public static PerformanceManager GetInstance()
        {
            return _serviceCreationManager.GetServiceInstance();
        }

        public static PerformanceManager GetInstance(string guid)
        {
            return _serviceCreationManager.GetServiceInstance(guid);
        }

        public static void RemoveInstance(string guid)
        {
            _serviceCreationManager.RemoveInstance(guid);
        }
        #endregion
		
        // add a filter in the file list this is used to ignore the perf log of some component
		public void AddFilter(string baseId)
		{
			_filters.Add(baseId);
		}

        // Internal
        private bool CheckFilter(string baseId)
		{
			foreach(string id in _filters)
			{
				if(id.StartsWith(baseId))
				{
					return true;
				}
			}
			return false;
		}

        /// <summary>
        /// start : called by the component to count elapsed time
        /// </summary>
        /// <param name="baseId"></param>
        /// <param name="subId"></param>
        /// <param name="subId2"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public long Start(string baseId, string subId, string subId2 ,  string info)
        {
			if(_writer == null)
				return 0;

            Entry entry = new Entry();
            entry._watch = new Stopwatch();
            entry._watch.Start();
            entry._baseId = baseId;
            entry._subId = subId;
            entry._subId2 = subId2;
            entry._info = info;
            entry._key = _lastKey++;
            _runningWatches.Add(entry._key,entry);
            return entry._key;
        }

        /// <summary>
        /// Stop : to stop watch and log info blocally
        /// </summary>
        /// <param name="key"></param>
        public void Stop(long key)
        {
			if(_writer == null)
				return;

            if(_runningWatches.ContainsKey(key))
            {
                Entry entry =(Entry) _runningWatches[key];

                //  check filter
                if (!CheckFilter(entry._baseId))
                {
                    entry._watch.Stop();

                    long timeE = entry._watch.ElapsedMilliseconds;

                    _writer.Write(entry._baseId + ";");
                    _writer.Write(entry._subId + ";");
                    _writer.Write(entry._subId2 + ";");
                    _writer.Write(entry._info + ";");
                    string runningTime = timeE.ToString(CultureInfo.CreateSpecificCulture("en-GB"));
                    _writer.WriteLine(runningTime);

                }
                _runningWatches.Remove(key);
            }
        }

        // send to log file : this for a custom usage (not ysed by coponents)
        public void WriteToOutput(string baseId, string subId, string subId2, string info, double time)
		{
			if(_writer == null)
				return;

            _writer.Write(baseId + ";");
            _writer.Write(subId + ";");
            _writer.Write(subId2 + ";");
            _writer.Write(info + ";");
            string runningTime = time.ToString(CultureInfo.CreateSpecificCulture("en-GB"));
            _writer.WriteLine(runningTime);
        }

		#region Internal
        // Internal
        private void StopRemainingWatches()
        {
            foreach (DictionaryEntry value in _runningWatches)
            {
                Entry entry = (Entry)value.Value;
                entry._watch.Stop();
                long timeE = entry._watch.ElapsedMilliseconds;
                _writer.Write(entry._baseId + ";");
                _writer.Write(entry._subId + ";");
                _writer.Write(entry._subId2 + ";");
                _writer.Write(entry._info + ";");
                string runningTime = timeE.ToString(CultureInfo.CreateSpecificCulture("en-GB"));
                _writer.WriteLine(runningTime);

            }
        }

        #endregion

        #region Internal classes
        struct Entry
        {
            public string _baseId;
            public string _info;
            public long _key;
            public string _subId;
            public string _subId2;
            public Stopwatch _watch;
        }
        #endregion

		#endregion
		
	}
}
