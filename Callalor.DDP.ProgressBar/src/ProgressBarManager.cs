/*
 * Owns named progress controllers as a registered service. The constructor registers the instance
 * with ServiceManager under ProgressBarService.guid, and GetInstance returns the instance held by
 * a static ServicesCreationManager. Creating rejects a name already in use. Destroying stops the
 * controller's threads, detaches its events, disposes its control and then drops the name.
 */
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.ProgressBar
{
	internal class ProgressBarManager : IProgressBarManager
	{
		private static readonly ServicesCreationManager<ProgressBarManager> _serviceCreationManager = 
			new ServicesCreationManager<ProgressBarManager>();

		private readonly ProgressBarControllerCollection _controllers = new ProgressBarControllerCollection();

		public ProgressBarManager()
		{
            InstantiateUtils.CanInstantiateObject(typeof(ServicesCreationManager<ProgressBarManager>), typeof(ProgressBarManager));
            ServiceManager.GetInstance().RegisterService(ProgressBarService.guid, this);
		}

		public static ProgressBarManager GetInstance()
		{
			return _serviceCreationManager.GetServiceInstance();
		}

		IProgressBar IProgressBarManager.CreateProgressControl(ProgressBarControlProperties properties, string name)
		{
			if (_controllers.Get(name) != null)
			{
				// Duplicate names throw before anything is created, so the existing controller
				// stays untouched.
				throw new DuplicateNameException("Error creating ProgressBar with the name: " + name);
			}

			// Null properties fall back to a default ProgressBarControlProperties.
			ProgressBarControlProperties nameProperties = properties ?? new ProgressBarControlProperties();
			ProgressBarController progressController = new ProgressBarController(nameProperties);
			_controllers.Add(name, progressController);


			return progressController;
		}

		IProgressBar IProgressBarManager.GetProgressControl(string name)
		{
		    IProgressBar result = _controllers.Get(name);
		    return result;
		}

		void IProgressBarManager.DestroyProgressControl(string name)
		{
			var pbc = _controllers.Get(name) as ProgressBarController;
			if (pbc != null)
			{
				pbc.UnregisterEvents();
				pbc.DestroyHandles();
			}
			// Runs even when no controller was found, and removing an absent name changes nothing.
			_controllers.Delete(name);
		}
	}
}
