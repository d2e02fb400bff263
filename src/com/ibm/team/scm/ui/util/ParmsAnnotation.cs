/*
 * Carries the inputs of one annotation run. The repository, path, flags, UI parent and command are
 * stored; the item, workspace, component and baseline ids are read through Wrapper on each access,
 * so Wrapper must be set first. The two exceptions keep their argument in Name without passing it
 * to the base constructor, so Message keeps its default text.
 */
using com.ibm.team.filesystem.common.wrappers;
using System;
using System.Windows;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.ui.handlers;

namespace com.ibm.team.scm.ui.util
{
    internal class ParmsAnnotation
    {
        public ITeamRepository Repository { get; set; }
        /// <summary>
        /// GetBlames overwrites a null value with the resolved path, so it is not fixed after
        /// construction.
        /// </summary>
        public String FilePath { get; set; }

        public String FileItemId
        {
            get
            {
                return Wrapper.FileItemId;
            }
        }

        public String WorkspaceId
        {
            get
            {
                return Wrapper.WorkspaceId;
            }
        }

        public String ComponentId
        {
            get
            {
                return Wrapper.ComponentId;
            }
        }

        public String BaselineItemId
        {
            get
            {
                return Wrapper.BaselineId;
            }
        }

        public FileItemWrapper Wrapper { get; set; }
        public bool IsRemoteFile { get; set; }

        public DependencyObject Parent { get; set; }

        public CommandHandler Command { get; set; }
    }

    class InvalidPathException : Exception
    {
        internal String Name { get; private set; }
        public InvalidPathException(String name) { this.Name = name; }
    }

    class InvalidContextException : Exception
    {
        internal String Name { get; private set; }
        public InvalidContextException(String name) { this.Name = name; }
    }
}
