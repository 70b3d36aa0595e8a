/*
 * Plain holder for five settable strings: the container application's name and version plus the
 * FDT 2 component, FDT 3 component and runtime frame versions; it carries no logic.
 */
namespace MelmeNix.Application.ApplicationViews.Model
{
    public class ApplicationInfo
    {
        public string FdtContainerApplicationName
        {
            get;
            set;
        }

        public string FdtContainerApplicationVersion
        {
            get;
            set;
        }

        public string Fdt2ComponentsVersion
        {
            get;
            set;
        }

        public string Fdt3ComponentsVersion
        {
            get;
            set;
        }

        public string RuntimeFrameVersion
        {
            get;
            set;
        }
    }
}
