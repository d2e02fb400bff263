/*
 * Event data that carries one message string; HistoryView raises it through LabelContentSet.
 */
using System;

namespace com.ibm.team.scm.ui.historyview.view
{
	public class LabelContentArgs: EventArgs
	{
		private String message;

		public LabelContentArgs(String message){
			this.message = message;
		}

		public String Message{
			get{ return message;}
		}
	}
}
