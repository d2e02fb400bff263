/*
 * Wraps one search hit, either a file or a symbolic link, as a bindable row for the search results
 * view. The creator sets the item, names, path and version after construction and then calls
 * updateForLock. ItemId, Wrapper and the lock refresh all read those later-set properties. Lock
 * state comes from a cache shared with the other results of the same search. Changes to the lock
 * text, overlay and color raise PropertyChanged so a bound view redraws.
 */
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.foundation.common.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.itemssources;
using System;
using System.ComponentModel;
using com.ibm.team.scm.client;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.scm.ui.searchdata
{
	/// <summary>
	/// A FileViewObject represents a file in a given location
	/// </summary>
	public class FileViewObject : ISearchResultObject, INotifyPropertyChanged
	{
			
		private Value dto;
		private string repoURL;
		private string icon;
		
		private bool locationIsStream;
		private string locationIcon;
		
		private ItemType type;
		
		// files and symlinks are modeled using FileItem and SymbolicLink Versionables
		// but in the ui we want to just use the FileItemWrapper/Wrapper to fit properly into the tabs system, 
		// therefore we have to cache the FileitemWrapper here for use later.
		FileItemWrapper _fileItemWrapper;
		SymbolicLinkItemWrapper _symlinkWrapper;
		
		
		public enum ItemType
		{
			FILE, SYM_LINK, UNKNOWN
		};
		
		public ITeamRepository repository;

		public LockedRepositoryItemsCache LockedItemsCache { get; private set; }

		/// <summary>
		/// Set by UpdateLockDetailsForFile to the cache's lock info when the item is locked, and to
		/// null otherwise.
		/// </summary>
		public LockedResourcesCache.LockedResourcesInfo lockInfo;
		private string lockDecorator;
		private string overlay3;
		private string lockColor;

		/// <summary>
		/// Applied to LockColor: user locks get COLOR_USERLOCK and every other lock gets
		/// COLOR_TEAMLOCK.
		/// </summary>
		public const string COLOR_USERLOCK = "#FF0661F0"; // blue
		public const string COLOR_TEAMLOCK = "#FFCB6000"; // orange

		public ComponentWrapper compWrapper { get; set; }
		
		
		/// <summary>
		/// Both icons are fixed here from the type and the stream flag. The item fields stay unset
		/// until the caller assigns them, so ItemId and Wrapper cannot be used before then.
		/// </summary>
		public FileViewObject(ITeamRepository repository, Value dto, ComponentWrapper wrapper, ItemType type, bool isStream, LockedRepositoryItemsCache LockedItemsCache)
		{
			this.dto = dto;
			
			this.repoURL = repository.ConnectionInfo.RepositoryURI;
			this.compWrapper = wrapper;
			
			this.repository = repository;

			locationIsStream = isStream;
			this.type = type;
			this.LockedItemsCache = LockedItemsCache;
			
			icon = GetIcon();
			locationIcon = locationIsStream ? "stream_obj.gif" : "workspace_obj.gif";
		}
		
		
		/// <summary>
		/// Any type other than FILE, including UNKNOWN, gets the symbolic link icon.
		/// </summary>
		private string GetIcon()
		{
			if (!type.Equals(ItemType.FILE)){
			 	return SCMImageCollection.SYM_LINK_ICON;

			} else {
				return "file_obj.gif";
			}
		}
		
		public Value DTO{
			get{ return dto; }
			set{ dto = value; } 
		}
		
		public bool LocationIsStream {
			get { return locationIsStream; }
			set { locationIsStream = value; }
		}
		
		public string ObjectType
		{
			get { return type.ToString(); }
		}
		
		public string RepositoryURL
		{
			get { return repoURL; }
		}
		
		public string FontStyle
		{
			get{ return "Normal"; }
		}
		
		/// <summary>
		/// convenient way to access version Id of versionable item
		/// </summary>
		/// <value>
		/// The current version id by shortcut. This will take the form of $BaseLineNumber.$ChangeSetDepth
		/// 
		/// eg:  125.2
		/// </value>	
		public string VersionId
		{
			// Reads the global display option on every get, so a changed option shows at the next
			// read. Returns empty text when no version identifier has been set.
			get {
				if(VersionDto != null)
				{	
					bool showFullVersionId = ScmClient.DefaultInstance.VersionIdentifierOptions.ShowFullVersionId;
					if(showFullVersionId)
					{
						return VersionDto.LongVersionId;
					}else 
					{
						return VersionDto.ShortVersionId;	
					}
				}
				
					return string.Empty;
			}
		}
		
		public FileItem FileItem { get; set; }
		
		public SymbolicLink SymLinkItem { get; set; }
		
		public string FileName { get; set; }
		
		public string LocationName { get; set; }
		
		public string Component { get; set; }
		
		public string Path { get; set; }
		
		public string workspaceId { get; set; }
		
		public ScmVersionableIdentifier VersionDto{get; set;}
		
		
		/// <summary>
		/// LockDecorator is the text overlay on the file showing who has locked it.
		/// </summary>
		public string LockDecorator
		{
			get { return lockDecorator; }
			set {
				lockDecorator = value;
				OnPropertyChanged("LockDecorator");
			}
		}
		public string Overlay3
		{
			get { return overlay3; }
			set {
				overlay3 = value;
				OnPropertyChanged("Overlay3");
			}
		}
		public string LockColor
		{
			get { return lockColor; }
			set {
				lockColor = value;
				OnPropertyChanged("LockColor");
			}
		}
		
		public string Icon
		{
			get{ return icon; }
		}
		
		public string LocationIcon
		{
			get{ return locationIcon; }
		}
		
		/// <summary>
		/// Returns null for UNKNOWN. For FILE or SYM_LINK, the matching item property must already
		/// be set.
		/// </summary>
		public string ItemId
		{
			get
			{
				switch( type ){
					case ItemType.FILE:
						return FileItem.ItemId;
					case ItemType.SYM_LINK:
						return SymLinkItem.ItemId;
					default:
						return null;
				}
			}
		}
		public string ComponentId
		{
			get
			{
				return compWrapper.ComponentId;	
			}
		}
		
		/// <summary>
		/// Creates the wrapper for this type on first use and caches it, so later reads return the
		/// same instance. The file wrapper takes the stored DTO, while the symbolic link wrapper
		/// takes the item itself plus null. UNKNOWN yields null.
		/// </summary>
		public Wrapper Wrapper
		{
			get{
				
				switch (type){
					case ItemType.FILE:
						{
							
							if(_fileItemWrapper != null){
								return _fileItemWrapper;
							}
							
							// No backing wrapper exists, create one manually								
							_fileItemWrapper = new FileItemWrapper(compWrapper, FileItem.ItemId, FileItem.Name, FileItem.StateId, dto);
							_fileItemWrapper.ViewHint = WrapperViewContext.All;
							
							return _fileItemWrapper;								
						}
				case ItemType.SYM_LINK:
						{
							if(_symlinkWrapper != null){
								return _symlinkWrapper;
							}
							
							// No backing wrapper exists, create one manually								
							_symlinkWrapper = new SymbolicLinkItemWrapper(compWrapper,  SymLinkItem.ItemId, SymLinkItem.Name, SymLinkItem, null);
							_symlinkWrapper.ViewHint = WrapperViewContext.All;
							
							return _symlinkWrapper;
						}
					default:
						return null;
				}
			}
		}
		
		// support for notify propety changed: 
		protected event PropertyChangedEventHandler PropertyChanged;
		 
	    /// <summary>
	    /// This explicit interface implementation forwards subscriptions to the protected event, so
	    /// binding code reaches it through INotifyPropertyChanged.
	    /// </summary>
	    event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
	    {
	        add { PropertyChanged += value; }
	        remove { PropertyChanged -= value; }
	    }
	
	    protected void OnPropertyChanged(string propertyName)
	    {
	        if (PropertyChanged != null)
	            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
	    }

		#region ISearchResultObject Members

		public void RefreshLockStatus()
		{
			RefreshLockStatusOfVersionableInBackground();
		}

		public string GetVersionableItemType()
		{
		    switch (type)
			{
			case ItemType.FILE:
				return "FileItem";
			case ItemType.SYM_LINK:
				return "SymbolicLink";
		    default:
				return String.Empty;
			}
		}

		public string GetVersionableItemTypeNamespace()
		{
			return "com.ibm.team.filesystem";
		}

		#endregion


	    /// <summary>
	    /// Refreshes this item's lock entry in the shared cache in a background operation with
	    /// hidden progress. The completion callback ignores its cancelled and error arguments and
	    /// always reapplies the lock details from the cache.
	    /// </summary>
	    private void RefreshLockStatusOfVersionableInBackground()
	    {
	        OperationRunner<Object, Object> opRunner = new OperationRunner<object, object>(new HiddenProgressViewer());

	        opRunner.Run((object opInput, IProgressMonitor monitor) =>
	        {
	            LockedItemsCache.RefreshLockStatusForVersionable(ComponentId, ItemId, GetVersionableItemType(), GetVersionableItemTypeNamespace(), monitor);
	            return null;
	        },
	        null,
	        (object opInput, object result, bool cancelled, Exception error) =>
	        {
	            UpdateLockDetailsForFile(this, ComponentId, ItemId);
	        });
		}

		/// <summary>
		/// Must run after FileItem or SymLinkItem and compWrapper are set, because it reads ItemId
		/// and ComponentId.
		/// </summary>
		public void updateForLock()
		{
			UpdateLockDetailsForFile(this, ComponentId, ItemId);
		}

		/// <summary>
		/// Update the node's information about whether the file is locked, and by whom
		/// </summary>
		/// <param name="node"></param>
		/// <param name="componentId"></param>
		/// <param name="versionableId"></param>
		private void UpdateLockDetailsForFile(FileViewObject node, string componentId, string versionableId)
		{
			LockedResourcesCache.LockedResourcesInfo lockInfo;
			// When the item is locked, all four lock properties are filled: a user lock gets the
			// blue overlay and user color, and any other lock gets the orange overlay and team
			// color. When it is not locked, all four are cleared to null. Every property set
			// raises PropertyChanged.
			if (LockedItemsCache.IsResourceLocked(componentId, versionableId, out lockInfo))
			{
				node.lockInfo = lockInfo;
				node.LockDecorator = GetFileLockDecorator(lockInfo);
				node.Overlay3 = lockInfo.IsUserLock ? "lock_blue_ovr.gif" : "lock_orange_ovr.gif";
				node.LockColor = lockInfo.IsUserLock ? FileViewObject.COLOR_USERLOCK : FileViewObject.COLOR_TEAMLOCK;
			}
			else
			{
				node.lockInfo = null;
				node.LockDecorator = null;
				node.Overlay3 = null;
				node.LockColor = null;
			}
		}
		
		private string GetFileLockDecorator(LockedResourcesCache.LockedResourcesInfo lockInfo)
		{
			if(lockInfo != null)
			{
				//lockInfo is the file being locked, or the folder containing it
				if(lockInfo.IsUserLock)
				{
					return String.Format(ScmUILibraryCommonMessages.ResourceLockedDecorator, ScmUILibraryCommonMessages.LockInfoContributorName_User, lockInfo.StreamName);
				}
				else
				{
					// For a lock that is not the user's, the component name is shown when present,
					// and otherwise the contributor name looked up in the cache. The user's own
					// lock shows the user label instead. Both cases fill the same format string
					// together with the stream name.
					string name = lockInfo.ComponentName ?? LockedItemsCache.GetContributorName(lockInfo.ContributorId);
					return String.Format(ScmUILibraryCommonMessages.ResourceLockedDecorator, name, lockInfo.StreamName);
				}
			}
			return null;
		}
	}
}
