using System;
using Callalor.DDP.CoreServices.SystemInfoService;

namespace Callalor.DDP.CoreServices.SystemInfoManager
{
	/// <summary>
	/// Base of the builders that collect one section of the system information: a builder tells
	/// how many steps its work takes, reports each step and stops when it is cancelled.
	/// </summary>
	public abstract class InfoBuilder
	{
		private uint _quantity;
		private uint _done;
		private volatile bool _cancelled;

		/// <summary>
		/// Raised at each step; a handler that sets Cancel stops the builder.
		/// </summary>
		public event ProgressStatusEventHandler ProgressStatus;

		/// <summary>
		/// Collects the information.
		/// </summary>
		/// <returns>false when the collection was cancelled</returns>
		public abstract bool GatherInformation();

		/// <summary>
		/// The collected information as text.
		/// </summary>
		public abstract string GetFormattedInfo();

		/// <summary>
		/// Stops the collection at its next step.
		/// </summary>
		public void CancelProgress()
		{
			_cancelled = true;
		}

		/// <summary>
		/// The part of the steps done, from 0 to 1.
		/// </summary>
		public float GetProgress()
		{
			if (_quantity == 0)
			{
				return 0;
			}
			return Math.Min(1f, (float)_done / _quantity);
		}

		/// <summary>
		/// Sets the number of steps the work takes and starts counting them again.
		/// </summary>
		protected void OnReportQuantity(uint quantity)
		{
			_quantity = quantity;
			_done = 0;
		}

		/// <summary>
		/// Counts one step and reports it.
		/// </summary>
		/// <returns>true when the collection is to stop</returns>
		protected bool OnProgressStatus()
		{
			_done++;
			ProgressStatusEventHandler handler = ProgressStatus;
			if (handler != null)
			{
				ProgressEventArgs args = new ProgressEventArgs(GetProgress(), SystemInfoSection.SystemInfoNone);
				handler(this, args);
				if (args.Cancel)
				{
					_cancelled = true;
				}
			}
			return _cancelled;
		}
	}
}
