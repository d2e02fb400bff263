/*
 * Holds static, process-wide client settings: the active SCM preferences object and two
 * navigation-help flags. All three values are shared by every caller through static properties.
 */
using Microsoft.Win32;
using System;
using System.Windows;
namespace com.ibm.team.filesystem.client
{
    public class FilesystemClientEnvironment
    {
        private static IScmPreferences scmpreferences;
        /// <summary>
        /// Both flags start as false until they are set.
        /// </summary>
        private static Boolean needHelpToNavigateToPendingChanges = false;
        private static Boolean needHelpToNavigateToTeamArtifacts = false;

        /// <summary>
        /// Creates a DefaultScmPreferences on first read. Assigning null makes the next read create
        /// a new default.
        /// </summary>
        public static IScmPreferences CurrentScmPreferences
        {
            get
            {
                if (scmpreferences == null)
                {
                    scmpreferences = new DefaultScmPreferences();
                }
                return scmpreferences;
            }
            set
            {
                scmpreferences = value;
            }
        }

        public static Boolean NeedHelpToNavigateToPendingChanges
        {
            get
            {
                return needHelpToNavigateToPendingChanges;
            }
            set
            {
                needHelpToNavigateToPendingChanges = value;
            }
        }

        public static Boolean NeedHelpToNavigateToTeamArtifacts
        {
            get
            {
                return needHelpToNavigateToTeamArtifacts;
            }
            set
            {
                needHelpToNavigateToTeamArtifacts = value;
            }
        }
    }
}
