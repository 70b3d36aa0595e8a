namespace MelmeNix.Application.Presentations.ExecuteStaticFunction
{
    /// <summary>
    /// Wizard page showing the execution of the static function.
    /// </summary>
    public class ExecutionPage : StaticFunctionPage
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelStatus;
        private System.Windows.Forms.ProgressBar progressBarExecute;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExecutionPage"/> class.
        /// </summary>
        public ExecutionPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Called when the page has been entered.
        /// </summary>
        protected override void OnPageEnter()
        {
            MelmeNix.Runtime.IStaticFunctionProxyFdt3 proxy = FunctionData.StaticFunctionProxy;
            proxy.Events.StaticFunctionFinished += HandleStaticFunctionFinished;
            proxy.Events.StaticFunctionProgress += HandleStaticFunctionProgress;
            proxy.Execute(FunctionData.SelectedFunction.FunctionId, FunctionData.InputArguments);
            base.OnPageEnter();
        }

        /// <summary>
        /// Updates the progress when FDT operation progresses.
        /// </summary>
        /// <param name="senderprivate">The sender.</param>
        /// <param name="staticFunctionTag">The process tag.</param>
        /// <param name="progressInfo">The progress information.</param>
        private void HandleStaticFunctionProgress(object senderprivate, System.Guid staticFunctionTag, Fdt.ProgressInfo progressInfo)
        {
            // Always execute method on GUI thread.
            if (this.InvokeRequired)
            {
                Invoke(new System.Action(() => HandleStaticFunctionProgress(senderprivate, staticFunctionTag, progressInfo)));
                return;
            }

            this.labelStatus.Text = progressInfo.Message;
            this.progressBarExecute.Value = progressInfo.PercentComplete;
        }

        /// <summary>
        /// Saves the function execution data and enters the finshed state when the execution is finished.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="staticFunctionTag">The processTag.</param>
        /// <param name="functionId">The function identifier.</param>
        /// <param name="result">The function result.</param>
        private void HandleStaticFunctionFinished(object sender, System.Guid staticFunctionTag, int functionId, MelmeNix.Runtime.AsyncOperationResult<Fdt.Dtm.Functions.FunctionResult> result)
        {
            // Always execute method on GUI thread.
            if (this.InvokeRequired)
            {
                Invoke(new System.Action(() => HandleStaticFunctionFinished(sender, staticFunctionTag, functionId, result)));
                return;
            }

            // Save data for later use.
            FunctionData.FunctionResult = result;

            // Unsubscribe from events.
            MelmeNix.Runtime.IStaticFunctionProxyFdt3 proxy = FunctionData.StaticFunctionProxy;
            proxy.Events.StaticFunctionFinished -= HandleStaticFunctionFinished;
            proxy.Events.StaticFunctionProgress -= HandleStaticFunctionProgress;

            // Set the finished state.
            FunctionData.IsValidate = true;
            WizardFrame.State = MelmeNix.Application.Presentations.WizardBase.WizardState.Finished;
            SetButtonsToFinishedState();

            WizardFrame.OnNext();
        }

        /// <summary>
        /// Sets the wizard's available commands to Finished state.
        /// </summary>
        private void SetButtonsToFinishedState()
        {
            // Always execute method on GUI thread.
            if (this.InvokeRequired)
            {
                Invoke(new System.Action(SetButtonsToFinishedState));
                return;
            }

            // Enable and disable buttons.
            WizardFrame.GetCommand(MelmeNix.Application.Presentations.WizardBase.WizardCommandType.Back).Enabled = false;
            WizardFrame.GetCommand(MelmeNix.Application.Presentations.WizardBase.WizardCommandType.Next).Enabled = false;
            WizardFrame.GetCommand(MelmeNix.Application.Presentations.WizardBase.WizardCommandType.Cancel).Enabled = false;
            WizardFrame.GetCommand(MelmeNix.Application.Presentations.WizardBase.WizardCommandType.Finish).Enabled = true;
        }

        /// <summary>
        /// Clean up any resources beeing used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelStatus = new System.Windows.Forms.Label();
            this.progressBarExecute = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            //
            // labelStatus
            //
            this.labelStatus.AutoSize = true;
            this.labelStatus.Location = new System.Drawing.Point(6, 20);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(82, 13);
            this.labelStatus.TabIndex = 0;
            this.labelStatus.Text = "Execution Page";
            //
            // progressBarExecute
            //
            this.progressBarExecute.Location = new System.Drawing.Point(9, 36);
            this.progressBarExecute.Name = "progressBarExecute";
            this.progressBarExecute.Size = new System.Drawing.Size(204, 21);
            this.progressBarExecute.TabIndex = 1;
            //
            // ExecutionPage
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.progressBarExecute);
            this.Controls.Add(this.labelStatus);
            this.Name = "ExecutionPage";
            this.Size = new System.Drawing.Size(228, 150);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
