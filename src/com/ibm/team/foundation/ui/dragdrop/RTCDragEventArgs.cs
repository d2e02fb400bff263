/*
 * Event data that pairs the platform's DragEventArgs with a DragObjectSourceView value. Both are
 * fixed at construction and exposed read-only.
 */
namespace com.ibm.team.foundation.ui.dragdrop
{
    using System;
    using System.Windows;

    /// <summary>
    /// Event object class that contain the source and destination of an DragDrop event
    /// </summary>
    public class RTCDragEventArgs : EventArgs
    {
        private DragEventArgs dragEventArgs;
        private DragObjectSourceView _dragSourceSourceView;

        public RTCDragEventArgs(DragEventArgs eventArgs, DragObjectSourceView source)
        {
            this.dragEventArgs = eventArgs;
            this._dragSourceSourceView = source;
        }

        /// <summary>
        /// This is the caller's own DragEventArgs object, so setting Effects or Handled here
        /// changes what the caller sees.
        /// </summary>
        public DragEventArgs DragEventArgs
        {
            get { return this.dragEventArgs; }
        }

        public DragObjectSourceView DragSourceSourceView
        {
            get
            {
                return this._dragSourceSourceView;
            }            
        }
    }
}
