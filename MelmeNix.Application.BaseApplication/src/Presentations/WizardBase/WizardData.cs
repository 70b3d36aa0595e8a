/*
 * Base class for wizard data. Every set of IsValidate raises IsValidateChanged, even when the
 * value stays the same.
 */
using System;

namespace MelmeNix.Application.Presentations.WizardBase
{
    /// <summary>
    /// Summary description for WizardData.
    /// </summary>
    public class WizardData
    {
        private bool isValidate;

        /// <summary>
        /// Protected, so instances can only be created through derived classes.
        /// </summary>
        protected WizardData()
        {
        }

        public event EventHandler IsValidateChanged;

        public virtual bool IsValidate
        {
            get { return isValidate; }
            set
            {
                isValidate = value;
                if (IsValidateChanged != null)
                {
                    IsValidateChanged(this, new EventArgs());
                }
            }
        } 
    }
}
