using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Windows.Forms;
using Cinch;
using MelmeNix.Application.Infrastructure;

namespace MelmeNix.Application.Presentations.WizardBase
{
    /// <summary>
    /// Summary description for WizardFrame.
    /// </summary>
    public sealed class WizardFrame : UserControl
    	{
              /// <summary> 
              /// Required designer variable.
              /// </summary>
              ///<remarks>
              /// The container to hold all elements of WizardFrame control.
              ///</remarks>
        private readonly System.ComponentModel.Container _components = null;

              ///<remarks>
              /// The <see cref="_buttonBack"/> which is used to listen back button click event.
              /// for <see cref="OnBack"/>
              ///</remarks>
        private Button _buttonBack;

              ///<remarks>
              /// The <see cref="_buttonCancel"/> which is used to listen cancel button click event.
              /// for <see cref="buttonCancel_Click"/>
              ///</remarks>
        private Button _buttonCancel;

              ///<remarks>
              /// The <see cref="_buttonFinish"/> which is used to listen finish button click event.
              /// for <see cref="buttonFinish_Click"/>
              ///</remarks>
        private Button _buttonFinish;

              ///<remarks>
              /// The <see cref="_buttonNext"/> which is used to listen next button click event.
              /// for <see cref="OnNext"/>
              ///</remarks>
        private Button _buttonNext;

              ///<remarks>
              /// The <see cref="_commands"/> to plug the back&amp;cancel&amp;finish&amp;next buttons.
              ///</remarks>
        private ICommand[] _commands;
        
              ///<remarks>
              /// The <see cref="_currentIndex"/> to record the current wizardpage index.
              ///</remarks>
        private int _currentIndex;
        
              ///<remarks>
              /// The <see cref="_labelDescription"/> to be set as the description of current page.
              ///</remarks>
        private Label _labelDescription;
        
              ///<remarks>
              /// The <see cref="_labelTitle"/> to be set as the tile of current page.
              ///</remarks>
        private Label _labelTitle;
        
              ///<remarks>
              /// The <see cref="_panelCommands"/> used for layout.
              ///</remarks>
        private Panel _panelCommands;
        
              ///<remarks>
              /// The <see cref="_panelHead"/> to dispaly head image of the wizard frame.
              ///</remarks>
        private ImagePanel _panelHead;
        
              ///<remarks>
              /// The <see cref="_panelPages"/> to contain all wizardpages.
              ///</remarks>
        private Panel _panelPages;
        
              ///<remarks>
              /// The <see cref="_pictureBoxLeft"/> to display left image of the wizard frame.
              ///</remarks>
        private ImagePanel _pictureBoxLeft;

       [Import]
        private IMessageBoxService _messageBoxService;

        /// <summary>
        /// The application's message box service, taken from the service locator on first use.
        /// </summary>
        private IMessageBoxService MessageBoxService
        {
            get { return _messageBoxService ?? (_messageBoxService = CommonServiceLocator.ServiceLocator.Current.GetInstance<IMessageBoxService>()); }
        }

        private WizardData _wizardData;

        private WizardPageCollection _wizardPages;

        private WizardState _wizardState;

              /// <summary>
              /// Delegate for an event triggered when the commands need to be validated.
              /// </summary>
              /// <remarks>It is the responsibility of individual methods to fire the declared event.</remarks>
              /// <param name="sender">The source object that triggered the event.</param>
              /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
              ///<remarks>
              ///     The commands:back&amp;finish&amp;next needs to be validated on the follow occasions,
              ///     1. On loading.
              ///     2. The current page index is changed.
              ///     3. The content of current page is changed.
              /// </remarks>
        public event EventHandler CommandsValidating;

              /// <summary>
              /// Delegate for event trigger when each <see cref="WizardPage"/> resetted.
              /// </summary>
              /// <param name="sender">The source object that triggered the event.</param>
              /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
                   /// <remarks>
                   /// Originally this event is trigger for moving the created controls from Wizardframe to WizardPages.
                   /// This requirement have been moved to <see cref="WizardPage.AttachControlsToPageFromForm"/>.
                   /// </remarks>
        public event EventHandler PagesLoading;

              /// <summary>
              /// Delegate for event triggered when each <see cref="WizardPage"/> needed to be validated.
              /// </summary>
              /// <param name="sender">The source object that triggered the event.</param>
              /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        public event EventHandler PagesValidating;
        
              /// <summary>
              /// Initializes a new instance of the <see cref="WizardFrame"/> class.
              /// </summary>
        public WizardFrame()
        {
            // The collection exists before InitializeComponent, so pages added during design-time
            // setup have an owner.
            _components = null;
            _wizardPages = new WizardPageCollection(this);
            InitializeComponent();
        }

              /// <summary>
              /// Gets the current <see cref="WizardPage"/> object.
              /// </summary>
              /// <value>The current page.</value>
              /// <remarks>
              /// This property gets the current <see cref="WizardPage"/> object.
              /// </remarks>
        [Browsable(false)]
        public WizardPage CurrentPage
        {
            get
            {
                // CurrentPage returns null when there are no pages or the index is -1, meaning
                // before the first page is entered.
                if (_wizardPages.Count == 0)
                {
                    return null;
                }

                if (_currentIndex == -1)
                {
                    return null;
                }

                if (_currentIndex >= _wizardPages.Count)
                {
                    throw new IndexOutOfRangeException();
                }

                return WizardPages[_currentIndex];
            }
        }

              /// <summary>
              ///  Gets or sets the index of the current page in the <see cref="WizardPage"/> collection.
              /// </summary>
              /// <value>The index of the current page.</value>
              /// <remarks>
              /// This property gets and sets the required index of the current <see cref="WizardPage"/> object.
              /// </remarks>
        public int CurrentPageIndex
        {
            get
            {
                return _currentIndex;
            }
            set
            {
                // Assigning the current index again does nothing; no leave or enter hooks run.
                if (_currentIndex != value)
                {

                    // Only forward moves can be vetoed by DoPageLeaving. Moving backward always
                    // proceeds.
                    bool isdirect = value > _currentIndex;
                    PageLeavedEventArgs e = new PageLeavedEventArgs(isdirect, value);

                    if (CurrentPage != null)
                    {
                        // check whether the page leaving is valided by current data, if not, cancel this operation.
                        if (isdirect && !CurrentPage.DoPageLeaving())
                        {
                            return;
                        }
                        CurrentPage.DoPageLeaved(this, e);//  leave current page
                    }

                    // The index is read back from the event args after DoPageLeaved, so a redirect
                    // chosen by the leaving page takes effect.
                    _currentIndex = e.ActivatedIndex;
                    EnterCurrentPage();//the next page to be shown
                }
            }
        }

              /// <summary>
              /// Sets the image of left side of this wizard.
              /// </summary>
              /// <value>The image.</value>
              /// <remarks>
              /// This property set or gets image in the left side of the wizard frame.
              /// </remarks>
        public Image LeftImage
        {
            set
            {
                _pictureBoxLeft.BackgroundImage =value;
            }
            get
            {
                return _pictureBoxLeft.BackgroundImage;
            }
        }

              /// <summary>
              /// Sets the image in head position of this wizard.
              /// </summary>
              /// <value>The icon.</value>
              /// <remarks>
              /// This property set or gets the image displayed in the head of the wizard frame.
              /// </remarks>
        public Image MainIcon
        {
            set
            {
                _panelHead.BackgroundImage = value;
            }
            get
            {
                return _panelHead.BackgroundImage;
            }
        }

              /// <remarks>
              /// For more information of <see cref="WizardState"/>, please see <see cref="OnCanceling"/>
              /// </remarks>
        public WizardState State
        {
            set
            {
                _wizardState = value;
                // Entering Canceling disables the Cancel button so another close cannot be started
                // from it.
                if (_wizardState == WizardState.Canceling)
                {
                    _buttonCancel.Enabled = false;
                }
            }
            get
            {
                return _wizardState;
            }
        }
        
              /// <summary>
              /// Sets the data source of the wizardpage and all controls in the page are databinded to this object.
              /// </summary>
              /// <value>The wizard data.</value>
              /// <remarks>
              /// This property set or gets the data source to be binded to the wizardpage and its owned controls.
              /// </remarks>
        [Browsable(false)]
        public WizardData WizardData
        {
            get
            {
                return _wizardData;
            }
            set
            {
                _wizardData = value;
            }
        }
        
        [Browsable(false)]
        public WizardPageCollection WizardPages
        {
            get
            {
                if (_wizardPages == null)
                {
                    _wizardPages = new WizardPageCollection(this);
                }
                return _wizardPages;
            }
        }

              /// <summary>
              /// Gets the command in spoecified type.
              /// </summary>
              /// <remarks>
              /// Currently there are 4 commands, back, next, finish and cancel command in supported types of <see cref="WizardCommandType"/>.
              /// </remarks>
              /// <param name="commandName">Name of the command.</param>
        public ICommand GetCommand(WizardCommandType commandName)
        {
            // The command wrappers are created on first request. Their slot order (Cancel, Back,
            // Next, Finish) must match the switch below.
            if (_commands == null)
            {
                _commands = new ICommand[4];
                _commands[0] = new Command(_buttonCancel);
                _commands[1] = new Command(_buttonBack);
                _commands[2] = new Command(_buttonNext);
                _commands[3] = new Command(_buttonFinish);
            }
            switch (commandName)
            {
                case WizardCommandType.Cancel:
                    return _commands[0];
                case WizardCommandType.Back:
                    return _commands[1];
                case WizardCommandType.Next:
                    return _commands[2];
                case WizardCommandType.Finish:
                    return _commands[3];
                case WizardCommandType.Custom:
                    // Custom throws. Any value not listed returns null.
                    throw new NotImplementedException();
                default:
                    return null;
            }


        }

        internal void AddPageToPanel(WizardPage page)
           {
               if (page == null)
               {
                   throw new ArgumentNullException("page", ResourceHelper.GetInstance().GetString("ExceptionPageEmpty"));
               }
           // A page sitting directly on the frame is moved into the pages panel. Adding it again
           // does not duplicate it.
           if (Controls.Contains(page))
           {
               Controls.Remove(page);
           }
           if (!_panelPages.Controls.Contains(page))
           {
               _panelPages.Controls.Add(page);
           }
       }

              /// <summary>
              /// Moves back one page.
              /// </summary>
         internal void OnBack()
      {
          // Back is disabled on index 0 by OnCommandsValidating. Called from 0, this would set -1,
          // where CurrentPage is null and nothing is entered.
          CurrentPageIndex = _currentIndex - 1;
      }

      /// <summary>
      /// Working always blocks the close; Yes only switches to Canceling, and the page then
      /// completes the cancel. Canceling blocks every close. In Normal, only a Cancel answer keeps
      /// the form open, so Yes and No both close it. Finished and Canceled close without a prompt.
      /// </summary>
      internal void OnCanceling(object sender, CancelEventArgs e)
       {
           // Normal is the default state, transer with the wizard frame
           // Working state occurs only cancel the work has started in the specified page
           // Canceling is the State of the Frame and Page must be translate, the frame will be closed before the page changes to Canceled state
           // Finished and Canceled are the signal of ending
           if (_wizardState == WizardState.Working)
           {
               e.Cancel = true;
               MessageBoxResult result = MessageBoxService.Show(ResourceHelper.GetInstance().GetString("ConfirmCancelWork"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
               if (result == MessageBoxResult.Yes)
               {
                   _wizardState = WizardState.Canceling;
               }
           }
           else if (_wizardState == WizardState.Canceling)
           {
               e.Cancel = true;
           }
           else if (_wizardState == WizardState.Normal)
           {
               MessageBoxResult result =MessageBoxService.Show(ResourceHelper.GetInstance().GetString("ConfirmCancelWork"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
               if (result == MessageBoxResult.Cancel)
               {
                   e.Cancel = true;
               }
           }
       }

              /// <summary>
              /// Moves forward one page.
              /// </summary>
         internal void OnNext()
      {
          // Math.Max lets the first call move from -1 to page 0. OnLoad relies on this to show the
          // initial page.
          CurrentPageIndex = Math.Max(0, _currentIndex + 1);
      }

      internal void OnPageDescriptionChanged(object sender, EventArgs e)
      {
          // Only WizardPage senders update the header labels; other senders are ignored.
          if (sender is WizardPage)
          {
                _labelDescription.Text = (sender as WizardPage).Description;
            }
        }

      internal void OnPageTitleChanged(object sender, EventArgs e)
      {
          if (sender is WizardPage)
          {
                _labelTitle.Text = (sender as WizardPage).Title;
            }
        }

              /// <summary>
              /// Clean up any resources being used.
              /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && _components != null)
            {
                _components.Dispose();
            }
            base.Dispose( disposing );
        }

              /// <summary>
              /// Loads the Wizardpage at the initialize.
              /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // Cancel and the window's close box both go through OnCanceling. ParentForm must exist
            // when the frame loads.
            ParentForm.Closing += OnCanceling;
            // PagesLoading fires before ConfigPages so its handlers can still add pages.
            if (PagesLoading != null)
            {
                PagesLoading(this, new EventArgs());
            }

            ConfigPages();

            if (_wizardData != null)
            {
                // Finish enablement follows IsValidateChanged only if WizardData is assigned
                // before load.
                _wizardData.IsValidateChanged += OnCommandsValidating;
            }
            OnNext();//initial state shown in wizardFrame
        }

              /// <summary>
              /// Shows the first visiable page.
              /// </summary>
        private void ConfigPages()
        {
            for (var i = 0; i < WizardPages.Count; i++)
            {
                var page = _wizardPages[i];

                // At first load _currentIndex still holds its default 0, so page 0 is the one made
                // visible.
                if (CurrentPage == page)
                {
                    page.Visible = true;
                }
                else
                {
                    page.Visible = false;
                }
                
                page.Dock = DockStyle.Fill;
            }
            // -1 means no page has been entered, so the following OnNext enters page 0 without
            // leaving any page.
            _currentIndex = -1;
        }

        private void EnterCurrentPage()
        {
            if (CurrentPage != null)
            {
                // Buttons and header or side images are updated before the page's enter hook runs.
                OnCommandsValidating(this, new EventArgs());
                OnPagesValidating();
                _labelTitle.Text = CurrentPage.Title;
                _labelDescription.Text = CurrentPage.Description;
                _panelPages.Invalidate();
                // The title and description are read again after DoPageEnter because the page may
                // change them while entering.
                CurrentPage.DoPageEnter();
                _labelTitle.Text = CurrentPage.Title;
                _labelDescription.Text = CurrentPage.Description;
            }
        }
        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(WizardFrame));
            _panelHead = new ImagePanel();
            _labelDescription = new Label();
            _labelTitle = new Label();
            _panelCommands = new Panel();
            _buttonBack = new Button();
            _buttonCancel = new Button();
            _buttonFinish = new Button();
            _buttonNext = new Button();
            _panelPages = new Panel();
            _pictureBoxLeft = new ImagePanel();
            _panelHead.SuspendLayout();
            _panelCommands.SuspendLayout();
            SuspendLayout();
            // 
            // panelHead
            // 
            resources.ApplyResources(_panelHead, "_panelHead");
            _panelHead.BackColor = SystemColors.Window;
            _panelHead.BackImageAlign = ContentAlignment.MiddleRight;
            _panelHead.Controls.Add(_labelDescription);
            _panelHead.Controls.Add(_labelTitle);
            _panelHead.Name = "_panelHead";
            // 
            // labelDescription
            // 
            resources.ApplyResources(_labelDescription, "_labelDescription");
            _labelDescription.BackColor = Color.Transparent;
            _labelDescription.Name = "_labelDescription";
            // 
            // labelTitle
            // 
            resources.ApplyResources(_labelTitle, "_labelTitle");
            _labelTitle.BackColor = Color.Transparent;
            _labelTitle.Name = "_labelTitle";
            // 
            // panelCommands
            // 
            resources.ApplyResources(_panelCommands, "_panelCommands");
            _panelCommands.Controls.Add(_buttonBack);
            _panelCommands.Controls.Add(_buttonCancel);
            _panelCommands.Controls.Add(_buttonFinish);
            _panelCommands.Controls.Add(_buttonNext);
            _panelCommands.Name = "_panelCommands";
            _panelCommands.Paint += panelCommands_Paint;
            // 
            // button_Back
            // 
            resources.ApplyResources(_buttonBack, "_buttonBack");
            _buttonBack.Name = "_buttonBack";
            _buttonBack.Click += buttonBack_Click;
            // 
            // button_Cancel
            // 
            resources.ApplyResources(_buttonCancel, "_buttonCancel");
            _buttonCancel.Name = "_buttonCancel";
            _buttonCancel.Click += buttonCancel_Click;
            // 
            // buttonFinish
            // 
            resources.ApplyResources(_buttonFinish, "_buttonFinish");
            _buttonFinish.Name = "_buttonFinish";
            _buttonFinish.Click += buttonFinish_Click;
            // 
            // button_Next
            // 
            resources.ApplyResources(_buttonNext, "_buttonNext");
            _buttonNext.Name = "_buttonNext";
            _buttonNext.Click += buttonNext_Click;
            // 
            // panelPages
            // 
            resources.ApplyResources(_panelPages, "_panelPages");
            _panelPages.BackColor = SystemColors.Control;
            _panelPages.Name = "_panelPages";
            _panelPages.Paint += panelPages_Paint;
            // 
            // pictureBoxLeft
            // 
            resources.ApplyResources(_pictureBoxLeft, "_pictureBoxLeft");
            _pictureBoxLeft.BackColor = SystemColors.Window;
            _pictureBoxLeft.BackImageAlign = ContentAlignment.BottomLeft;
            _pictureBoxLeft.Name = "_pictureBoxLeft";
            // 
            // Wizard
            // 
            resources.ApplyResources(this,  "$this");
            Controls.Add(_panelPages);
            Controls.Add(_panelHead);
            Controls.Add(_pictureBoxLeft);
            Controls.Add(_panelCommands);
            Name = "WizardFrame";
            _panelHead.ResumeLayout(false);
            _panelCommands.ResumeLayout(false);
            ResumeLayout(false);

        }

        /// <summary>
        /// Validate the state of Back and Next automatically, 
        /// Other commands may override this, because this command state maybe controled by other factor
        /// </summary>
        /// <param name="sender">命令的对象</param>
        ///<remarks>
        /// 1. Back Command : validate whether it is enable by judge the sames condition of CurrentPageIndex == 0"
        /// 2. Next Command : validate whether it is enable by judge the sames condition of CurrentPageIndex == WizardPages.Count - 1
        /// 3. Finish Command : validate whether it is enable by <see cref="WizardData.IsValidate"/>.
        /// </remarks>
        private void OnCommandsValidating(object sender, EventArgs e)
        {
            //invoke by the CommandsValidating event occured in the other process
            //such as , IsValidateChanged , CurrentPageIndex changed, Datachanged which bind with the page,
            if (CurrentPageIndex == 0)
            {
                // Index 0 takes this branch even when it is also the last page. With a single
                // page, Next is disabled.
                _buttonBack.Enabled = false;
                _buttonNext.Enabled = _wizardPages.Count > 1;
            }
            else if (CurrentPageIndex == _wizardPages.Count - 1)
            {
                _buttonNext.Enabled = false;
                if (_wizardPages.Count > 1)
                {
                    _buttonBack.Enabled = true;
                }
            }
            else
            {
                _buttonNext.Enabled = _buttonBack.Enabled = true;
            }
            // Finish depends only on WizardData.IsValidate, never on the page position. It is
            // disabled while no data is set.
            _buttonFinish.Enabled = _wizardData != null && _wizardData.IsValidate;

            if (CommandsValidating != null)
            {
                // The original sender is forwarded, so subscribers see the page or data object
                // that triggered validation.
                CommandsValidating(sender, e);
            }
        }

        /// <remarks>
        /// two thing acconding the currentwapageindex 
        /// 1. showing the image according to current state firstpage wont show the head beacause not suitable showing here
        /// </remarks>
        private void OnPagesValidating()
        {
            // The first page shows the left image and hides the header; every other page shows the
            // reverse.
            if (CurrentPageIndex == 0)
            {
                _panelHead.Hide();
                _pictureBoxLeft.Show();
            }
            else
            {
                _pictureBoxLeft.Hide();
                _panelHead.Show();
            }

            if (PagesValidating != null)
            {
                PagesValidating(this, new EventArgs());
            }
        }

        private void buttonBack_Click(object sender, EventArgs e)
        {
            OnBack();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Closing the form instead of acting directly lets OnCanceling apply the state rules
            // and the confirmation prompt.
            ParentForm.Close(); //trigger the form closing event , to be processed
        }

        private void buttonFinish_Click(object sender, EventArgs e)
        {
            // After Finished or Canceled the form is closed first. DoPageLeaved then receives null
            // args, so it must accept a null argument.
            if (State == WizardState.Finished || State == WizardState.Canceled)
            {
                ParentForm.Close();
                if (CurrentPage != null)
                {
                    CurrentPage.DoPageLeaved(this, null);
                }
            }
            else 
            {
                // Finish does nothing while a WorkingPage is already current.
                if (CurrentPage is WorkingPage)
                { 
                    return;
                }
                // The scan runs from the last page down. Each WorkingPage found is entered
                // directly, bypassing DoPageLeaving, and a close is requested, which OnCanceling
                // may block depending on State.
                for (int i = _wizardPages.Count - 1; i >= 0; i--)
                {
                    if (_wizardPages[i] is WorkingPage)
                    {
                        PageLeavedEventArgs e2 = new PageLeavedEventArgs(true, i);
                        CurrentPage.DoPageLeaved(this, e2);                   

                        _currentIndex = i;
                        EnterCurrentPage();
                        ParentForm.Close();
                    }
                }
            }
        }

        private void buttonNext_Click(object sender, EventArgs e)
        {
            OnNext();
        }


        private void panelCommands_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Point p1 = new Point(0, 0);
            Point p2 = new Point(_panelCommands.Width - 1, 0);
            // Two-pixel etched separator along the top edge: a dark gray line with a white line
            // beneath it.
            g.DrawLine(new Pen(Color.FromKnownColor(KnownColor.DarkGray)), p1, p2);
            p1.Y++;
            p2.Y++;
            g.DrawLine(new Pen(Color.White), p1, p2);
        }

        private void panelPages_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Point p1 = new Point(0, 0);
            Point p2 = new Point(_panelPages.Width - 1, 0);
            // The first and last pages get a plain white top edge; middle pages get the etched
            // line. EnterCurrentPage invalidates the panel so this follows page changes.
            if (_currentIndex == 0 || _currentIndex == _wizardPages.Count - 1)
            {
                g.DrawLine(Pens.White, p1, p2);
                p1.Y++;
                p2.Y++;
                g.DrawLine(Pens.White, p1, p2);
            }
            else
            {
                g.DrawLine(Pens.DarkGray, p1, p2);
                p1.Y++;
                p2.Y++;
                g.DrawLine(new Pen(Color.White), p1, p2);
            }
        }
        #endregion

        /// <remarks>
        /// Being extended from CollectionBase provide comman features of collection.
        /// In this class we define a wizardframe object to maintain wizard pages, and also we config a method to add page in to our defined collection.
        /// The main function is to collect wizardpages, and also to notify its owner when a page's added.
        /// </remarks>
        public class WizardPageCollection : System.Collections.CollectionBase
        {
            private readonly WizardFrame owner;

            public WizardPageCollection(WizardFrame owner)
            {
                this.owner = owner;
            }

            public WizardPage this[int index]
            {
                get
                {
                    // Every stored item must be a WizardPage; any other item fails the cast.
                    return (WizardPage)List[index];
                }

                set
                {
                    List[index] = value;
                }
                
            }

            /// <summary>
            /// Only Add places the page in the frame's panel. Pages set through InsertAt or the
            /// indexer are not parented by the frame.
            /// </summary>
            public void Add(WizardPage page)
            {
                List.Add(page);
                owner.AddPageToPanel(page);
            }
            public bool Contains(WizardPage page)
            {
                return List.Contains(page);
            }

            public void InsertAt(int index, WizardPage page)
            {
                List.Insert(index, page);
            }

            public void Remove(WizardPage page)
            {
                List.Remove(page);
            }
        }

        /// <summary>
        /// Adapts a frame button to ICommand. Enabled, Visible and ReName act directly on the
        /// control, and handlers are attached to its Click event.
        /// </summary>
        internal class Command : ICommand
        {
            private readonly Control _commandControl;

            internal Command(Control commandControl)
            {
                this._commandControl = commandControl;
            }

            bool ICommand.Enabled
            {
                get { return _commandControl.Enabled; }
                set { _commandControl.Enabled = value; }
            }

            bool ICommand.Visible
            {
                get
                {
                    return _commandControl.Visible;
                }
                set
                {
                    _commandControl.Visible = value;
                }
            }

            public Control GetCommandControl()
            {
                return _commandControl;
            }

            void ICommand.AddEventHandler(EventHandler e)
            {
                _commandControl.Click += e;
            }

            void ICommand.Execute()
            {
            }

            void ICommand.ReName(string value)
            {
                _commandControl.Text = value;
            }

            void ICommand.RemoveEventHandler(EventHandler e)
            {
                _commandControl.Click -= e;
            }
        }
    }
}
