/*
 * Extends the core service contract with one parameterless notification method.
 */
using Callalor.DDP.CoreServices;

namespace Callalor.DDP.InternalInterfaces
{
  public interface ITestAutomationCoreService : ICoreService
  {
    void OnDesktopReady();
  }
}
