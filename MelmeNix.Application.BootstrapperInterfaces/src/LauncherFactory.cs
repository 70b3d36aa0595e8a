/*
 * Forwards launch requests to an ILauncher that is loaded by reflection from a bootstrapper
 * assembly in the application base directory on first use, then cached in a static field for later
 * calls.
 */
using MelmeNix.Application.OEMInterfaces;
using System;
using System.Reflection;

namespace MelmeNix.Application.BootstrapperInterfaces
{
  public class LauncherFactory
  {
    private static ILauncher _launcher;

    public static void LaunchApp(string oemResourceAssemblyName, IPluginsValidator pluginsValidator)
    {
      Launcher.LaunchApp(oemResourceAssemblyName, pluginsValidator);
    }

    private static ILauncher Launcher
    {
      get
      {
        if (_launcher != null)
        {
          return _launcher;
        }
        Assembly instance = Assembly.LoadFile(AppDomain.CurrentDomain.BaseDirectory + "MelmeNix.Application.Bootstrapper.dll");
        // Creation needs a public parameterless constructor on the named type.
        _launcher = Activator.CreateInstance(instance.GetType("MelmeNix.Application.Bootstrapper.FdtLauncher")) as ILauncher;
        return _launcher;
      }
    }
  }
}
