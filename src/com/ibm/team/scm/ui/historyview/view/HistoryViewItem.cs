/*
 * Holds the display values for one history row and raises PropertyChanged for each settable
 * display field, so a bound UI can refresh that one field. VersionId, FontStyle, FontColor and
 * ToolTip are not stored: they are computed on each read from VersionDto, IsCurrent, MergeEntry,
 * Wrapper, the client's version options and the theme. Those computed values raise no notification
 * of their own. ChangeSetRefreshHandler finds rows to refresh or discard by checking whether
 * Wrapper is a ChangeSetWrapper and comparing its change set id.
 */
namespace com.ibm.team.scm.ui.historyview.view
{
    using System;
    using System.ComponentModel;
    using System.Security.Policy;
    using System.Windows.Forms.ComponentModel;
    using System.Drawing;
    using System.Windows;
    using System.Windows.Forms;
    using System.Windows.Documents;
    using System.Windows.Media;

    using com.ibm.team.foundation.core.wrappers;
    using com.ibm.team.scm.client;
    using com.ibm.team.scm.ui.usercontrols;
    using com.ibm.team.scm.ui.util;
    using com.ibm.team.scm.common.wrappers;
    using com.ibm.team.scm.rich.rest.dto;
    using com.ibm.team.foundation.core.client;

    /// <summary>
    ///     Wrapper class for a history entry to implement INotifyPropertyChanged
    /// </summary>
    public class HistoryViewItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Besides backing MergeEntry, this is read by IsConflictPoint and IsVersionDeleted. Both
        /// look into it only when it is a ScmHistoryEntry2.
        /// </summary>
        private ScmHistoryEntry mergeEntry;
        private string comment;
        private string description;
        private Uri commentImage;
        private string creator;
        private string creationTime;
        private string addedBy;
        private string addedTime;
        private string plannedForName;
        private Uri plannedForNameImage;
        private string plannedForNameImageToolTip;
        private bool isSelected;
        /// <summary>
        /// Only the ToolTipChanged getter reads this. ToolTip itself is computed from Wrapper.
        /// </summary>
        private bool tooltipChanged;

        public ScmHistoryEntry MergeEntry
        {
            get { return mergeEntry; }
            set
            {
                mergeEntry = value;
                // Only "MergeEntry" is raised here. FontStyle, FontColor and VersionId also depend
                // on the entry, but bindings on them are not told by this setter.
                OnPropertyChanged("MergeEntry");
            }
        }

        public string Comment
        {
            get { return comment; }
            // Like the other setters, this raises the event even when the new value equals the old
            // one.
            set
            {
                comment = value;
                OnPropertyChanged("Comment");
            }
        }

        public string Description
        {
            get { return description; }
            set
            {
                description = value;
                OnPropertyChanged("Description");
            }
        }

        public Uri CommentImage
        {
            get { return commentImage; }
            set
            {
                commentImage = value;
                OnPropertyChanged("CommentImage");
            }
        }

        public string Creator
        {
            get { return creator; }
            set
            {
                creator = value;
                OnPropertyChanged("Creator");
            }
        }

        public string CreationTime
        {
            get { return creationTime; }
            set
            {
                creationTime = value;
                OnPropertyChanged("CreationTime");
            }
        }

        public string AddedBy
        {
            get { return addedBy; }
            set
            {
                addedBy = value;
                OnPropertyChanged("AddedBy");
            }
        }

        public string AddedTime
        {
            get { return addedTime; }
            set
            {
                addedTime = value;
                OnPropertyChanged("AddedTime");
            }
        }

        public string PlannedForName
        {
            get { return plannedForName; }
            set
            {
                plannedForName = value;
                OnPropertyChanged("PlannedForName");
            }
        }

        public Uri PlannedForNameImage
        {
            get { return plannedForNameImage; }
            set
            {
                plannedForNameImage = value;
                OnPropertyChanged("PlannedForNameImage");
            }
        }

        public string PlannedForNameImageToolTip
        {
            get { return plannedForNameImageToolTip; }
            set
            {
                plannedForNameImageToolTip = value;
                OnPropertyChanged("PlannedForNameImageToolTip");
            }
        }

        /// <summary>
        /// Setting VersionDto raises nothing, so a bound VersionId is not re-read when the DTO is
        /// replaced.
        /// </summary>
        public ScmVersionableIdentifier VersionDto { get; set; }

        public string VersionId
        {
            get
            {
                if (VersionDto != null)
                {
                    // Null version options fall back to the short id.
                    var isFull = (ScmClient.DefaultInstance.VersionIdentifierOptions != null &&
                                 ScmClient.DefaultInstance.VersionIdentifierOptions.ShowFullVersionId);
                    // For example, when ShowFullVersionId is true the long id is shown. When it is
                    // false, or the options are null, the short id is shown.
                    return isFull ? VersionDto.LongVersionId : VersionDto.ShortVersionId;
                }
                else if (IsVersionDeleted())
                {
                    // This is reached only when VersionDto is null and IsVersionDeleted is true.
                    // Every other row without a DTO gets the empty string below.
                    return ScmUIHistoryViewResources.DeletedVersionInHistoryText;
                }
                return String.Empty;
            }
        }

        public bool IsCurrent { get; set; }

        /// <summary>
        ///  Is this item the conflict point.
        /// </summary>
        private bool IsConflictPoint
        {
            get
            {
                // A null entry, or an entry of another type, fails the is test, so the as cast is
                // reached only for a ScmHistoryEntry2.
                return (mergeEntry is ScmHistoryEntry2) && (mergeEntry as ScmHistoryEntry2).ConflictPoint; 
            }
        }

        /// <summary>
        /// This value is computed from IsCurrent and the merge entry. No change notification is
        /// raised for it, and IsCurrent's setter raises none either.
        /// </summary>
        public string FontStyle
        {
            get
            {
                // A conflict point is bold like the current item, and FontColor also gives it the
                // conflict color.
                if (IsCurrent || IsConflictPoint)
                {
                    return "Bold";
                }
                return "Normal";
            }
        }

        public SolidColorBrush FontColor
        {
            get
            {
                if (IsConflictPoint)
                {                    
                    // The brush is requested from the theme manager on each read and is not kept
                    // on the item.
                    return ClientEnvironment.ThemeManager.GetSolidColorForConflict();
                }
                return ClientEnvironment.ThemeManager.GetSolidColorForWindowText();
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// This is assigned without notification. Callers that change the wrapper can set
        /// ToolTipChanged so that bindings re-read ToolTip.
        /// </summary>
        public Wrapper Wrapper { get; set; }

        public bool ToolTipChanged
        {
            get { return tooltipChanged; }

            // This raises "ToolTip", not its own name, so bindings re-read the tooltip computed
            // from the wrapper.
            set
            {
                tooltipChanged = value;
                OnPropertyChanged("ToolTip");
            }
        }
        public String ToolTip
        {
            // Computed from the current Wrapper on every read, so it reflects whatever wrapper is
            // set when the binding asks.
            get { return ChangeSetUtil.GetToolTip(Wrapper); }
        }

        /// <summary>
        /// The event is protected and reachable from outside only through the explicit
        /// INotifyPropertyChanged implementation.
        /// </summary>
        protected event PropertyChangedEventHandler PropertyChanged;
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                // Handlers added through the interface are stored on the protected event, which is
                // what OnPropertyChanged invokes.
                this.PropertyChanged += value;
            }

            remove
            {
                this.PropertyChanged -= value;
            }
        }

        private void OnPropertyChanged(String propertyName)
        {
            // With no subscribers the event is null, so nothing is raised.
            if (PropertyChanged != null)
            {
                // The sender is this item. The name passed in must match a public property name
                // for bindings to react. ToolTipChanged is the one setter that passes another
                // property's name.
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private bool IsVersionDeleted()
        {
            // For example, an entry with a null VersionIdentifier and a null AfterStateId counts
            // as deleted. The same entry with an AfterStateId set does not.
            if (MergeEntry is ScmHistoryEntry2)
            {
                var entry = MergeEntry as ScmHistoryEntry2;
                // An entry counts as deleted when it has no short version id and no after state.
                // Entries that are not ScmHistoryEntry2 never count as deleted.
                return (entry.VersionIdentifier == null || String.IsNullOrEmpty(entry.VersionIdentifier.ShortVersionId)) && entry.AfterStateId == null;
            }
            return false;
        }
    }
}
