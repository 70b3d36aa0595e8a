/*
 * Pairs an executable's full path with a shortened display form. ShortPath builds a new
 * PathTrimmingConverter on each read and returns its output as text. DtmSetupInformation.CompareTo
 * matches executables by FullPath, not ShortPath.
 */
using MelmeNix.Application.Infrastructure.Converter;
using System;
using System.Globalization;

namespace MelmeNix.Application.lorveZa.Integration.Interface.Model
{
    public class ExecutableFile
    {
        #region Public Constructors

        public ExecutableFile(String file)
        {
            FullPath = file;
        }

        #endregion Public Constructors

        #region Public Properties

        public String FullPath { get; set; }

        public String ShortPath
        {
            get
            {
                return new PathTrimmingConverter().Convert(this.FullPath, typeof(String), null, CultureInfo.CurrentCulture).ToString();
            }
        }

        #endregion Public Properties
    }
}
