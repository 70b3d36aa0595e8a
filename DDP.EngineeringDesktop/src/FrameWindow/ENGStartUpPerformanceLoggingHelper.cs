/*
 * Times the engineering desktop's start-up with the shared PerformanceManager. The constructor
 * initializes the manager and logs two intervals measured before this point. After that, a total
 * timer and a chain of detailed step timers run; each StartDetailed call closes the previous step,
 * so only one step is open at a time. Every method returns without effect when the manager is not
 * initialized.
 */
namespace Callalor.DDP.EngineeringDesktop.FrameWindow
{
	using Callalor.DDP.BaseUtils.Win32APIHelper;
	using Callalor.DDP.FoundationObjects.Performance;

	internal class ENGStartUpPerformanceLoggingHelper
	{
		// this member stores information about the performance of the detailed start up sequence
		private long _detailedStartUpPerformance = -1;

		// this member stores information about the performance of the whole start up sequence
		private long _totalStartUpPerformance = -1;

		/// <summary>
		/// Numbers the detailed steps. The constructor logs step #0 directly, so StartDetailed
		/// produces #1, #2 and so on.
		/// </summary>
		private int _label2 = 0;

		private readonly PerformanceManager _perfMgr;

		public ENGStartUpPerformanceLoggingHelper(long ddpMainTickCount, long ddpStartTickCount)
		{
			this._perfMgr = PerformanceManager.GetInstance();
			this._perfMgr.Initialize();

			// Write Time until this moment
			if (PerformanceManager.IsInitialized && ddpMainTickCount > 0 && ddpStartTickCount > 0)
			{
				long now = Win32APIHelper.GetTickCount();
				PerformanceManager.GetInstance().WriteToOutput("EngineeringDesktop", "StartUpSequence", "TimeSinceAppStart", "Until main()", ddpMainTickCount - ddpStartTickCount);
				PerformanceManager.GetInstance().WriteToOutput("EngineeringDesktop", "StartUpSequence", "#0", "Until Begin StartUpSequence (Form Load)", now - ddpMainTickCount);
			}
		}

	#region explicit methods for StartUpPerformanceLogging

		public void StopDetailed()
		{
			if (!PerformanceManager.IsInitialized)
			{
				return;
			}

			// A value of -1 marks no running timer, so repeated calls to StopDetailed have no
			// effect.
			if (this._detailedStartUpPerformance >= 0)
			{
				this._perfMgr.Stop(this._detailedStartUpPerformance);
				this._detailedStartUpPerformance = -1;
			}
		}

		public void StartDetailed(string label3)
		{
			if (!PerformanceManager.IsInitialized)
			{
				return;
			}

			this.StopDetailed();

			this._label2++;
			string label2 = "#" + this._label2;
			this._detailedStartUpPerformance = this._perfMgr.Start("EngineeringDesktop", "StartUpSequence", label2, label3);
		}

		public void StartTotal()
		{
			if (!PerformanceManager.IsInitialized)
			{
				return;
			}

			this._totalStartUpPerformance = PerformanceManager.GetInstance().Start("EngineeringDesktop", "StartUpSequence", "", "");
		}

		public void StopTotal()
		{
			if (!PerformanceManager.IsInitialized)
			{
				return;
			}

			if (this._totalStartUpPerformance >= 0)
			{
				this._perfMgr.Stop(this._totalStartUpPerformance);
				this._totalStartUpPerformance = -1;
			}
		}

	#endregion explicit methods for StartUpPerformanceLogging
	}
}
