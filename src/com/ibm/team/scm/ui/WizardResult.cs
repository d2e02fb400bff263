/*
 * Outcome of a wizard with exactly two values: Finished or Canceled.
 */
using com.ibm.team.foundation.ui.wizards;
namespace com.ibm.team.scm.ui
{
    public enum WizardResult
    {
        Finished,
        Canceled,
    }
}
