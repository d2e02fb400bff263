/*
 * Carries the snapshot wrapper for a snapshot delete, stored as given in a readonly field.
 */
using System;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.scm.common.events
{
    public class SnapshotDeleteEventArgs : EventArgs
    {
        public readonly SnapshotWrapper snapshotWrapper;

        public SnapshotDeleteEventArgs(SnapshotWrapper snapshotWrapper)
        {
            this.snapshotWrapper = snapshotWrapper;
        }
    }
}
