/*
 * Shows a modal window listing file locks grouped by the contributor holding them, and reports
 * which button closed it. The two public constructors choose the icon, the messages and the
 * visible buttons, after the private constructor has done the shared setup.
 * InitialiseLockDicntionary walks each stream, component and versionable lock report. For each
 * lock it calls AddIntoContributor2LockKeys, which records a lock key under the contributor and
 * stores a fallback LockData built from SyncCache names. It then resolves contributor and lock
 * names through LockedResourcesCache, falling back to the repository and the fallback entries, and
 * binds the resulting ContributorData list to the tree. Button handlers set dialogResult, which
 * ShowLocksHeldDialog returns. The two Details buttons show or hide the lock panel and resize the
 * window.
 */
namespace com.ibm.team.scm.ui.dialogs {
    using System;
    using System.Drawing;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using com.ibm.team.repository.common;
    using com.ibm.team.repository.client.internalimpl;
    using com.ibm.team.filesystem.client;
    using com.ibm.team.filesystem.client.registry;
    using com.ibm.team.filesystem.rest.client.locks;
    using com.ibm.team.foundation.ui.wpf;
    using com.ibm.team.scm.ui.resources;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Interop;
    using System.Windows.Media.Imaging;
    using com.ibm.team.foundation.ui;
    using com.ibm.team.foundation.ui.dialogs;
    
    
    /// <summary>
    /// Interaction logic for LocksHeldDialog.xaml
    /// </summary>
    public partial class LocksHeldDialog : RTCWindow {
        
        /// <summary>
        /// Stays Cancel when the window is closed without pressing OK, Yes or No.
        /// </summary>
        private MessageBoxResult dialogResult = MessageBoxResult.Cancel;
        
        private StreamLockReportDTO[] locks;
        
        /// <summary>
        /// Maps a lock key to a LockData named from SyncCache; read only when LockedResourcesCache
        /// has no info for that key.
        /// </summary>
        private Dictionary<string, LockData> lockDataDictionary = new Dictionary<string, LockData>();
        
        /// <summary>
        /// Contributor item id to that contributor's lock keys; the HashSet drops a repeated
        /// file/component/stream lock for the same contributor.
        /// </summary>
        private Dictionary<string, HashSet<string>> Contributor2LockKeys;

        public ObservableCollection<ContributorData> Contributors;

        public class LockData {
            
            public string Decorator {
                get {
                    // Formats the stream name first, then the component name.
                    return String.Format(SCMUILibraryResources.LocksWereHeld_Decorator, this.StreamName, this.ComponentName);
                }
            }
            
            public string FileName { get; set; }
            
            public string ComponentName { get; set; }
            
            public string StreamName { get; set; }
            
            public LockData(string fileName, string componentName, string streamName) {
                this.FileName = fileName;
                this.ComponentName = componentName;
                this.StreamName = streamName;
            }
        }
        
        public class ContributorData {
            
            public string ContributorName { get; set; }
            
            public ObservableCollection<LockData> Locks { get; set; }
            
            public ContributorData(string contributorName) {
                this.ContributorName = contributorName;
                this.Locks = new ObservableCollection<LockData>();
            }
        }

        /// <summary>
        /// Release or acquire prompt: question icon, Yes/No buttons and the remember checkbox, with
        /// message inserted into the formatted text.
        /// </summary>
        public LocksHeldDialog(DependencyObject parent, StreamLockReportDTO[] locks, bool toRelease, string message) : 
                this(parent, locks, global::System.Drawing.SystemIcons.Question) {
            if (toRelease) {
                TextBlock_DetailsMessage.Text = SCMUILibraryResources.LocksToReleaseLabel;
                TextBlock_Message.Text = String.Format(SCMUILibraryResources.LocksHeldDialog_ReleaseLockMessage, message);
            }
            else {
                TextBlock_DetailsMessage.Text = SCMUILibraryResources.LocksToAcquireLabel;
                TextBlock_Message.Text = String.Format(SCMUILibraryResources.LocksHeldDialog_AcquireLockMessage, message);
            }
            
            RememberCheckBox.Visibility = Visibility.Visible;
            this.Button_OK.Visibility = Visibility.Hidden;
            this.Button_Yes.Visibility = Visibility.Visible;
            this.Button_No.Visibility = Visibility.Visible;
        }
        
        /// <summary>
        /// Warning-icon variant with only the OK button. The texts are replaced only when toDeliver
        /// is false; otherwise the TextBlocks keep the text they already have.
        /// </summary>
        public LocksHeldDialog(DependencyObject parent, StreamLockReportDTO[] locks, bool toDeliver) : 
                this(parent, locks, global::System.Drawing.SystemIcons.Warning) {
            if (!toDeliver) {
                TextBlock_DetailsMessage.Text = SCMUILibraryResources.LocksWereHeldLabel;
                TextBlock_Message.Text = SCMUILibraryResources.LocksHeldDialog_LocksWereHeldMessage;
            }
        }
        
        /// <summary>
        /// Runs before the body of either public constructor, so their text and button settings
        /// override what is set here.
        /// </summary>
        private LocksHeldDialog(DependencyObject parent, StreamLockReportDTO[] locks, Icon icon) {
            this.InitializeComponent();
            WPFUtil.ParentToWin32Window(parent, this);

            // Converts the GDI icon into a WPF bitmap, and the image is sized to the icon's own
            // pixel size.
            var src = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            this.Image_Message.Width = src.Width;
            this.Image_Message.Height = src.Height;
            this.Image_Message.Source = src;
            
            this.locks = locks;

            // Must follow the assignment above, because it reads this.locks.
            InitialiseLockDicntionary();
            
            // The lock list starts collapsed, with only the expanding Details button shown.
            Button_Details1.Visibility = Visibility.Visible;
            Button_Details2.Visibility = Visibility.Hidden;
            StackPanel_Locks.Visibility = Visibility.Hidden;
        }
        
        /// <summary>
        /// Places the element in grid row 2, spanning columns 1 and 2, with a 10-unit top and
        /// bottom margin; a second call adds another element to the same cell.
        /// </summary>
        public void SetDialogContent(FrameworkElement extraContent) {
            Thickness margin = new Thickness(0, 10, 0, 10);
            extraContent.Margin = margin;
            this.LayoutRoot.Children.Add(extraContent);
            Grid.SetRow(extraContent, 2);
            Grid.SetColumn(extraContent, 1);
            Grid.SetColumnSpan(extraContent, 2);
        }
        
        /// <summary>
        /// Blocks until the window closes, then returns the value set by a button handler, or
        /// Cancel.
        /// </summary>
        public MessageBoxResult ShowLocksHeldDialog() {
            WPFUtil.ShowModalDialog(this);
            return this.dialogResult;
        }
        
        private void OnClick_Button_OK(object sender, RoutedEventArgs e) {
            this.dialogResult = MessageBoxResult.OK;
            // Setting DialogResult closes the modal window.
            this.DialogResult=true;
        }
        
        private void OnClick_Button_Yes(object sender, RoutedEventArgs e) {
            this.dialogResult = MessageBoxResult.Yes;
            this.DialogResult=true;
        }
        
        private void OnClick_Button_No(object sender, RoutedEventArgs e) {
            this.dialogResult = MessageBoxResult.No;
            this.DialogResult=true;
        }
        
        public bool Remember {
            get {
                // IsChecked is nullable; only true counts, so null or indeterminate reads as
                // false.
                return (this.RememberCheckBox.IsChecked == true);
            }
        }

        private void InitialiseLockDicntionary() {
            // Null report arrays at any level are skipped, so an empty or null locks array yields
            // no contributors.
            Contributor2LockKeys = new Dictionary<String,HashSet<string>>();
            
            String streamId;
            String componentId;
            String fileId;
            String contributorId;
            if (locks != null) {
                foreach (StreamLockReportDTO stream in locks) {
                    streamId = stream.StreamItemId;
                    
                    if (stream.ComponentLockReports != null) {
                        foreach (ComponentLockReportDTO component in stream.ComponentLockReports) {
                            componentId = component.ComponentItemId;
                            
                            if (component.VersionableLocks != null) {
                                foreach (VersionableLockDTO versionableLock in component.VersionableLocks) {
                                    fileId = versionableLock.VersionableItemId;
                                    contributorId = versionableLock.ContributorItemId;
                                    
                                    // Contributor2LockKeys ends up with one entry per contributor,
                                    // however many locks that contributor holds.
                                    AddIntoContributor2LockKeys(contributorId, fileId, componentId, streamId);
                                }
                            }
                        }
                    }
                }
            }
            
            Contributors = new ObservableCollection<ContributorData> ();
            
            LockedResourcesCache cache = LockedResourcesCache.Instance;
            bool found = false;
            foreach (KeyValuePair<string, HashSet<string>> pair in Contributor2LockKeys) {
                // found is overwritten by each call, so it reflects only the current contributor.
                string contributorName = cache.GetContributorName(pair.Key, out found);
                // If the repository also returns null, the name stays whatever the cache returned.
                if (!found) {
                    // lookup user name online if not in cache
                    TeamRepositoryClient repository = TeamRepositoryClient.DefaultInstance;
                    com.ibm.team.repository.Contributor contributor = repository.GetContributor(pair.Key);
                    if (contributor != null)
                        contributorName = contributor.Name;
                }
                ContributorData contributorData = new ContributorData(contributorName);
                
                contributorData.Locks = new ObservableCollection<LockData>();
                
                // Prefers LockedResourcesCache details for the key, else the SyncCache-based
                // entry; a key found in neither is left out of the list.
                foreach (String lockKey in pair.Value) {
                    LockData lockData;
                    LockedResourcesCache.LockedResourcesInfo info = cache.GetTeamLockInfo(lockKey);
                    if (info != null) {
                        lockData = new LockData(info.FileName, info.ComponentName, info.StreamName);
                    }
                    else {
                        lockDataDictionary.TryGetValue(lockKey, out lockData);
                    }
                    
                    if (lockData != null)
                        contributorData.Locks.Add(lockData);
                }
                
                Contributors.Add(contributorData);
            }

            TreeView_Locks.DataContext = Contributors;
        }
        
        private void OnClick_Button_Details1(object sender, RoutedEventArgs e) {   
            Button_Details1.Visibility = Visibility.Hidden;
            Button_Details2.Visibility = Visibility.Visible;
            StackPanel_Locks.Visibility = Visibility.Visible;
            // prevHeight is the panel height saved by the last Details2 click; it is 0 until then,
            // so the first expand leaves the height unchanged.
            Height = ActualHeight + prevHeight;
        }
        
        double prevHeight;

        private void AddIntoContributor2LockKeys(string contributorId, string fileId, string componentId,
                string streamId) {

            // Ids are joined without a separator: file "f1", component "c1" and stream "s1" give
            // "f1c1s1".
            String hashKey = fileId + componentId + streamId;
            
            HashSet<string> lockSet;
            // The first lock for a contributor creates that contributor's set.
            if (!Contributor2LockKeys.TryGetValue(contributorId, out lockSet)) {
                lockSet = new HashSet<string>();
                lockSet.Add(hashKey);
                Contributor2LockKeys[contributorId] = lockSet;
            } else {
                lockSet.Add(hashKey);
            }
            
            SyncCache cache = SyncCache.Instance;
            String fileName = cache.GetVersionableName(componentId, fileId);
            String componentName = cache.GetComponentName(componentId);
            // The stream id is shown as the name unless a report with a matching StreamItemId is
            // found; the first match wins.
            String streamName = streamId;
            if (locks != null) {
                foreach (StreamLockReportDTO stream in locks) {
                    if (stream.StreamItemId.Equals(streamId)) {
                        streamName = stream.StreamName;
                        break;
                    }
                }
            }

            LockData lockData = new LockData(fileName, componentName, streamName);
            // A repeated key overwrites the earlier entry with an equal one.
            lockDataDictionary[hashKey] = lockData;
        }

        
        private void OnClick_Button_Details2(object sender, RoutedEventArgs e) {
            // The panel height is saved before the panel is hidden, so the next expand can add it
            // back.
            prevHeight = StackPanel_Locks.ActualHeight;
            Button_Details1.Visibility = Visibility.Visible;
            Button_Details2.Visibility = Visibility.Hidden;
            StackPanel_Locks.Visibility = Visibility.Hidden;
            Height = ActualHeight - prevHeight;
        }
    }
}
