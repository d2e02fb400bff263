/*
 * Holds the two page ids that SetActiveViewPage and SwitchView compare against.
 */
using System;

namespace com.ibm.team.filesystem.changeset.ui {

    class ChangeSetPageRegistry {
        public const String INITIAL_PAGE       = "com.ibm.team.filesystem.ui.changesetexplorer.initial";
        public const String CHANGESET_VIEW     = "com.ibm.team.filesystem.ui.changesetexplorer.changeset";

    }
}
