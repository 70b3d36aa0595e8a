using System;

namespace Callalor.DDP.ProgressBar
{
    /// <summary>
    /// This class defines the attributes of the progress bar control
    /// </summary>
    public class ProgressBarControlProperties
    {
        #region Member Variables Private

        private Alignment _animationAlignment;
        private string _animationPath;

        /// <summary>
        /// The per-bar arrays always hold exactly three entries, one for each bar index 0 to 2.
        /// </summary>
        private readonly bool[] _barRepeating = new bool[3];

        private readonly int[] _barRepeatRate = new int[3];

        private bool _resizeAnimationContainer;

        private readonly bool[] _showBar = new bool[3];

        private bool _showCancelButton;

        private readonly bool[] _showLabel = new bool[3];

        private int _windowWidth;

        #endregion
        
        #region Constructor Methods

        /// <summary>
        /// Initializes the Object
        /// </summary>
        public ProgressBarControlProperties()
        {
            _showCancelButton = true;
            _animationPath = string.Empty;
            _resizeAnimationContainer = false;
            _animationAlignment = Alignment.Left;
            // Default form width in pixels.
            _windowWidth = 500;

            // By default only the first bar and its label are shown. All three bars get a marquee
            // rate of 100.
            for (int i = 0; i < 3; i++)
            {
                _showLabel[i] = (i == 0) ? true : false;
                _showBar[i] = (i == 0) ? true : false;
                _barRepeatRate[i] = 100;
            }

        }

        #endregion

        #region Member Properties

        /// <summary>
        /// Where should the animation container be aligned
        /// </summary>
        public Alignment AnimationContainerAlignment
        {
            get { return _animationAlignment; }
            set { _animationAlignment = value; }
        }

        /// <summary>
        /// What animation should be displayed by the control
        /// </summary>
        public string AnimationPath
        {
            get { return _animationPath; }
            set { _animationPath = value; }
        }

        /// <summary>
        /// Should the animation be resized Automatically
        /// </summary>
        public bool AutoResizeAnimationContainer
        {
            get { return _resizeAnimationContainer; }
            set { _resizeAnimationContainer = value; }
        }

        /// <summary>
        /// Should the progress bar label be displayed
        /// </summary>
        public bool[] ShowLabel
        {
            // The array can be changed element by element but never replaced, because there is no
            // setter.
            get { return _showLabel; }
        }

        /// <summary>
        /// Should the progress bar control display a marquee
        /// </summary>
        public bool[] BarRepeating
        {
            get { return _barRepeating; }
        }

        /// <summary>
        /// If Progress bar control will display a marquee, what should the repeat rate be of the marquee
        /// </summary>
        public int[] BarRepeatRate
        {
            get { return _barRepeatRate; }
        }

        /// <summary>
        /// Specifies if a certian progress bar should be displayed
        /// </summary>
        public bool[] ShowBar
        {
            get { return _showBar; }
        }

        /// <summary>
        /// Should the cancel button be displayed
        /// </summary>
        public bool ShowCancelButton
        {
            get { return _showCancelButton; }
            set { _showCancelButton = value; }
        }

        /// <summary>
        /// How wide should the FORM be
        /// </summary>
        public int WindowWidth
        {
            get { return _windowWidth; }
            set { _windowWidth = value; }
        }

        #endregion

        #region OBSOLETE Properties
        
        #region ObsoleteShowLabel
        /// <summary>
        /// Should the progress bar label be displayed
        /// OBSOLETE Use ShowLabel[0]
        /// </summary>
        [Obsolete("Use ShowLabel[index]. Please change the code, this method will be removed in the next DDP version!", false)]
        public bool ShowLabelOne
        {
            // Same storage as ShowLabel[0], so either access path changes the other.
            get { return _showLabel[0]; }
            set { _showLabel[0] = value; }
        }

        /// <summary>
        /// Should the progress bar label be displayed
        /// OBSOLETE Use ShowLabel[1]
        /// </summary>
        [Obsolete("Use ShowLabel[index]. Please change the code, this method will be removed in the next DDP version!", false)]
        public bool ShowLabelTwo
        {
            get { return _showLabel[1]; }
            set { _showLabel[1] = value; }
        }

        /// <summary>
        /// Should the progress bar label be displayed
        /// OBSOLETE Use ShowLabel[2]
        /// </summary>
        [Obsolete("Use ShowLabel[index]. Please change the code, this method will be removed in the next DDP version!", false)]
        public bool ShowLabelThree
        {
            get { return _showLabel[2]; }
            set { _showLabel[2] = value; }
        }
        #endregion

        #region ObsoleteBarRepeating
        /// <summary>
        /// Should the progress bar control display a marquee
        /// OBSOLETE use BarRepeating[0]
        /// </summary>
        [Obsolete("Use BarRepeating[index]. Please change the code, this method will be removed in the next DDP version!", false)]
        public bool BarOneRepeating
        {
            // Same storage as BarRepeating[0].
            get { return _barRepeating[0]; }
            set { _barRepeating[0] = value; }
        }

        /// <summary>
        /// Should the progress bar control display a marquee
        /// OBSOLETE use BarRepeating[1]
        /// </summary>
        [Obsolete("Use BarRepeating[index]. Please change the code, this method will be removed in the next DDP version!", false)]
        public bool BarTwoRepeating
        {
            get { return _barRepeating[1]; }
            set { _barRepeating[1] = value; }
        }

        /// <summary>
        /// Should the progress bar control display a marquee
        /// OBSOLETE use BarRepeating[2]
        /// </summary>
        [Obsolete("Use BarRepeating[index]. Please change the code, this method will be removed in the next DDP version!", false)]
        public bool BarThreeRepeating
        {
            get { return _barRepeating[2]; }
            set { _barRepeating[2] = value; }
        }
        #endregion

        #region ObsoleteBarRepeatRate
        /// <summary>
        /// If Progress bar control will display a marquee, what should the repeat rate be of the marquee
        /// OBSOLETE Use BarRepeatRate[0]
        /// </summary>
        [Obsolete("Use BarRepeatRate[index]. Please change the code, this method will be removed in the next DDP version!", false)]
        public int BarOneRepeatRate
        {
            // Same storage as BarRepeatRate[0].
            get { return _barRepeatRate[0]; }
            set { _barRepeatRate[0] = value; }
        }

        /// <summary>
        /// If Progress bar control will display a marquee, what should the repeat rate be of the marquee
        /// OBSOLETE Use BarRepeatRate[1]
        /// </summary>
        [Obsolete("Use BarRepeatRate[index]. Please change the code, this method will be removed in the next DDP version!", false)]
        public int BarTwoRepeatRate
        {
            get { return _barRepeatRate[1]; }
            set { _barRepeatRate[1] = value; }
        }

        /// <summary>
        /// If Progress bar control will display a marquee, what should the repeat rate be of the marquee
        /// OBSOLETE Use BarRepeatRate[2]
        /// </summary>
        [Obsolete("Use BarRepeatRate[index]. Please change the code, this method will be removed in the next DDP version!", false)]
        public int BarThreeRepeatRate
        {
            get { return _barRepeatRate[2]; }
            set { _barRepeatRate[2] = value; }
        }
        #endregion

        #region Obsolete ShowBar

        /// <summary>
        /// Specifies if a certian progress bar should be displayed
        /// OBSOLETE Use ShowBar[0]
        /// </summary>
        [Obsolete("Use ShowBar[index]. Please change the code, this method will be removed in the next DDP version!", false)]
        public bool ShowBarOne
        {
            // Same storage as ShowBar[0].
            get { return _showBar[0]; }
            set { _showBar[0] = value; }
        }

        /// <summary>
        /// Specifies if a certian progress bar should be displayed
        /// OBSOLETE Use ShowBar[1]
        /// </summary>
        [Obsolete("Use ShowBar[index]. Please change the code, this method will be removed in the next DDP version!", false)]
        public bool ShowBarTwo
        {
            get { return _showBar[1]; }
            set { _showBar[1] = value; }
        }
        /// <summary>
        /// Specifies if a certian progress bar should be displayed
        /// OBSOLETE Use ShowBar[2]
        /// </summary>
        [Obsolete("Use ShowBar[index]. Please change the code, this method will be removed in the next DDP version!", false)]
        public bool ShowBarThree
        {
            get { return _showBar[2]; }
            set { _showBar[2] = value; }
        }

        #endregion

        #endregion
    }
}
