/*
 * Runs the mail service against a local game server whose mail comes from a JSON file, then checks
 * the fetched list, the stored database rows and the server file. Each test writes the server
 * file, starts the service for "player-1" and fetches. The constructor loads the scene and starts
 * the server; Dispose stops the server and disconnects the database.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Melsatra.Data;
using Melsatra.MailService;
using Stubs;
using UnityEngine;
using Xunit;

namespace Game.Tests.Services
{
    public class MailServiceTests : IDisposable
    {
        /// <summary>
        /// Doubled braces are literal braces and {0} fills the id, title and reward, so id 2 gives
        /// the title "Gift 2" and a gem reward of 20.
        /// </summary>
        private const string Mail = "{{\"mail_id\":{0},\"title\":\"Gift {0}\",\"message\":\"Hello\",\"mail_type\":\"gift\",\"display_icon\":\"icon\",\"sender_info\":\"Studio\",\"reward_detail\":[{{\"type\":\"gem\",\"value\":{0}0,\"icon\":\"gem\"}}]}}";

        private readonly TTBSQLiteDatabaseService _database = GameDatabase.Open();

        public MailServiceTests()
        {
            PlayerLoop.LoadScene();
            GameServer.Start();
        }

        public void Dispose()
        {
            GameServer.Stop();
            _database.Disconnect();
        }

        private static void ServerHasMail(params int[] ids)
        {
            // Replaces the whole server file, so any id left out of a call is gone from the
            // server; the "player-1" key matches the user id given to Init.
            File.WriteAllText(GameServer.DataPath, "{\"mail\":{\"player-1\":[" + string.Join(",", ids.Select(id => string.Format(Mail, id))) + "]}}");
        }

        private static List<MailInfo> Fetch()
        {
            List<MailInfo> list = null;
            // The list is read right after the call, so a callback that has not run yet leaves
            // null.
            MailService.Instance.GetMailList(x => list = x.ToList(), true);
            return list;
        }

        private void StartMailService()
        {
            bool? inited = null;
            MailService.Instance.Init(_database.Connection, "player-1", "ttb", x => inited = x);
            // One frame lets Init finish; the assert fails if the callback never ran and inited is
            // still null.
            PlayerLoop.Frame(0.02f);
            Assert.True(inited);
        }

        [Fact]
        public void FetchStoresEachNewMailOnceAndSurvivesAFailedRequest()
        {
            ServerHasMail(1, 2);
            StartMailService();

            var mail = Fetch();
            Assert.Equal(new[] { 1, 2 }, mail.Select(x => x.ServerMailId));
            Assert.Equal("Gift 2", mail[1].Title);
            Assert.Equal(("gem", 20L), (mail[1].RewardList.Single().RewardType, mail[1].RewardList.Single().RewardValue));

            // Only ids above the highest seen are asked for: 1 and 2 stay single, 3 comes in.
            ServerHasMail(1, 2, 3);
            Assert.Equal(new[] { 1, 2, 3 }, Fetch().Select(x => x.ServerMailId));

            var url = GameServer.Url;
            GameServer.Stop();
            // The variable points at the stopped server so the request fails, and Fetch must still
            // return the three stored mails.
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);
            try
            {
                Assert.Equal(3, Fetch().Count);
            }
            finally
            {
                // Cleared in finally so a failed assert does not leave the setting for later
                // tests.
                Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
            }

            // A new launch reads the stored mail back and still takes nothing twice.
            GameServer.Start();
            PlayerLoop.LoadScene();
            StartMailService();
            Assert.Equal(new[] { 1, 2, 3 }, Fetch().Select(x => x.ServerMailId));
            Assert.Equal(3, _database.Connection.Table<UserServerMail>().Count());
        }

        [Fact]
        public void RemoveDeletesTheMailOnBothSides()
        {
            ServerHasMail(1, 2);
            StartMailService();
            var first = Fetch()[0];

            MailInfo removed = null;
            // RemoveMail takes the local MailId, while the checks below use ServerMailId.
            MailService.Instance.RemoveMail(first.MailId, x => removed = x);

            Assert.Equal(1, removed.ServerMailId);
            Assert.Equal(new[] { 2 }, Fetch().Select(x => x.ServerMailId));
            Assert.Equal(new[] { 2 }, _database.Connection.Table<UserServerMail>().Select(x => x.ServerMailId));
            Assert.DoesNotContain("\"Gift 1\"", File.ReadAllText(GameServer.DataPath));
        }
    }
}
