using System.ComponentModel;
using Cinch;
using MelmeNix.Application.Model;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;

namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// Project interface
    /// </summary>
    public interface IFdtProject
    {
        /// <summary>
        /// Raise when a new project is loaded/opened.
        /// </summary>
        event System.EventHandler ProjectGenerated;

        /// <summary>
        /// Raise when a project is closed.
        /// </summary>
        event System.EventHandler ProjectClosed;

        /// <summary>
        /// Active node has been changed event
        /// </summary>
        event System.EventHandler<ActiveNodeChangedEventArgs> ActiveNodeChanged;

        /// <summary>
        /// Node structure has been changed event
        /// </summary>
        event System.EventHandler NodeStructureChanged;

        /// <summary>
        /// Node state has been changed event
        /// </summary>
        event DTMChangedEventHandler NodeStateChanged;

        /// <summary>
        /// Gets or sets the active network info.
        /// </summary>
        INetworkInfo ActiveNode { get; set; }

        /// <summary>
        /// AddRangeObservableCollection can add many nodes at once, so a bulk add need not raise
        /// one notification per item.
        /// </summary>
        AddRangeObservableCollection<INetworkInfo> Nodes { get; }
        /// <summary>
        /// The top node of the network tree.
        /// </summary>
        INetworkInfo RootNode { get; }

        /// <summary>
        /// Selects the active node by DTM id instead of by node instance.
        /// </summary>
        void SetAsActiveNode(string dtmId);

        /// <summary>
        /// Reports progress while the network info is being built.
        /// </summary>
        event ProgressEventHandler ComposeNetworkInfo;

        /// <summary>
        /// Carries CancelEventArgs so a handler can cancel the opening of a project.
        /// </summary>
        event System.EventHandler<CancelEventArgs> ProjectOpening;
    }
}
