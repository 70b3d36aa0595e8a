namespace Callalor.DDP.ProgressBar
{
    /// <summary>
    /// This class defines the attributes of a single progress bar
    /// </summary>
    public class BarProperties
    {
        #region Private Member Variables

        private int _increment;
        private int _maxValue;
        private int _minValue;
        private BarMode _mode;

        #endregion

        /// <summary>
        /// Auto instantiate the object and set defaults
        /// </summary>
        public BarProperties()
        {
            // Defaults give a 0 to 100 range in percentage mode, advancing by 1 per step.
            _minValue = 0;
            _maxValue = 100;
            _mode = BarMode.Percentage;
            _increment = 1;
        }

        /// <summary>
        /// The maximum Value that the progress bar can attain
        /// </summary>
        public int MaxValue
        {
            // No range check here; the bar rejects negative limits when the value is applied.
            get { return _maxValue; }
            set { _maxValue = value; }
        }

        /// <summary>
        /// The minimum Value that the progress bar can attain. (Should be set to 0 at all times)
        /// </summary>
        public int MinValue
        {
            get { return _minValue; }
            set { _minValue = value; }
        }
        /// <summary>
        /// How much should the value be incremented by every time step() is called
        /// </summary>
        public int Increment
        {
            // Values at or below zero are not rejected here.
            get { return _increment; }
            set { _increment = value; }
        }
        /// <summary>
        /// How is the progress of the control being displayed.
        /// </summary>
        public BarMode Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }
    }
}
