using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.ignores;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.labels;
using System;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// To encapsulate a CM Ignore rule
    /// </summary>
    public class Pattern
    {
        private string sandbox;
        private string name;
        private string scope;
        private string sharedir;
        private string path;
        private JazzIgnoreRuleDTO rule;

        /// <summary>
        /// With no sandbox or share directory, Directory returns null for a rule-based pattern.
        /// </summary>
        public Pattern(JazzIgnoreRuleDTO rule) : this(null, null, rule) {  }

        public Pattern(string sandbox, string sharedir, JazzIgnoreRuleDTO rule)
        {
            this.sandbox = sandbox;
            this.sharedir = sharedir;
            this.rule = rule;
        }

        public Pattern(string sandbox, string name, string scope, string sharedir, string path)
        {
            this.sandbox = sandbox;
            this.name = name;
            this.scope = scope;
            this.sharedir = sharedir;
            this.path = path;
        }

        /**
         * Gets the display name of this pattern
         */
        public String Name
        {
            get
            {
                if (rule != null)
                {
                    return (rule.Pattern); // the pattern...
                }
                else
                {
                    return name;
                }
            }
        }

        /**
         * Gets the scope formatted for display as global or local
         */
        public String DisplayScope
        {
            get
            {
                String scope = rule != null ? rule.Scope : this.scope;

                // Both these scope values display as global; any other value, including null,
                // displays as local.
                if (scope == "project-global" || scope == "directory-recursive") // $NON-NLS-1$ // $NON-NLS-2$
                {
                    return SCMUILibraryResources.GLOBAL_SCOPE;
                }
                else
                {
                    return SCMUILibraryResources.LOCAL_SCOPE;
                }
            }
        }

        /**
         * Gets the scope of this pattern
         */
        public String Scope
        {
            get
            {
                if (rule != null)
                {
                    return rule.Scope;
                }
                else
                {
                    return scope;
                }
            }
        }

        /// <summary>
        /// Gets the location of this pattern as a relative path. This will
        ///  - Return the path relative to the component for a rule
        ///  - Return the path relative to the workspace for a path, or if scope is project-global, then relative to the project
        /// </summary>
        public String Location
        {
            get
            {
                if (rule != null)
                {
                    return (PathUtil.GetResourcePath(rule.Path));
                }
                else
                {
                    // For a path-based pattern the location starts from the directory holding the
                    // path, unless the scope is project-global.
                    String resolvedPath = Directory;
                    if (scope == "project-global") // $NON-NLS-1$
                    {
                        resolvedPath = sharedir;
                    }
                    // Paths are made relative to the sandbox when known, otherwise to the parent
                    // of the share directory.
                    return FilesystemClient.DefaultInstance.GetRelativePath(resolvedPath, sandbox != null ? sandbox : ResilientPath.GetDirectoryName(sharedir));
                }
            }
        }

        /// <summary>
        /// Location with the LR mark
        /// </summary>
        public String LRLocation
        {
            get
            {
                return LabelUtil.AddLRMinFilePath(Location);
            }
        }

        public string Directory
        {
            get
            {
                if (rule != null)
                {
                    FilesystemClient fsClient = FilesystemClient.DefaultInstance;
                    // A rule-based pattern needs a share directory to build an OS path; without
                    // one it returns null.
                    if (!string.IsNullOrEmpty(sharedir))
                    {
                        return fsClient.GetOSPath(sandbox != null ? sandbox : ResilientPath.GetDirectoryName(sharedir), Location,
                            null);
                    }
                }
                else
                {
                    return ResilientPath.GetDirectoryName(path);
                }
                return null;
            }
        }
    }
}
