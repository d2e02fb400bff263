/*
 * Converts a bound RepositoryInfo or LocationData into the text shown for it, one way only and
 * only when the target is string. A repository shows its display name. An any-location or
 * workspace-stream node shows its bare name, and every other location is shown as the stream or
 * workspace label followed by its name through a "{0} {1}" format. Other inputs or target types
 * give null, and ConvertBack throws.
 */
using System;
using System.Windows;
using System.Windows.Data;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.searchdata;

namespace com.ibm.team.scm.ui.searchui
{
  public class NameToDisplayNameConverter : IValueConverter
  {
    const string SNAPSHOT_DISPLAY_FORMAT = "{0} {1}";


    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      var repositoryInfo = value as RepositoryInfo;
      if (repositoryInfo != null && targetType == typeof (string))
      {
        return repositoryInfo.DisplayName;
      }

      var data = value as LocationData;
      if (data == null || targetType != typeof (string))
      {
        return null;
      }

      if (data.IsSpecial)
      {
        if (data.IsAnyLocationNode || data.IsWorkspaceStreamNode)
        {
          return data.Name;
        }
        // Fall through to make "WorkspaceStreamNode" look like the real object type.
      }

      // Non-stream locations, including special nodes not returned above, are labeled as
      // workspaces.
      if (data.IsStream)
      {
        return string.Format(SNAPSHOT_DISPLAY_FORMAT, SCMUILibraryResources.STREAM_1, data.Name);
      }
      return string.Format(SNAPSHOT_DISPLAY_FORMAT, SCMUILibraryResources.WORKSPACE_1, data.Name);
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // Meant for one-way bindings; any attempt to convert back throws.
      throw new NotSupportedException();
    }
  }
}
