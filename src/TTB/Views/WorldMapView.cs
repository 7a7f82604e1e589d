namespace TTB.Views
{
    public class WorldMapView : BasePanelView
    {
    }
}
