using System;
using System.Collections;
using System.Collections.Generic;
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.merges
{
    /// <summary>
    /// Captures information about the merge points at a given row. Forms a linked list with previous history
    /// </summary>
    public sealed class MergeInfo
    {
        /// <summary>
        /// The MergeInfo rows form a doubly linked chain: next points further back in history and
        /// previous points toward the newer row.
        /// </summary>
        private int[] merges;
        public int[] branches;
        public int currentBranch;
        private bool conflictPoint = false;
        private int unchangedMerge;

        private MergeInfo next = null;
        private MergeInfo previous = null;

        /// <summary>
        /// Constructing a row also sets the backward link on next. A row therefore belongs to at
        /// most one newer row.
        /// </summary>
        public MergeInfo(MergeInfo next, int currentBranch,
            int[] merges, int[] branches, int unchangedMerge)
        {
            this.currentBranch = currentBranch;
            this.merges = merges;
            this.branches = branches;
            this.next = next;
            if (next != null)
            {
                next.setPreviousInHistory(this);
            }
            this.unchangedMerge = unchangedMerge;
        }

        /// <summary>
        /// unchangedMerge indtifies the column, if any, that we are "merging" with, without having to change a column.
        /// e.g. to represent a simple progression, we need to mark that the progression has occured vertically downwards.
        /// </summary>
        /// <returns></returns>
        public int getUnchangedMerge()
        {
            return unchangedMerge;
        }

        public MergeInfo getNextInHistory()
        {
            return next;
        }

        public MergeInfo getPreviousInHistory()
        {
            return previous;
        }

        public void setPreviousInHistory(MergeInfo previous)
        {
            this.previous = previous;
        }

        /// <summary>
        /// Gets the columns that have to be collapsed together to acheive a merge
        /// </summary>
        /// <returns></returns>
        public int[] getMerges()
        {
            return this.merges;
        }

        /// <summary>
        /// Gets the columns that arent connected in merges, or simple progressions
        /// </summary>
        /// <returns></returns>
        public int[] getBranches()
        {
            return branches;
        }

        /// <summary>
        /// Gets the current branch that the current baseline is on.
        /// </summary>
        /// <returns></returns>
        public int getCurrentBranch()
        {
            return currentBranch;
        }

        /// <summary>
        /// Builds the newest row. It resets outputStates to the change's before-states, one per
        /// column, so the next call can map columns. A null change gives a single empty column.
        /// </summary>
        public static MergeInfo ComputeFirstRow(ArrayList outputStates, IMergeStates change)
        {
            if (change == null)
                return new MergeInfo(null, 0, new int[0], new int[1], -1);

            string afterState = change.GetAfterState();
            string[] beforeStates = change.GetBeforeStates() ?? new string[0];

            outputStates.Clear();
            outputStates.AddRange(beforeStates);

            int[] merges = new int[beforeStates.Length];

            int unchangedColumn = -1;
            int column = 0;

            foreach (string beforeState in beforeStates)
            {
                // Each before-state merges from its own column, so merges is simply 0, 1, 2 and so
                // on.
                merges[column] = column;

                // if we are a progression to the next row
                if (beforeState.Equals(afterState))
                {
                    unchangedColumn = column;
                }
                column++;
            }

            return new MergeInfo(null, 0, merges, new int[0], unchangedColumn);
        }

        /// <summary>
        /// Builds the row for an older change on top of this one. It fills beforeStatesList with
        /// the state shown in each column for the next call. afterStatesList is treated as the
        /// column layout that the previous call produced.
        /// </summary>
        public MergeInfo ComputePredecessorRow(
            ArrayList beforeStatesList,
            ArrayList afterStatesList,
            IMergeStates change,
            bool isLast
            )
        {
            // With no change, every column continues straight down. On the last row only the
            // occupied columns continue, because empty columns have nothing below them.
            if (change == null)
            {
                List<int> branches = new List<int>();

                int index = 0;

                foreach (string baselineId in afterStatesList)
                {
                    if (baselineId != null || !isLast)
                    {
                        branches.Add(index);
                    }
                    index++;
                }

                return new MergeInfo(this, -1, new int[0], branches.ToArray(), -1);
            }

            Hashtable hashtable = new Hashtable();

            // Build up a linked list of available columns.
            LinkedList<int> col_free_queue = new LinkedList<int>();

            int iColumn = 0;

            // FIRST THING WE DO IS BUILD A MAP OF THE CURRENT AFTERSTATE TO THE COLUMN THAT
            // REPRESENTS IT. 
            // ALL UNOCCUPIED COLUMNS ARE ADDED TO THE FREE LIST
            foreach (string baselineId in afterStatesList)
            {
                if (baselineId != null)
                {
                    hashtable[baselineId] = iColumn;
                }
                else
                {
                    col_free_queue.AddLast(iColumn);
                }

                iColumn++;
            }

            // the Before states of the current change
            // these are the afterStates of the chronologically previous Change
            string[] beforeStates = change.GetBeforeStates() ?? new string[0];

            // On the last row the null-id before-state is dropped because nothing earlier exists
            // to connect to. filter throws if any before-state is null.
            if (isLast)
            {
                beforeStates = filter(beforeStates, change.NullId);
            }

            string activeAfterState = change.GetAfterState();

            // the set of states that exist before
            HashSet<string> states = new HashSet<string>();

            // create a tentative list of states we want to locate
            foreach (string afterState in afterStatesList)
            {
                if (afterState != null)
                {
                    states.Add(afterState);
                }
            }

            // remove the after state (tentatively)
            states.Remove(activeAfterState);

            // add new before states (we've already seen these afterstates), or null!
            foreach (string beforeState in beforeStates)
            {
                if (beforeState != null)
                {
                    // null is special, dont add this, since we would not have seen it before
                    // if it is the new column, we will always add it later
                    if (!isLast || !beforeState.Equals(change.NullId))
                    {
                        states.Add(beforeState);
                    }
                }
            }

            // the column for the mapping we make
            int column = -1;

            int maxColumns = afterStatesList.Count;
            
            // the new afterState has already been encountered

            if (activeAfterState != null && hashtable.ContainsKey(activeAfterState))
            {
                column = (int)hashtable[activeAfterState];
            }
            else
            /* Map this null afterState to the right free column */
            {
                if (col_free_queue.Count == 0)
                {
                    column = maxColumns;
                    maxColumns++;
                }
                else
                {
                    column = col_free_queue.First.Value;
                    col_free_queue.RemoveFirst();
                }

                // mark this as an occupied column
                if (activeAfterState != null)
                {
                    hashtable[activeAfterState] = column;
                }
            }

            /* There are two cases to consider at this point.
             *
             * One case is that the next afterState has already
             * been encountered, and the column corresponding to
             * the current afterState is no longer required.
             *
             * The other case is that the next afterState needs to have
             * a column reserved for it so that we can keep track of it.
             *
             * In either case, after dealing with the next afterState we should
             * free up the column that we are currently holding on to.
             */

            int unchangedMerge = -1;

            // When the state also occurs earlier in history, its column stays occupied and is
            // marked as continuing straight down. Otherwise the column is freed at the front of
            // the queue so it is reused first.
            if (activeAfterState != null && states.Contains(activeAfterState))
            {
                unchangedMerge = column;
            }
            else
            {
                col_free_queue.AddFirst(column);
            }


            int colIndex = 0;

            // this hashtable holds the mappings for the columns of our index and for the indices of the before states
            Hashtable stateToColumnMap = new Hashtable();

            // map our colums to the before states
            foreach (string state in states)
            {
                int stateCol = 0;

                if (state == null || !hashtable.ContainsKey(state))
                {
                    if (col_free_queue.Count == 0)
                    {
                        stateCol = maxColumns;
                        maxColumns++;
                    }
                    else
                    {
                        stateCol = col_free_queue.First.Value;
                        col_free_queue.RemoveFirst();
                    }
                }
                else
                {
                    // MUST BE MAPPED!
                    stateCol = (int)hashtable[state];
                }

                if (state != null)
                    stateToColumnMap[state] = stateCol;
            }


            // we want an ordered list of the columns that we are going to connect during a merge.
            List<int> primaryLineList = new List<int>();
            foreach (string state in beforeStates)
            {
                // Every before-state must be in stateToColumnMap. A missing one would make the
                // unboxing cast fail.
                int mask = (int)stateToColumnMap[state];

                primaryLineList.Add(mask);
            }

            // Starts at -1 for every column, meaning the column does not continue. Columns
            // appended in this step stay -1.
            int[] branches_row = new int[maxColumns];

            for (int i = 0; i < branches_row.Length; i++)
            {
                branches_row[i] = -1;
            }

            colIndex = 0;

            foreach (string afterState in afterStatesList)
            {
                int test = 0;

                // if we have a mapping for this afterstate
                if (afterState != null && stateToColumnMap.ContainsKey(afterState))
                {
                    // get the column that its mapped to
                    test = (int)stateToColumnMap[afterState];

                    int col = test;
                    if (col != -1)
                    {
                        //  we are also guaranteed to find mergepoints, since we are not
                        // alterring the entries for existing branch points beyond simply marking things as used/unused
                        branches_row[col] = colIndex;
                    }
                }

                colIndex++;
            }

            // Converts the state-to-column map back into a column-ordered list, with null for
            // empty columns, so it becomes the layout for the next older row.
            string[]  reverse = new string[maxColumns];

            colIndex = 0;

            for (; colIndex < reverse.Length; colIndex++)
                reverse[colIndex] = null;

            // the stateToColumnMap now correctly conatins any columns in this set
            foreach (string afterState in stateToColumnMap.Keys)
            {
                colIndex = (int)stateToColumnMap[afterState];

                if (colIndex != -1)
                    reverse[colIndex] = afterState;
            }

            beforeStatesList.Clear();

            for (int i = 0; i < reverse.Length; i++)
            {
                string id = reverse[i];
                beforeStatesList.Add(id);
            }

            MergeInfo mergeInfo = new MergeInfo(this, column, primaryLineList.ToArray(), branches_row, unchangedMerge);
            return mergeInfo;
        }

        private string[] filter (string[] ids, string exclude)
        {
            List<string> filteredStates = new List<string>();
            foreach (string state in ids)
            {
                if (!state.Equals(exclude))
                {
                    filteredStates.Add(state);
                }
            }
            return filteredStates.ToArray();

        }

        public bool isConflictPoint()
        {
            return conflictPoint;
        }

        public void setConflictPoint(bool isConflictPoint)
        {
            conflictPoint = isConflictPoint;
        }
    }
}
