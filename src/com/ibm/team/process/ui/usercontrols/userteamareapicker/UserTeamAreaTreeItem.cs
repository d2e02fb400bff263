/*
 * A tree node that records whether it stands for a project area, team area or user; its icon is
 * chosen from that type and its handle.
 */
using System;
using System.Windows.Controls;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.process.ui.usercontrols.userteamareapicker
{
    public class UserTeamAreaTreeItem : TreeItem
    {
        /// <summary>
        /// This three-argument form creates a node with no parent.
        /// </summary>
        public UserTeamAreaTreeItem(String name, UserTeamAreaTreeItemType type, Object ohandle):this(name, type,null,ohandle)
        {
        }

            
        /// <summary>
        /// Set once by the constructor and read by UserTeamAreaTemplateSelector to choose the
        /// template.
        /// </summary>
        private UserTeamAreaTreeItemType type;

        // Empty parent for ids, significant for names

        public UserTeamAreaTreeItem(string strname, UserTeamAreaTreeItemType treeItemType, TreeItem parent, object ohandle) :
            base(strname, new UserTeamAreaTreeItemUtil().GetIconUri(treeItemType,ohandle), parent, ohandle)
        {
            this.type = treeItemType;
        }


        public UserTeamAreaTreeItemType Type
        {
            get { return type; }
        }
    }
}
