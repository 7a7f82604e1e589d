/*
 * Names the kinds of task a quest can require, each with a fixed number, and the two states a task
 * can hold.
 */
namespace TTB.Business
{
    public enum TaskId
    {
        /// <summary>
        /// Numbers run from 1 to 36 without gaps; no member has 0, so an unset or default TaskId
        /// matches no named kind.
        /// </summary>
        GetBossTap = 1,
        GetInvestor = 2,
        GetInvestorPlayerSkill = 3,
        BuyPlayerInvestment = 4,
        SellPlayerInvestment = 5,
        ProfitPlayerInvestment = 6,
        UnlockPlayerInvestment = 7,
        UpgradeBondLicense = 8,
        UpgradeStockLicense = 9,
        UpgradeArtifactLicense = 10,
        HireNewTrader = 11,
        HirePremiumTrader = 12,
        UpgradeTrader = 13,
        UpgradeAnyTrader = 14,
        UpgradeMaxTrader = 15,
        UsePlayerSkill = 16,
        UnlockPlayerSkill = 17,
        UpgradePlayerSkill = 18,
        HaveDecoration = 19,
        HavePlayerCustom = 20,
        ProfitAllTraderInvestment = 21,
        ProfitTraderInvestment = 22,
        RecoverTraderInvestment = 23,
        HaveCoins = 24,
        UnlockWorld = 25,
        ProfitMarginalTrading = 26,
        ProfitIndexTrading = 27,
        UnlockIndexCompany = 28,
        MakeCoinsPercentage = 29,
        InvestTraderInvestment = 30,
        /// <summary>
        /// The five level members take values 31 to 35 in level order.
        /// </summary>
        HaveLevelTraders10 = 31,
        HaveLevelTraders20 = 32,
        HaveLevelTraders30 = 33,
        HaveLevelTraders40 = 34,
        HaveLevelTraders50 = 35,
        /// <summary>
        /// Reach a coin amount of TaskAmount times the max coin of world map TypeId1 (0 = map 1),
        /// fixed when the quest starts.
        /// </summary>
        RecordProfit = 36
    }

    /// <summary>
    /// Started has the implicit value 0 and Finished has 1, so a default TaskState is Started.
    /// </summary>
    public enum TaskState
    {
        Started,
        Finished
    }
}
