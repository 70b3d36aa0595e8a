/*
 * Contract a bootstrapper implements to start the application with plugin validation.
 */
using MelmeNix.Application.OEMInterfaces;

namespace MelmeNix.Application.BootstrapperInterfaces
{
  public interface ILauncher
  {
    void LaunchApp(string oemResourcesAssemblyName, IPluginsValidator pluginsValidator);
  }
}
