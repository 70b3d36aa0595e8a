/*
 * Opens a DTM proxy for a project node or a list item, and for items that are IFdt2DTMListItem it
 * blocks until they report a running state before returning the proxy. The node overload checks
 * its argument and passes the node's ListItem to the list-item overload. The exception service is
 * looked up only when an EnvironmentBrokenException is caught; that exception is reported and then
 * the whole process is terminated.
 */
using System;
using System.ComponentModel.Composition;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Exceptions;
using ServiceLocator = CommonServiceLocator.ServiceLocator;

namespace MelmeNix.Application.FoundationObjects.Service
{
	[Export(typeof(IDtmProxyService))]
	public class DtmProxyService : IDtmProxyService
	{
		IExceptionService _exceptionService;
		IExceptionService ExceptionService
		{
			get
			{
				// Resolved from the service locator on first access and cached in the field, so
				// the lookup happens only once an EnvironmentBrokenException is actually caught.
				return _exceptionService ?? (_exceptionService = ServiceLocator.Current.GetInstance<IExceptionService>());
			}
		}
		public IDTMProxy OpenDtm(IProjectNode node)
		{
			if (node == null || node.ListItem == null)
			{
				throw new ArgumentNullException("The argument is null");
			}
			return OpenDtm(node.ListItem);
		}
		public IDTMProxy OpenDtm(IDTMListItem listItem)
		{
			if (listItem == null)
			{
				throw new ArgumentNullException("The argument is null");
			}
			try
			{
				IDTMProxy dtmProxy = listItem.OpenDTM();

				// The proxy is opened before this wait, so the caller gets the proxy only after an
				// IFdt2DTMListItem has reached its running state; other list items return at once.
				var fdt2DTMListItem = listItem as IFdt2DTMListItem;
				if (fdt2DTMListItem != null)
				{
					fdt2DTMListItem.WaitForRunningState();
				}
				return dtmProxy;
			}
			catch (EnvironmentBrokenException ex)
			{
				ExceptionService.HandleException(ex);
				// Environment.Exit does not return, so callers never see the null below.
				Environment.Exit(-1);
				return null;
			}
		}
	}
}
