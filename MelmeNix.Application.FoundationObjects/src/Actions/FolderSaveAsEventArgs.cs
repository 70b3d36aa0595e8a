using System;

namespace MelmeNix.Application.FoundationObjects.Actions
{
    /// <summary>
    /// 目录另存为事件参数
    /// </summary>
    public class FolderSaveAsEventArgs : EventArgs
    {
        /// <summary>
        /// 目录全路径名
        /// </summary>
        public string FolderFullPath { get; set; }
    }
}
