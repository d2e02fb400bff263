/*
 * Wraps one intermediate change set state node for display in a WPF history view, turning its
 * numeric type code into a localized label and an image, and its date and version into display
 * strings. The deletion properties are set by callers after construction and change what Type,
 * FontColor, IsEnabled and the deletion date label return. The node and index are fixed at
 * construction; the other properties read the node each time they are called. VersionDto is also
 * assigned from outside, and VersionId falls back to fixed text when it is absent.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Media;

using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.client;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.scm.ui.historyview.view {
  public class IntermediateChangeSetStateViewItem : INotifyPropertyChanged {
    private readonly ScmIntermediateChangeNode input;

    #region Properties

    public ScmIntermediateChangeNode MergeEntry {
      get {
        return input;
      }
    }

    public String ChangeSetId {
      get {
        return input.ChangeSetId;
      }
    }

    public String ChangeSetStateId {
      get {
        return input.StateId;
      }
    }

    public String Type {
      get {
        // When the content is deleted, the plain type label is passed into the DeletedStateLabel
        // format together with the deleter's name and the formatted deletion time, so an unknown
        // type code still yields a deletion label with an empty type part.
        String type = GetLabelForType(input.Type);
        if (IsContentDeleted) {
          type = String.Format(ScmUIHistoryViewResources.DeletedStateLabel, type, DeletedByContributorName, FormattedDeletedOnDateLabel());
        }
        return type;
      }
    }

    public Uri TypeImage {
      get {
        String imageName = GetImageForType(input.Type);
        // Type codes outside 0 to 7 map to no image name, so the bound image is null rather than a
        // broken path.
        if (!String.IsNullOrEmpty(imageName)) {
          return ImagePool.GetImageUri(imageName, "states/");
        } else {
          return null;
        }
      }
    }

    public String Date {
      get {
        return DateLabelProvider.GetDateLabel(Convert.ToDateTime(input.Date));
      }
    }

    public bool IsContentDeleted { get; set; }
    public string DeletedByContributorName { get; set; }
    public long DeletedOnDateTimeStamp { get; set; }

    /// <summary>
    /// Treats the timestamp as milliseconds since the Unix epoch. Negative values skip formatting
    /// and return an empty string, while zero formats the epoch itself.
    /// </summary>
    public string FormattedDeletedOnDateLabel() {
      if (DeletedOnDateTimeStamp >= 0) {
        try {
          DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);
          // The millisecond value is divided by 1000 so fractions survive, e.g. 1500 becomes 1.5
          // seconds after the epoch. The epoch is built with an unspecified kind, which
          // ToLocalTime treats as UTC before shifting it to the local zone.
          DateTime dt = epoch.AddSeconds((double)DeletedOnDateTimeStamp / 1000).ToLocalTime();
          return string.Format("{0:f}", dt);
        }
        catch (Exception e) {
          // Values too large for DateTime make AddSeconds throw; the failure is only traced and
          // the method falls through to an empty string.
          RTCTrace.Msg(TraceLevel.Info, "Failed to format DeletedOnDateLabel: " + DeletedOnDateTimeStamp + ":" + e);
        }
      }
      return string.Empty;
    }

    public SolidColorBrush FontColor {
      get {
        return IsContentDeleted ? ClientEnvironment.ThemeManager.GetSolidColorForDeletedText() : ClientEnvironment.ThemeManager.GetSolidColorForWindowText();
      }
    }

    public bool IsEnabled {
      get {
        // Deleted states are shown greyed by FontColor and are also disabled.
        return !IsContentDeleted;
      }
    }

    public int Index { get; private set; }

    #endregion Properties

    #region Brushes

    private static SolidColorBrush GrayBrush;
    private static SolidColorBrush BlackBrush;

    /// <summary>
    /// Frozen brushes are immutable in WPF, so one static instance can be shared by every item and
    /// across threads.
    /// </summary>
    static IntermediateChangeSetStateViewItem() {
      GrayBrush = new SolidColorBrush(Colors.Gray);
      if (GrayBrush.CanFreeze) {
        GrayBrush.Freeze();
      }

      BlackBrush = new SolidColorBrush(Colors.Black);
      if (BlackBrush.CanFreeze) {
        BlackBrush.Freeze();
      }
    }
    #endregion  Brushes

    public IntermediateChangeSetStateViewItem(ScmIntermediateChangeNode input, int index) {
      this.input = input;
      Index = index;
    }

    public ScmVersionableIdentifier VersionDto {
      get; set;
    }

    public String VersionId {
      get {
        // Without a version DTO or short id, type 4 states get the deleted-version text and every
        // other type gets an empty string.
        if (VersionDto == null || string.IsNullOrEmpty(VersionDto.ShortVersionId)) {
          if (input.Type == 4)
            return ScmUIHistoryViewResources.DeletedVersionInHistoryText;
          return string.Empty;
        }
        else {
          // If the client's version options are null, the comparison with true is false and the
          // short id is shown.
          return (ScmClient.DefaultInstance.VersionIdentifierOptions?.ShowFullVersionId == true) ? VersionDto.LongVersionId : VersionDto.ShortVersionId;
        }

      }
    }

    public bool IsAnUndoState() {
      // Code 3 is the type that GetLabelForType labels with the Undo resource; a missing node
      // counts as not undo.
      return input != null && input.Type == 3; // UNDO TYPE
    }

    /// <summary>
    /// Unknown codes return an empty label instead of throwing.
    /// </summary>
    private String GetLabelForType(int type) {
      switch (type) {
        case 0:
          return ScmUIHistoryViewResources.ChangeSetState_Initial;
        case 1:
          return ScmUIHistoryViewResources.ChangeSetState_Modified;
        case 2:
          return ScmUIHistoryViewResources.ChangeSetState_Proposed;
        case 3:
          return ScmUIHistoryViewResources.ChangeSetState_Undo;
        case 4:
          return ScmUIHistoryViewResources.ChangeSetState_Delete;
        case 5:
          return ScmUIHistoryViewResources.ChangeSetState_Addition;
        case 6:
          return ScmUIHistoryViewResources.ChangeSetState_Rename;
        case 7:
          return ScmUIHistoryViewResources.ChangeSetState_Move;
        default:
          return string.Empty;
      }
    }

    private String GetImageForType(int type) {
      switch (type) {
        case 0:
          return "initial-state_obj.gif";
        case 1:
          return "modify-state_obj.gif";
        case 2:
          return "merge-state_obj.gif";
        case 3:
          return "undo-state_obj.gif";
        case 4:
          return "delete-state_obj.gif";
        case 5:
          return "add-state_obj.gif";
        case 6:
          return "rename-state_obj.gif";
        case 7:
          return "move-state_obj.gif";
        default:
          return null;
      }
    }

    #region Observables

    protected event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Forwards subscriptions to the protected event so subclasses can raise it while outside code
    /// reaches it only through the interface.
    /// </summary>
    event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged {
      add {
        PropertyChanged += value;
      }
      remove {
        PropertyChanged -= value;
      }
    }

    private void OnPropertyChanged(string propertyName) {
      // Checking for null skips raising the event when nothing has subscribed.
      if (PropertyChanged != null) {
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    #endregion Observables
  }
}
