/*
 * Drives DeviceCatalogueFilter through its toggle command and checks the DataFilter criteria,
 * evaluating them against DeviceCatalogue rows as a grid would. Interface doubles replace the add
 * command, a Service-role user, a cursor service that runs the given action at once, and user
 * settings that return null for every call. The last test flips the process-wide ReadOnlyHelper
 * singleton and restores it in finally.
 */
using System;
using System.Windows.Input;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using MelmeNix.Application.ApplicationViews.Model;
using MelmeNix.Application.ApplicationViews.Service;
using MelmeNix.Application.FoundationObjects.Service;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Model;
using MelmeNix.Application.PersistencyControl;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using SensorStudio2.Scanning.Tests;
using Xunit;

namespace SensorStudio2.Application.Tests
{
    /// <summary>
    /// The ribbon's "Filter on allowed" (077's catalogue filter): its criteria, evaluated on the catalogue rows as the
    /// grid evaluates its FilterCriteria, keep the device types the add command accepts under the active node.
    /// </summary>
    public class DeviceCatalogueFilterTests
    {
        [Fact]
        public void FilterOnAllowedKeepsTheTypesTheAddCommandAccepts()
        {
            var addable = new DtmInfo();
            // CanExecute is true only for the row whose DtmInfo is the same instance as addable.
            var addDevice = new InterfaceDouble<ICommand>((name, args) => name == "CanExecute" ? (object)(((IDeviceCatalogue)args[0]).DtmInfo == addable) : null).Instance;
            var deviceCommands = new InterfaceDouble<IDeviceCommands>((name, args) => name == "get_AddDevice" ? addDevice : null).Instance;
            // Both rows share the same command; only the first wraps addable.
            var allowed = new DeviceCatalogue(deviceCommands, addable);
            var notAllowed = new DeviceCatalogue(deviceCommands, new DtmInfo());
            var filter = CreateFilter();

            filter.FilterOnAllowedCommand.Execute(null);

            // The evaluator applies the filter's criteria to a single row, as the grid applies its
            // FilterCriteria.
            var grid = new ExpressionEvaluator(null, filter.DataFilter, false);
            Assert.True(filter.UseFilterOnAllowed);
            Assert.True(grid.Fit(allowed));
            Assert.False(grid.Fit(notAllowed));
        }

        [Fact]
        public void TurningTheToggleOffRemovesTheConditionTheFilterEditorWroteAsEquals()
        {
            var filter = CreateFilter();
            // Writing AddButtonState equal to Normal, the form the filter editor writes, is
            // expected to switch the toggle on.
            filter.DataFilter = new GroupOperator(GroupOperatorType.And, new BinaryOperator("AddButtonState", AddButtonState.Normal), new BinaryOperator("DeviceName", "Sensor"));
            Assert.True(filter.UseFilterOnAllowed);

            filter.FilterOnAllowedCommand.Execute(null);

            Assert.False(filter.UseFilterOnAllowed);
            // Only the AddButtonState condition is removed, and the And group with one remaining
            // operand collapses to that operand.
            Assert.Equal(new BinaryOperator("DeviceName", "Sensor"), filter.DataFilter);
        }

        [Fact]
        public void AServiceUserKeepsTheToggleWhenTheProgramLeavesReadOnlyMode()
        {
            // Read-only mode is on when the filter is created and off before the checks; finally
            // resets it so later tests start writable.
            ReadOnlyHelper.GetInstance().Readonly = true;
            try
            {
                var filter = CreateFilter();
                ReadOnlyHelper.GetInstance().Readonly = false;

                Assert.True(filter.IsFilterOnAllowedEnable);
                Assert.True(filter.FilterOnAllowedCommand.CanExecute(null));
            }
            finally
            {
                ReadOnlyHelper.GetInstance().Readonly = false;
            }
        }

        private static DeviceCatalogueFilter CreateFilter()
        {
            var user = new InterfaceDouble<IUserAccountService>((name, args) => name == "get_CurrentUser" ? new UserInformation { UserRole = UserRoleEnum.Service } : null).Instance;
            // Runs the Action passed as the first argument synchronously and returns null.
            var cursor = new InterfaceDouble<ICursorStateService>((name, args) => { ((Action)args[0])(); return null; }).Instance;
            return new DeviceCatalogueFilter(new InterfaceDouble<IUserSettings>((name, args) => null).Instance, user, cursor);
        }
    }
}
