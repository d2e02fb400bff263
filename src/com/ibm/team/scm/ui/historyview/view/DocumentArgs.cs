/*
 * Event data that carries one file name string, fixed at construction and exposed read-only.
 */
using System;

namespace com.ibm.team.scm.ui.historyview.view
{
	public class DocumentArgs: EventArgs
	{
		private String fileName;

		public DocumentArgs(String fileName){
			this.fileName = fileName;
		}

		public String FileName{
			get{ return fileName;}
		}
	}
}
