namespace com.ibm.team.process.ui.web  
{
	using System;

	/// <summary>
	/// WebBrowser NavigateError event arguments
	/// </summary>
	public class WebBrowserNavigateErrorEventArgs : EventArgs
	{
		/// <summary>
		/// Carries the details of one failed navigation to NavigateError subscribers.
		/// </summary>
		private string urlValue;
		private string frameValue;
		private int statusCodeValue;
		private bool cancelValue;

		/// <summary>
		/// Initializes a new instance of the <see cref="WebBrowserNavigateErrorEventArgs"/> class.
		/// </summary>
		/// <param name="url">The URL.</param>
		/// <param name="frame">The frame.</param>
		/// <param name="statusCode">The status code.</param>
		/// <param name="cancel">if set to <c>true</c> [cancel].</param>
		public WebBrowserNavigateErrorEventArgs(string url, string frame, int statusCode, bool cancel)
		{
			// Values are stored exactly as passed in. The setters let a subscriber change them,
			// including Cancel, which is read back through the same instance.
			urlValue = url;
			frameValue = frame;
			statusCodeValue = statusCode;
			cancelValue = cancel;
		} // eof constructor

		/// <summary>
		/// Gets the URL.
		/// </summary>
		public string Url 
		{
			get
			{
				return urlValue;
			}
			set
			{
				urlValue = value;
			}

		} // eof Url

		/// <summary>
		/// Gets the frame.
		/// </summary>
		public string Frame
		{
			get
			{
				return frameValue;
			}
			set
			{
				frameValue = value;
			}
		} // eof Frame

		/// <summary>
		/// Gets the status code.
		/// </summary>
		public int StatusCode
		{
			// StatusCode holds the raw code that the browser reports for the failure.
			get { return statusCodeValue; }
			set { statusCodeValue = value; }
		} // eof StatusCode

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="WebBrowserNavigateErrorEventArgs"/> is cancel.
		/// </summary>
		/// <value><c>true</c> if cancel; otherwise, <c>false</c>.</value>
		public bool Cancel
		{
			get
			{
				return cancelValue;
			}
			set
			{
				cancelValue = value;
			}
		} // eof Cancel
	}
}
