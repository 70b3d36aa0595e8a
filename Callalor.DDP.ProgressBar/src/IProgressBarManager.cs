/*
 * Creates, looks up and destroys progress controls by unique name.
 */
namespace Callalor.DDP.ProgressBar
{
    
	public interface IProgressBarManager
	{
		IProgressBar CreateProgressControl(ProgressBarControlProperties properties, string name);
		IProgressBar GetProgressControl(string name);
		void DestroyProgressControl(string name);
	}
}
