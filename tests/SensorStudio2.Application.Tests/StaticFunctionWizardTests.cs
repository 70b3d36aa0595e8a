/*
 * Builds a three-page WinForms wizard frame: a welcome page, an execution page and a plain last
 * page. It is shown in a form and driven by setting CurrentPageIndex. The function proxy raises
 * progress and then finished synchronously inside Execute. So after the execution page is entered,
 * the test can check at once that the function ran, that its result reached the wizard data, and
 * that the frame moved itself to the last page in the Finished state.
 */
using System;
using System.Windows.Forms;
using Fdt;
using Fdt.Dtm.Functions;
using MelmeNix.Application.Presentations.ExecuteStaticFunction;
using MelmeNix.Application.Presentations.WizardBase;
using MelmeNix.Runtime;
using Xunit;

namespace SensorStudio2.Application.Tests
{
    /// <summary>
    /// The static-function wizard (WinForms, on the X display under Xvfb): welcome page, execution page, last page.
    /// </summary>
    public class StaticFunctionWizardTests
    {
        [Fact]
        public void TheExecutionPageRunsTheFunctionAndTheWizardMovesOnFinished()
        {
            var proxy = new ImmediateStaticFunctionProxy();
            // The data carries function id 5, so ExecutedFunctionId == 5 later proves the page ran
            // this function through the proxy.
            var data = new StaticFunctionData(proxy, new CommandFunction { FunctionId = 5, Label = "Reset" }, new FdtList<FunctionArgument>());
            var frame = new WizardFrame { WizardData = data, Dock = DockStyle.Fill };
            frame.WizardPages.Add(new WelcomePage { Title = "Welcome" });
            frame.WizardPages.Add(new ExecutionPage { Title = "Executing" });
            var last = new WizardPage { Title = "Done" };
            frame.WizardPages.Add(last);

            using (var form = new Form())
            {
                form.Controls.Add(frame);
                // Show creates the controls' handles; the pages' Visible state is only checked
                // after this.
                form.Show();

                Assert.Equal(0, frame.CurrentPageIndex);
                Assert.True(frame.WizardPages[0].Visible);
                // Finish stays disabled until the function has finished.
                Assert.False(frame.GetCommand(WizardCommandType.Finish).Enabled);

                // Only index 1 is set; the moves to index 2 and to Finished checked below come
                // from the wizard itself, after the proxy's finished event.
                frame.CurrentPageIndex = 1;

                Assert.Equal(5, proxy.ExecutedFunctionId);
                // Result returns the same instance on every get, so Same proves the wizard stored
                // the proxy's result object.
                Assert.Same(proxy.Result, data.FunctionResult);
                Assert.True(data.IsValidate);
                Assert.Equal(WizardState.Finished, frame.State);
                Assert.Equal(2, frame.CurrentPageIndex);
                Assert.Same(last, frame.CurrentPage);
                // The execution page is hidden once the last page is current.
                Assert.False(frame.WizardPages[1].Visible);
                Assert.True(frame.GetCommand(WizardCommandType.Finish).Enabled);
                Assert.False(frame.GetCommand(WizardCommandType.Next).Enabled);
            }
        }

        /// <summary>
        /// A static function of a DTM that reports progress and ends at once.
        /// </summary>
        private sealed class ImmediateStaticFunctionProxy : IStaticFunctionProxyFdt3, IStaticFunctionEvents
        {
            /// <summary>
            /// Both events are null until the wizard subscribes, hence the null-conditional invokes
            /// in Execute.
            /// </summary>
            public event StaticFunctionFinishedEventHandler StaticFunctionFinished;

            public event StaticFunctionProgressEventHandler StaticFunctionProgress;

            /// <summary>
            /// The proxy is its own event source, so the wizard subscribes on this object.
            /// </summary>
            public IStaticFunctionEvents Events => this;

            /// <summary>
            /// Starts at -1, so it can only equal 5 if Execute was called with the data's function
            /// id.
            /// </summary>
            public int ExecutedFunctionId { get; private set; } = -1;

            public AsyncOperationResult<FunctionResult> Result { get; } = new AsyncOperationResult<FunctionResult>(new FunctionResult(), null);

            public void Execute(int functionId, FdtList<FunctionArgument> inputArguments)
            {
                ExecutedFunctionId = functionId;
                Guid tag = Guid.NewGuid();
                // Progress and finished share one tag and are raised in this order, both before
                // Execute returns.
                StaticFunctionProgress?.Invoke(this, tag, new ProgressInfo { PercentComplete = 50, Message = "Half" });
                // Raised synchronously, so the wizard handles completion while CurrentPageIndex is
                // still being set.
                StaticFunctionFinished?.Invoke(this, tag, functionId, Result);
            }
        }
    }
}
