/*
 * Groups the resource keys, GUID constants and resource managers used by the perspective manager.
 * Exceptions holds message keys looked up through a lazily created ResourceManager. Application
 * holds GUIDs, display tokens and a settable ResourceManager that PerspectiveApplication assigns
 * in its constructor.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Text;
using Callalor.DDP.DesktopServices.DesktopPerspectiveManager;

namespace Callalor.DDP.PerspectiveManager
{
    internal class ResourceBundle
    {
        #region Internals

        internal class Exceptions
        {
            /// <summary>
            /// Keys that PerspectiveManager passes to ResourceManager.GetString when building
            /// exception messages.
            /// </summary>
            public const string PerspectiveIsNull = "NullPerspective";
            public const string PerspectiveAlreadyRegistered = "AlreadyRegistered";
            public const string PerspectiveNotRegistered = "NotRegistered";
            public const string PerspectiveUnknown = "UnknownPerspective";

            /// <summary>
            /// Created on first access and reused afterwards.
            /// </summary>
            private static ResourceManager _resourceManager;
            public static ResourceManager ResourceManager
            {
                get
                {
                    if (_resourceManager == null)
                    {
                        // The base name is the namespace followed by ".Exceptions".
                        string debugPath = new StringBuilder(typeof(ResourceBundle).Namespace)
                            .Append(".Exceptions").ToString();
                        // Resolved against the assembly of the code that called the getter.
                        _resourceManager = new ResourceManager(
                            debugPath, Assembly.GetCallingAssembly());
                    }

                    return _resourceManager;
                }
            }
        }

        internal class Application
        {
            #region Constants

            #region Action GUIDs

            /// <summary>
            /// CreateMenu uses PerspectiveCategory, MenuGroup and MenuProgrammPerspectives from
            /// this set.
            /// </summary>
            internal class GUIDs
            {
                /// <summary>
                /// The same value that PerspectiveApplication's constructor assigns to fixedGUID.
                /// </summary>
                public const string Application = "{1DE6C23B-C812-4792-8D34-771C7ACF1ECB}";

                //categories
                public const string PerspectiveCategory = "{C3C517C3-4218-46c0-A99E-562310D86BBE}";

                //toolbars
                public const string Toolbar = "{31444B38-C2A5-48ee-A3BF-10A3EACA036D}";

                //toolbar entries
                public const string NewPerspectiveButton = "{7884EE53-ACA8-4370-97FF-92FAB0750271}";
                public const string DeletePerspectiveButton = "{728DE0BB-F06D-400c-B61D-1B6FC0CBA90A}";

                //dynamic perspective toolbar group
                public const string ToolbarUserDefinedPerspectives = "{11D1D6F6-E4CE-4922-B318-30FAFEEFBA52}";

                //programmatically perspective toolbar group
                public const string ToolbarProgrammPerspectives = "{9CF18667-6AD5-4ca2-A810-7F1B91EC1DD3}";

                //menu group
                public const string MenuGroup = "{DB3F69B9-3B2E-4ac0-ADD3-EE006DAE2F97}";

                //dynamic perspective menu group
                public const string MenuUserDefinedPerspectives = "{321D3E56-2D76-4439-A0F8-D06185C5819C}";

                //programmatically perspective menu group
                public const string MenuProgrammPerspectives = "{A82284DE-18BD-46f2-8F76-558CEC875952}";
            }

            #endregion

            #region Action

            public const string ActionCreateUserPerspective = "actionCreateUserPerspective";
            public const string ActionDeleteUserPerspectives = "actionDeleteUserPerspectives";

            public const string Perspective = "Perspective";
            public const string DeleteUserDefinedPerspectives = "DeleteUserDefinedPerspectives";
            /// <summary>
            /// The same token that CreateMenu sets literally on the user perspectives category.
            /// </summary>
            public const string UserPerspectiveCategory = "actionCategoryUserPerspectives";

            #endregion

            #endregion

            /// <summary>
            /// Null until PerspectiveApplication's constructor assigns it.
            /// </summary>
            public static ResourceManager ResourceManager { get; set; }
        }

        #endregion
    }
}
