namespace com.ibm.team.foundation.ui.dialogs.validation
{
    /// <summary>
    /// The value an InputDialog edits. An implementation that is also an IDataErrorInfo reports,
    /// for the column "Value", why the value is not acceptable; the dialog's OK button stays
    /// disabled while it does.
    /// </summary>
    public interface IValidateableInput
    {
        string Value { get; set; }
    }
}
