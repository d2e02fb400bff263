/*
 * Wraps a VisibilityProcessArea as a list-box entry. The constructor copies the area's name, picks
 * a project-area or team-area icon once, and keeps the area itself. All three values are read-only
 * afterwards because their setters are private.
 */
using System;
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.usercontrols.workspacepermission
{
    public class ListBox_ProjectAreaDetailItem 
    {
        private string name;
        private Uri icon;
        private VisibilityProcessArea handle;
        
        public ListBox_ProjectAreaDetailItem(VisibilityProcessArea handle)
        {
            Name = handle.Name;
            
            // Any area that is not a project area gets the team-area icon, so the choice has only
            // two outcomes.
            if (handle.IsProjectArea)
            {
                Icon = SCMImageCollection.GetImageUri("projectarea_obj.gif");
            }
            else
            {
                Icon = SCMImageCollection.GetImageUri("teamarea_obj.gif");
            }

            Handle = handle;
        }

        public String Name
        {
            get { return name;}
            private set { name = value;}
        }

        public Uri Icon
        {
            get {return icon;}
            private set {icon = value;}
        }

        public VisibilityProcessArea Handle
        {
            get { return handle; }
            private set { handle = value; }
        }
    }
}
