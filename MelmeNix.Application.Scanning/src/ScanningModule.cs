/*
 * Declares the scanning assembly as a Prism module exported through MEF. Initialize is empty, so
 * loading the module runs no setup of its own.
 */
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using MelmeNix.Runtime;

namespace MelmeNix.Application.Scanning
{
  using System.ComponentModel.Composition;
  using System.Diagnostics.CodeAnalysis;
  using System.Windows;

  [ModuleExport(typeof(ScanningModule))]
  [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Instances will be created by Container at runtime.")]
  public class ScanningModule : IModule
  {
    #region Implementation of IModule

    public void Initialize()
    {
    }

    #endregion
  }
}
