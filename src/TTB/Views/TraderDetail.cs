/*
 * Lists three trader states; a default value is Active, 0.
 */
namespace TTB.Views
{
    public enum TraderDetail
    {
        Active,
        Disable,
        None
    }
}
