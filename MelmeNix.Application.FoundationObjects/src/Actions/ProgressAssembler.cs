using System;
using System.Collections.Generic;

namespace MelmeNix.Application.FoundationObjects.Actions
{
    /// <summary>
    /// Calculate the main progress from sub progress.
    /// </summary>
    public class ProgressAssembler
    {
        #region ctor

        /// <summary>
        /// Progress is kept internally as a fraction from 0 to 1 and returned as an integer
        /// percentage.
        /// </summary>
        public ProgressAssembler()
        {
            _weights = new List<ProgressWeight>();
        }

        #endregion

        #region public

        /// <summary>
        /// Append a new sub progress for calculation
        /// </summary>
        /// <param name="radioOfRemainingProgress">
        /// The ratio(0 to 100) of current action in the remaining progress.
        /// </param>
        public int AppendSubProgress(float radioOfRemainingProgress)
        {
            if (radioOfRemainingProgress < 0 || radioOfRemainingProgress > 100)
            {
                throw new ArgumentOutOfRangeException("radioOfRemainingProgress");
            }

            // Once CalcMainProgress has fixed the remaining span, adding more sub progress would
            // overlap it, so it is rejected until Reset.
            if (_mainProgressWeight != null)
            {
                throw new InvalidOperationException("New sub progress should not be append after the main progress has calculated in current design.");
            }

            float baseValue = _lastProgress;
            // Each sub step starts where the last reported progress stopped. For example, after
            // 0.4 is reached, a ratio of 50 gives weight (1-0.4)*50/100 = 0.3.
            float weight = (1 - baseValue) * radioOfRemainingProgress / 100;
            _weights.Add(new ProgressWeight(baseValue, weight));
            return _weights.Count - 1;
        }

        /// <summary>
        /// Indicate a sub progress has finished, and calculate the main progress
        /// </summary>
        /// <param name="index">Index created by AppendSubProgress</param>
        /// <param name="subProgress">From 0 to 100</param>
        /// <returns>Main progress</returns>
        public int CalcSubProgress(int index, int subProgress)
        {
            // The upper check lets index == Count through, but the last-entry check below rejects
            // it before any list access.
            if (index < 0 || index > _weights.Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            if (subProgress < 0 || subProgress > 100)
            {
                throw new ArgumentOutOfRangeException("subProgress");
            }
            // Only the newest sub step can report, because each later step's base is taken from
            // _lastProgress.
            if (index != _weights.Count - 1)
            {
                throw new InvalidOperationException("Calculate sub progress should only be invoked for the last sub action in current design.");
            }

            // Example: base 0.4, weight 0.3 at subProgress 50 gives 0.4 + 50*0.3/100 = 0.55,
            // returned as 55.
            _lastProgress = _weights[index].CalcProgress(subProgress);

            return (int)(_lastProgress * 100);
        }

        /// <summary>
        /// Indicate the main progress has finished, and calculate the main progress
        /// </summary>
        /// <param name="mainProgress">From 0 to 100</param>
        /// <returns>The main progress</returns>
        public int CalcMainProgress(int mainProgress)
        {
            if (mainProgress < 0 || mainProgress > 100)
            {
                throw new ArgumentOutOfRangeException("mainProgress");
            }

            // The main span is fixed on the first call and covers what is left, from _lastProgress
            // up to 1.
            if (_mainProgressWeight == null)
            {
                _mainProgressWeight = new ProgressWeight(_lastProgress, 1 - _lastProgress);
            }

            // Casting to int truncates, so 0.999 shows as 99.
            return (int)(_mainProgressWeight.CalcProgress(mainProgress) * 100);
        }

        /// <summary>
        /// Reset counter.
        /// Should be invoked at the start of every main action
        /// </summary>
        public void Reset()
        {
            // All three fields must be cleared together, otherwise the next main action would
            // start from the old base and the main span would stay locked.
            _weights.Clear();
            _lastProgress = 0;
            _mainProgressWeight = null;
        } 
        #endregion

        #region private

        /// <summary>
        /// Maps 0 to 100 onto the span from baseValue to baseValue + weight.
        /// </summary>
        private class ProgressWeight
        {
            public ProgressWeight(float baseValue, float weight)
            {
                _baseValue = baseValue;
                _weight = weight;
            }

            public float CalcProgress(int progress)
            {
                return _baseValue + progress * _weight / 100;
            }

            private readonly float _baseValue;
            private readonly float _weight;
        }
        #endregion

        
        private readonly List<ProgressWeight> _weights;
        private float _lastProgress;
        private ProgressWeight _mainProgressWeight;

    }
}
