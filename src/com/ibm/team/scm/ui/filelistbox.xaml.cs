using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using System.Windows.Controls;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.filesystem.client;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.scm.ui
{
	/// <summary>
	/// Interaction logic for FileListBox.xaml
	/// </summary>
	public partial class FileListBox : UserControl
	{
		public FileListBox ()
		{
			this.InitializeComponent();
		}
		
		public void ClearFiles()
		{
			this.listBox.Items.Clear();
		}
		
		/// <summary>
		/// Returns the content of the list box.
		/// </summary>	
		public ItemCollection MatchedFiles
		{ 
			get { return this.listBox.Items; } 
		}
		
		/// <summary>
		/// Starting with a sandbox and a set of ignore rules, populate the list box content by
		/// computing the set of ignored files.  A path that is already listed is not added again.
		/// </summary>
		public void PopulateFiles(string sandbox, IList<Pattern> rules)
		{
            // Every rule is evaluated before anything is added, so a rule whose search throws is
            // logged and skipped without stopping the rules after it.
            ArrayList rejects = new ArrayList();
			foreach (Pattern rule in rules)
			{
				string dir = rule.Directory;
				SearchOption ignoreScope = SearchOption.TopDirectoryOnly;
				if (rule.Scope == "directory-recursive")
				{
					ignoreScope = SearchOption.AllDirectories;
				}
				if (rule.Scope == "project-global")
				{
					dir = SandboxUtil.GetShareRoot(sandbox, rule.Location);
					ignoreScope = SearchOption.AllDirectories;
				}
				try
				{
				    // Directory.GetDirectories and GetFiles apply their own wildcard to the name,
				    // and PathWildcard.IsMatch is then applied to each full path as a second
				    // filter.
				    foreach (string subdir in Directory.GetDirectories(dir, rule.Name, ignoreScope))
					{
						if (PathWildcard.IsMatch(subdir, rule.Name))
						{
							rejects.Add(subdir);
						}
					}
					foreach (string file in Directory.GetFiles(dir, rule.Name, ignoreScope))
					{
						if (PathWildcard.IsMatch(file, rule.Name))
						{
							rejects.Add(file);
						}
					}
				}
				catch (Exception e)
				{
					RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, e.ToString());
				}
			}
			foreach (string path in rejects)
			{
				// Paths matched by several rules reach this call more than once; AddListBoxItem
				// drops the repeats.
				AddListBoxItem(sandbox, path);
			}
		}
		
		public void AddListBoxItem (string sandbox, string path)
		{
			// The scan is linear, so adding n distinct paths costs on the order of n squared
			// comparisons of Tag strings.
			foreach (System.Windows.Controls.ListBoxItem item in listBox.Items)
			{
                if (item.Tag.ToString() == path)
                {
                    return;
                }
			}
			// choose the FileSystemClient instance to use.
			FilesystemClient client = FilesystemClient.DefaultInstance;
			ListBoxItem box = new ListBoxItem();
			// The label shows the path relative to the sandbox, while Tag keeps the full path for
			// callers such as IgnoredFiles.
			box.Content = LabelUtil.AddLRMinFilePath(client.GetRelativePath(path, sandbox));
			box.Tag = path;
			listBox.Items.Add(box);
		}
	}
}
