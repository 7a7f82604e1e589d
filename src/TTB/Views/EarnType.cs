/*
 * Lists earning kinds; a default EarnType is IAP, value 0.
 */
namespace TTB.Views
{
    public enum EarnType
    {
        IAP,
        DuplicatedTrader,
        OfflineVault,
        Others,
        DuplicatedEventItem
    }
}
