namespace com.ibm.team.foundation.ui.dialogs
{
    public interface ICheckedSelectionDialogData
    {
    }
}
