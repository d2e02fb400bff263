/*
 * Exposes three localized UI strings as static fields; their values are read once, when this class
 * is first used.
 */
using com.ibm.team.foundation.ui.resources;

namespace com.ibm.team.foundation.ui
{
    public static class UiUtilsCommonResources
    {
        public static readonly string Operation_in_progress = UiUtilsResources.Operation_in_progress_message;
        public static readonly string SkipAndContinue = UiUtilsResources.SkipAndContinueButtonLabel;
        public static readonly string SelectEntryToShowError = UiUtilsResources.SELECT_ENTRY_TO_SHOW_ERROR;
    }
}
