/*
 * Tests the data layer on the shipped databases, each test on a new save folder opened by
 * GameDatabase.Open and disconnected in Dispose. Changes marked on the unit of work reach the save
 * file only at Commit. The tests check that a failed commit writes nothing, and that work it could
 * not write stays queued for the next commit. A reconnect keeps the save and still yields config
 * after the app file is damaged.
 */
using System;
using System.IO;
using System.Linq;
using Melsatra;
using Melsatra.Data;
using SQLite4Unity3d;
using TTB.Business;
using TTB.Models;
using Xunit;

namespace Game.Tests.Data
{
    public class DataLayerTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own save folder and
        /// cleared DAO caches.
        /// </summary>
        private readonly TTBSQLiteDatabaseService _database = GameDatabase.Open();

        public void Dispose()
        {
            _database.Disconnect();
        }

        [Fact]
        public void UserRowRoundTripsThroughTheUnitOfWorkAndConfigComesFromTheAppDatabase()
        {
            var skill = new UserSkill { SkillId = 3, Level = 1, WorldMapId = 1 };
            skill.Create();
            // Create gives the row its id at once, before any commit.
            Assert.NotEqual(0, skill.UserSkillId);

            skill.Level = 2;
            skill.Save();
            // Save only queues the change, so the stored level stays 1 until the Commit below.
            Assert.Equal(1, UserSkillDao.GetAll().Single().Level);
            SC.Resolve<IUnitOfWork>().Commit();
            Assert.Equal(2, UserSkillDao.GetAll().Single(x => x.UserSkillId == skill.UserSkillId).Level);

            skill.Remove();
            SC.Resolve<IUnitOfWork>().Commit();
            Assert.Empty(UserSkillDao.GetAll());

            // Config rows are present in a brand-new save folder, so they come from the app file
            // opened beside the save.
            Assert.NotEmpty(GeneralConfigDao.GetAll());
        }

        [Fact]
        public void CommitIsAllOrNothingAndAnEntityRemovedBeforeCommitIsNeverWritten()
        {
            var unitOfWork = SC.Resolve<IUnitOfWork>();
            unitOfWork.MarkNew(new TTB.Models.DB.UserIndexCompany { IndexCompanyId = 1 });
            unitOfWork.Commit();

            var dropped = new TTB.Models.DB.UserIndexCompany { IndexCompanyId = 5 };
            unitOfWork.MarkNew(dropped);
            unitOfWork.MarkDeleted(dropped);
            unitOfWork.MarkNew(new TTB.Models.DB.UserIndexCompany { IndexCompanyId = 2 });
            unitOfWork.MarkNew(new TTB.Models.DB.UserIndexCompany { IndexCompanyId = 1 });
            // The second IndexCompanyId 1 makes this commit throw.
            Assert.Throws<SQLiteException>(() => unitOfWork.Commit());

            // Only the first commit's row remains: the queued 2 is rolled back, and 5, deleted
            // before any commit, is never written.
            Assert.Equal(new[] { 1 }, UserIndexCompanyDao.GetAll().Select(x => x.IndexCompanyId).ToArray());
        }

        [Fact]
        public void ACommitThatFailsAfterItsInsertsKeepsThemForTheNextCommit()
        {
            var unitOfWork = (UnitOfWork)SC.Resolve<IUnitOfWork>();
            var skill = new TTB.Models.DB.UserSkill { SkillId = 3, Level = 1 };
            unitOfWork.MarkNew(skill);
            unitOfWork.Commit();

            unitOfWork.MarkNew(new TTB.Models.DB.UserIndexCompany { IndexCompanyId = 2 });
            skill.Level = 2;
            unitOfWork.MarkDirty(skill);
            // Renaming the table makes the queued skill update fail during the commit.
            unitOfWork.Connection.Execute("ALTER TABLE user_skill RENAME TO user_skill_away");
            Assert.Throws<SQLiteException>(() => unitOfWork.Commit());
            // The insert of 2 is rolled back along with the failed update.
            Assert.Empty(UserIndexCompanyDao.GetAll());

            unitOfWork.Connection.Execute("ALTER TABLE user_skill_away RENAME TO user_skill");
            // With the table back, this commit writes both the insert and the update kept from the
            // failed one.
            unitOfWork.Commit();
            Assert.Equal(new[] { 2 }, UserIndexCompanyDao.GetAll().Select(x => x.IndexCompanyId).ToArray());
            Assert.Equal(2, UserSkillDao.GetAll().Single().Level);
        }

        [Fact]
        public void ReconnectKeepsTheSaveAndReplacesTheAppFile()
        {
            new UserSkill { SkillId = 3, Level = 4 }.Create();
            _database.Disconnect();
            var appPath = Path.Combine(UnityEngine.Application.persistentDataPath, "app.gamedata");
            // The damaged app file must not stop Connect or cost the saved row.
            File.WriteAllText(appPath, "not a database");

            _database.Connect();

            Assert.Equal(4, UserSkillDao.GetAll().Single().Level);
            Assert.NotEmpty(GeneralConfigDao.GetAll());
        }
    }
}
