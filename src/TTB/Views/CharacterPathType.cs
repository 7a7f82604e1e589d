/*
 * Lists the path kinds a character can follow, with implicit values from BuyRecommend at 0 to
 * DisableReturn at 14.
 */
namespace TTB.Views
{
    public enum CharacterPathType
    {
        BuyRecommend,
        SellRecommend,
        BuyReturn,
        SellReturn,
        PushedBuy,
        PushedBuyReturn,
        PushedSell,
        PushedSellReturn,
        ComeTransition,
        LeaveTransition,
        LeaveWithTraderTransition,
        StandbyComeTransition,
        StandbyLeaveTransition,
        DisableTransition,
        DisableReturn
    }
}
