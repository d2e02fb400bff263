using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.VisualStudio.Text.Editor;
using com.ibm.team.foundation.ui.annotation.marker;

namespace com.ibm.team.foundation.ui.annotation.marker
{
    internal class TextMarker : Canvas, IWpfTextViewMargin
    {
        public const string MarginName = "IBM_RTC_AnnotationMargin";
        private IWpfTextView _textView;

        /// <summary>
        /// The IWpfTextViewMarginProvider which created this margin
        /// </summary>
        public MarginFactory MarginProvider { get; private set; }

        /// <summary>
        /// Created as a result of an export from the 
        /// IWpfTextViewMarginProvider exported from this assembly
        /// </summary>
        /// <param name="textViewHost"></param>
        /// <param name="parentMargin"></param>
        /// <param name="marginFactory"></param>
        private TextMarker(IWpfTextViewHost textViewHost, IWpfTextViewMargin parentMargin, MarginFactory marginFactory)
        {
            this._textView = textViewHost.TextView;
            this.MarginProvider = marginFactory;

            DrawingVisual drawingVisual = new DrawingVisual();
            markerElement = new MarkerElement(this._textView, drawingVisual);

        }

        /// <summary>
        /// The margin's visual is the inner MarkerElement rather than this Canvas.
        /// </summary>
        public FrameworkElement GetMarginFrameworkElement()
        {
           return this.markerElement;
     
        }

        /// <summary>
        /// if the object is disposed, throw an exception if it is accessed for any reason
        /// </summary>
        private void ThrowIfDisposed()
        {
            if (this._isDisposed)
            {
                throw new ObjectDisposedException(MarginName);
            }
        }
        /// <summary>
        /// Returns null when either the host or the parent margin is missing, so the editor gets no
        /// margin for that view.
        /// </summary>
        public static TextMarker Create(IWpfTextViewHost
          textViewHost, IWpfTextViewMargin parentMargin, MarginFactory
          marginProvider)
        {
            if (textViewHost == null || parentMargin == null)
            {
                return null;
            }
            return new TextMarker(textViewHost, parentMargin, marginProvider);
        }

        /// <summary>
        /// Gets the framework element for this margin (the control that should be 
        /// displayed for it)
        /// </summary>
        public FrameworkElement VisualElement
        {
            get
            {

                this.ThrowIfDisposed();

                return this.markerElement;
            }
        }


        /// <summary>
        /// The size of the text marker, when compared to the VisualElement
        /// </summary>
        public double MarginSize
        {
            get
            {
                this.ThrowIfDisposed();

                // Reports the element's height as the margin size.
                return this.markerElement.ActualHeight;
            }
        }

        /// <summary>
        /// Is the text marker enabled?
        /// </summary>
        public bool Enabled
        {
            get
            {
                this.ThrowIfDisposed();

                return this.markerElement.IsEnabled;
            }
        }

        /// <summary>
        /// Gets the IWpfTextViewMargin with the given name, or null if 
        /// no such text margin exists, which is the case of the current
        /// margin, which is not a parent.
        /// </summary>
        public ITextViewMargin GetTextViewMargin(string marginName)
        {
            // Returns this only when the exact margin name is asked for, which lets other
            // components find this margin by MarginName.
            return (marginName == TextMarker.MarginName) ? this : null;
        }
        #region IDisposable / Destructor

        private bool _isDisposed;
        private MarkerElement markerElement;

        /// <summary>
        /// Idempotent, so repeated calls dispose the element only once; afterwards, most accessors
        /// throw ObjectDisposedException.
        /// </summary>
        public void Dispose()
        {
            if (!this._isDisposed)
            {
                GC.SuppressFinalize(this);

                markerElement.Dispose();
                this._isDisposed = true;
            }
        }
        #endregion

        public MouseEventHandler HandleScroll { get; set; }
    }
}
