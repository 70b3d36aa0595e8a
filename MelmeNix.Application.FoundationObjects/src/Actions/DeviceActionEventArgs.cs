/*
 * Event data that pairs a source project node with a destination node and records whether validity
 * checks are wanted; DropActionEventArgs builds on it.
 */
using System;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.FoundationObjects.Actions
{
    /// <summary>
    /// 装载或卸载设备型录批操作事件参数
    /// </summary>
    public class DeviceActionEventArgs : EventArgs
    {
        /// <summary>
        /// Each value is set once here, and the private setters stop handlers from changing them
        /// afterwards.
        /// </summary>
        public DeviceActionEventArgs(IProjectNode source,IProjectNode destination,
                                     bool validate)
        {
            SourceNode = source;
            DestinationNode = destination;
            Validate = validate;
        }


        /// <summary>
        /// 拖动的源对象
        /// </summary>
        public IProjectNode SourceNode { get; private set; }

        /// <summary>
        /// 拖动的目的对象
        /// </summary>
        public IProjectNode DestinationNode { get; private set; }

        /// <summary>
        /// 是否需要合法性检查
        /// </summary>
        public bool Validate { get; private set; }
    }
}
