/// <summary>
/// Holds one string constant per achievement identifier, so callers refer to an achievement by
/// field rather than by literal. Because the fields are const, each caller compiled against them
/// embeds the literal, so a changed value reaches a caller only once that caller is recompiled.
/// </summary>
public static class GPGSIds
{
    public const string achievement_interior_designer = "YOUR_ACHIEVEMENT_ID_INTERIOR_DESIGNER";
    public const string achievement_new_coin_per_second = "YOUR_ACHIEVEMENT_ID_NEW_COIN_PER_SECOND";
    public const string achievement_invest_stocks_with_traders = "YOUR_ACHIEVEMENT_ID_INVEST_STOCKS_WITH_TRADERS";
    public const string achievement_invest_artifacts_with_traders = "YOUR_ACHIEVEMENT_ID_INVEST_ARTIFACTS_WITH_TRADERS";
    public const string achievement_invest_bonds_with_traders = "YOUR_ACHIEVEMENT_ID_INVEST_BONDS_WITH_TRADERS";
    public const string achievement_invest_for_success = "YOUR_ACHIEVEMENT_ID_INVEST_FOR_SUCCESS";
    public const string achievement_level_up_traders = "YOUR_ACHIEVEMENT_ID_LEVEL_UP_TRADERS";
    public const string achievement_collect_coins = "YOUR_ACHIEVEMENT_ID_COLLECT_COINS";
    public const string achievement_mail_overwhelming = "YOUR_ACHIEVEMENT_ID_MAIL_OVERWHELMING";
}
