/*
 * Holds one channel scan's inputs (the proxies and request) and its outputs (the result and
 * Canceled), shared between the caller and ChannelScanAction.
 */
using System;
using MelmeNix.Runtime;

namespace MelmeNix.Application.Scanning.Actions
{
	class ScanActionEventArgs : EventArgs
	{
		public ICommChannelProxy CommChannelProxy { get; set; }
		public IDTMProxy DTMProxy { get; set; }
		public ScanRequestFdt1 ScanRequest { get; set; }
		public bool Canceled { get; set; }
		public IScanResult IScanResult { get; set; }
	}

}
