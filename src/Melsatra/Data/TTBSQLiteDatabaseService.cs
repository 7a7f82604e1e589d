using System.Collections.Generic;
using TTB.Models.DB;

namespace Melsatra.Data
{
    /// <summary>
    /// The game's database: user.gamedata (the save) with app.gamedata (the configuration)
    /// attached to it.
    /// </summary>
    public class TTBSQLiteDatabaseService : SQLiteDatabaseService
    {
        /// <summary>
        /// Brings a save made by an earlier version to the current row classes: a user table it
        /// lacks is created and a column it lacks is added, so every mapped insert and update
        /// finds its columns. Tables and columns already there are left as they are, so this runs
        /// on every launch, a fresh install included. It goes through this.Connection, because
        /// the data layer gets the connection only after the upgrade, and it commits before
        /// returning, because the caller opens its own transaction next. Config tables are never
        /// created here: a copy in the save would hide the attached app database's.
        /// </summary>
        public override void Upgrade(IList<int> previousVersion)
        {
            Connection.RunInTransaction(() =>
            {
                Connection.CreateTable<UserAchievement>();
                Connection.CreateTable<UserBuff>();
                Connection.CreateTable<UserData>();
                Connection.CreateTable<UserDecoration>();
                Connection.CreateTable<UserDecorationTrader>();
                Connection.CreateTable<UserDecorationType>();
                Connection.CreateTable<UserIndexChart>();
                Connection.CreateTable<UserIndexCompany>();
                Connection.CreateTable<UserInvestmentRecord>();
                Connection.CreateTable<UserInvestor>();
                Connection.CreateTable<UserLendChart>();
                Connection.CreateTable<UserLendRecord>();
                Connection.CreateTable<UserLender>();
                Connection.CreateTable<UserMail>();
                Connection.CreateTable<UserNewsRecord>();
                Connection.CreateTable<UserPlayer>();
                Connection.CreateTable<UserPlayerCustom>();
                Connection.CreateTable<UserPlayerInvestment>();
                Connection.CreateTable<UserPolice>();
                Connection.CreateTable<UserQuest>();
                Connection.CreateTable<UserRecommendTrader>();
                Connection.CreateTable<UserSkill>();
                Connection.CreateTable<UserStats>();
                Connection.CreateTable<UserStoreProduct>();
                Connection.CreateTable<UserStoreProductBundle>();
                Connection.CreateTable<UserTapEvent>();
                Connection.CreateTable<UserTask>();
                Connection.CreateTable<UserTrader>();
                Connection.CreateTable<UserTraderInvestment>();
                Connection.CreateTable<UserTraderLevel>();
                Connection.CreateTable<UserTraderSpot>();
                Connection.CreateTable<UserTutorial>();
                Connection.CreateTable<UserWorldMap>();
            });
        }
    }
}
