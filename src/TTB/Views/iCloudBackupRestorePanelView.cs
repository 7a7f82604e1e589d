namespace TTB.Views
{
    public class iCloudBackupRestorePanelView : BasePanelView
    {
    }
}
