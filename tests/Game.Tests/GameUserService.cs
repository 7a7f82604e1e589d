/*
 * Brings a UserService up on a database that is already open. It registers the service as the
 * singleton, loads the language and runs the preload coroutine to its end without frames. It then
 * makes every Init call inside one transaction on the database's connection and commits it. Drain
 * walks the preload enumerator depth-first, so each nested routine it yields finishes before the
 * outer one goes on. The caller must open the database first, because the transaction uses
 * database.Connection.
 */
using System.Collections;
using Melsatra;
using Melsatra.Data;
using TTB.Services;

namespace Game.Tests
{
    /// <summary>
    /// Runs ProjectRoot's data sequence on an open database: PreloadAsync, then the Init* calls
    /// in one transaction, then Commit.
    /// </summary>
    public static class GameUserService
    {
        public static UserService Boot(TTBSQLiteDatabaseService database, out bool firstLaunch)
        {
            var userService = new UserService();
            // The service is registered before any Init call, so a resolve of UserService through
            // SC during the sequence finds this instance.
            SC.RegisterSingleton<UserService>(userService);
            userService.InitLanguage();
            Drain(userService.PreloadAsync());
            // Every call from CheckFirstLaunch to UpdateCurrentEarnCoin runs in this one
            // transaction. If any of them throws, Commit is skipped.
            database.Connection.BeginTransaction();
            firstLaunch = userService.CheckFirstLaunch();
            userService.InitUserPlayer();
            userService.InitAddUserWorldMap();
            userService.InitAddAllUserAchievement();
            userService.InitAddAllUserDecoration();
            userService.InitUserDecorationType();
            userService.InitUpdatePlayerSkill();
            userService.UpdateTraderSkillAmount();
            userService.InitAddAllUserTrader();
            userService.InitUserTraderSpot(true);
            userService.InitAddAllTraderInvestment();
            userService.InitAddAllPlayerInvestment();
            userService.InitAddUserPolice();
            userService.InitUserMail();
            userService.InitAddAllNewsRecord();
            userService.InitUserDecorationTrader();
            userService.InitUserRecommendTrader();
            userService.InitAddAllUserBuff();
            userService.InitAddAllUserStoreProductBundle();
            userService.InitUserTutorial();
            userService.InitAddAllUserPlayerCustom();
            userService.InitAddUserInvestor();
            userService.InitAddAllLend();
            userService.InitAndAddQuest();
            userService.InitUserData();
            userService.UpdateCurrentEarnCoin();
            database.Connection.Commit();
            return userService;
        }

        private static void Drain(IEnumerator routine)
        {
            // A yielded IEnumerator is drained fully before MoveNext is called on the outer
            // routine again. Any other yielded value, such as null or a wait object, is passed
            // over without waiting.
            while (routine.MoveNext())
            {
                var nested = routine.Current as IEnumerator;
                if (nested != null)
                    Drain(nested);
            }
        }
    }
}
