/*
 * Keeps a player's mail in a local SQLite table and in memory, and syncs it with a remote mail
 * service over HTTP. Init stores the connection and identifiers. A coroutine then creates the
 * table, loads the stored rows into a dictionary keyed by local id and into a MailInfo list for
 * callers, and tracks the highest server mail id. GetMailList posts that id to fetch mail,
 * throttled unless forced, and stores each new item. RemoveMail deletes local-only mail directly,
 * and server mail only after the service confirms. Init must run first, since the other calls
 * depend on what it sets.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using SQLite4Unity3d;
using BestHTTP;
using System.Text; 
using System.Linq;
using UnityEngine;
using Melsatra.Data;
using Melsatra.MailService.MiniJSON;

namespace Melsatra.MailService
{
    public class MailService : MonoBehaviour, IMailService
    {
        private const string GetMailApiLink = "https://mail-get.example";
        private const string RemoveMailApiLink = "https://mail-remove.example";

        private const string Develop = "dev";

        /// <summary>
        /// Used as the path segment of both endpoints when IsDev is false; when IsDev is true,
        /// "dev" is used instead.
        /// </summary>
        public string Version = "1_0_0";

        public bool IsDev = true;

        private const float WAIT_NEXT_UPDATE_TIME = 30; // time

        static MailService _instance;

        /// <summary>
        /// Lazily finds a MailService already in the scene, or creates a GameObject carrying one,
        /// and caches it.
        /// </summary>
        public static MailService Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<MailService>();
                    if (_instance == null)
                    {
                        _instance = new GameObject("MailService").AddComponent<MailService>();
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Built once on first access, e.g. IsDev false with Version "1_0_0" gives the base link
        /// followed by "/1_0_0/". Later changes to IsDev or Version do not alter the cached value.
        /// </summary>
        private string GetMailApi
        {
            get
            {
                if (_getMailApi == null)
                {
                    if (IsDev)
                    {
                        _getMailApi = string.Format("{0}/{1}/", GetMailApiLink, Develop);
                    }
                    else
                    {
                        _getMailApi = string.Format("{0}/{1}/", GetMailApiLink, Version);
                    }
                }
                return _getMailApi;
            }
        }

        private string RemoveMailApi
        {
            get
            {
                if (_removeMailApi == null)
                {
                    if (IsDev)
                    {
                        _removeMailApi = string.Format("{0}/{1}/", RemoveMailApiLink, Develop);
                    }
                    else
                    {
                        _removeMailApi = string.Format("{0}/{1}/", RemoveMailApiLink, Version);
                    }
                }
                return _removeMailApi;
            }
        }

        bool _init;
        string _userId;
        string _gameCode;
        string _getMailApi;
        string _removeMailApi;
        SQLiteConnection _connection;

        Action<bool> _initCB;

        /// <summary>
        /// Highest ServerMailId seen across stored rows and fetched mail; sent as mail_id on each
        /// fetch.
        /// </summary>
        int _maxMailId;
        /// <summary>
        /// Keyed by the local auto-increment MailId, not by the server id.
        /// </summary>
        Dictionary<int, UserServerMail> _userServerMailDictionary;

        /// <summary>
        /// Time.time of the last fetch; 0 means no fetch yet, which bypasses the throttle.
        /// </summary>
        float _lastGetMailTime;

        string platform = string.Empty;
        
        public void Init(SQLiteConnection connection, string userId, string gameCode, Action<bool> cb)
        {
            _userId = userId;
            _gameCode = gameCode;

            SetSQLiteConnection(connection);

            _initCB = cb;
            platform = "android"; 
            // Without a connection, the callback gets false and nothing is loaded.
            if (_connection != null)
            {
                StartCoroutine(InitDB());
            }
            else
            {
                if (_initCB != null)
                {
                    _initCB(false);
                }
            }
        }

        public void SetSQLiteConnection(SQLiteConnection connection)
        {
            _connection = connection;
        }

        Dictionary<int, UserServerMail> UserServerMailDictionary
        {
            get
            {
                if (_userServerMailDictionary == null)
                {
                    _userServerMailDictionary = new Dictionary<int, UserServerMail>();
                }
                return _userServerMailDictionary;
            }
        }

        IEnumerator InitDB()
        {
            // Creating the table before reading means the first run reads an empty table rather
            // than failing on a missing one.
            _connection.CreateTable<UserServerMail>();
            yield return new WaitForEndOfFrame();
            IEnumerable<UserServerMail> usmList = _connection.Table<UserServerMail>();
            // Each stored row is indexed, converted to a MailInfo and folded into _maxMailId; rows
            // with server ids 0, 12 and 7 leave it at 12.
            foreach (var usm in usmList)
            {
                UserServerMailDictionary[usm.MailId] = usm;
                AddToMailList(usm);

                if (_maxMailId < usm.ServerMailId)
                {
                    _maxMailId = usm.ServerMailId;
                }
            }
            if (_initCB != null)
            {
                _initCB(true);
            }
        }

        /// <summary>
        /// Converts a stored row into a MailInfo unless one with the same MailId is already listed.
        /// Reward holds JSON of the form {"reward_detail":[{type,value,icon},...]}. Entries that
        /// are not objects are skipped, and value must deserialize as a long for the cast to
        /// succeed.
        /// </summary>
        void AddToMailList(UserServerMail usm)
        {
            if(!MailInfoList.Any(x => x.MailId == usm.MailId))
            {
                MailInfo info = new MailInfo();
                info.MailId = usm.MailId;
                info.ServerMailId = usm.ServerMailId;
                info.Title = usm.Title;
                info.Message = usm.Message;
                info.MailType = usm.MailType;
                info.DisplayIcon = usm.DisplayIcon;
                Dictionary<string, object> rewardDict = Json.Deserialize(usm.Reward) as Dictionary<string, object>;
                if (rewardDict.ContainsKey("reward_detail"))
                {
                    List<object> rewardList = (List<object>) rewardDict["reward_detail"];
                    for(int i=0;i<rewardList.Count;++i)
                    {
                        Dictionary<string, object> rewardInfoDict = rewardList[i] as Dictionary<string, object>;
                        if(rewardInfoDict != null)
                        {
                            MailRewardInfo rewardInfo = new MailRewardInfo();
                            rewardInfo.RewardType = (string) rewardInfoDict["type"];
                            rewardInfo.RewardValue = (long) rewardInfoDict["value"];
                            rewardInfo.RewardIcon = (string) rewardInfoDict["icon"];
                            info.RewardList.Add(rewardInfo);
                        }
                    }
                }
                info.SenderInfo = usm.SenderInfo;
                MailInfoList.Add(info);
            }
        }

        /// <summary>
        /// Unless forced, a call within WAIT_NEXT_UPDATE_TIME seconds of the last fetch returns the
        /// cached list at once. For example, after a fetch at 100s, a call at 120s gets the cache
        /// and a call at 131s fetches again. After a request, the callback runs for every response
        /// state.
        /// </summary>
        public void GetMailList(Action<List<MailInfo>> cb, bool forceUpdate = false)
        {
            if(!forceUpdate)
            {
                if(_lastGetMailTime > 0f && Time.time - _lastGetMailTime < WAIT_NEXT_UPDATE_TIME)
                {
                    if(cb != null)
                    {
                        cb(MailInfoList);
                    }
                    return;
                }
            }
            // Set before sending, so a failed fetch also starts the 30-second wait.
            _lastGetMailTime = Time.time;

            HTTPRequest request = new HTTPRequest(new Uri(GetMailApi), HTTPMethods.Post, (req, resp) =>
            {
                switch (req.State)
                {
                    // The request finished without any problem.
                    case HTTPRequestStates.Finished:
                        Debug.Log("Request Finished Successfully!\n" + resp.DataAsText);
                        DecodeGetMailDataStr(resp.DataAsText);
                        break;
                    // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                    case HTTPRequestStates.Error:
                        Debug.LogError("Request Finished with Error! " + (req.Exception != null ? (req.Exception.Message + "\n" + req.Exception.StackTrace) : "No Exception"));
                        break;
                    // The request aborted, initiated by the user.
                    case HTTPRequestStates.Aborted:
                        break;
                    // Connecting to the server is timed out.
                    case HTTPRequestStates.ConnectionTimedOut:
                        break;
                    // The request didn't finished in the given time.
                    case HTTPRequestStates.TimedOut:
                        break;
                }
                if(cb != null)
                {
                    cb(MailInfoList);
                }
            });
            // The body nests JSON in JSON: the fields are serialized into a string, which becomes
            // the value of a single "data" key, e.g. {"data":"{\"game_code\":...}"}.
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict["game_code"] = _gameCode;
            dict["user_id"] = _userId;
            dict["mail_id"] = _maxMailId;
            dict["platform"] = platform;
            string dataStr = Json.Serialize(dict);
            Dictionary<string, string> postDict = new Dictionary<string, string>();
            postDict["data"] = dataStr;
            dataStr = Json.Serialize(postDict);

            Debug.Log(dataStr);
            request.RawData = Encoding.UTF8.GetBytes(dataStr);
            request.Send();
        }

        /// <summary>
        /// Returns without changes when the response is not a JSON object, error_code is positive,
        /// or data is missing, null or empty; otherwise each new item is saved and added to both
        /// in-memory views.
        /// </summary>
        void DecodeGetMailDataStr(string dataStr)
        {
            Dictionary<string, object> dict = Json.Deserialize(dataStr) as Dictionary<string, object>;
            if(dict == null)
            {
                Debug.LogError("Mail service dict is null");
                return;
            }
            if(dict.ContainsKey("error_code") && (long) dict["error_code"] > 0)
            {
                Debug.LogError("Mail service get mail error code:" + dict["error_code"]);
                return;
            }
            if(!dict.ContainsKey("data") || dict["data"] == null)
            {
                return;
            }
            List<object> dataList = (List<object>) dict["data"];
            if(dataList.Count == 0)
            {
                return;
            }

            // Starts a transaction only if none is open, and commits only one it started itself,
            // so a caller's own transaction is left to that caller.
            bool doTransaction = false;
            if (!_connection.IsInTransaction)
            {
                _connection.BeginTransaction();
                doTransaction = true;
            }
            try
            {
            for (int i=0;i<dataList.Count;++i)
            {
                Dictionary<string, object> dataDict = dataList[i] as Dictionary<string, object>;
                long serverMailId = (long) dataDict["mail_id"];
                // Detected by scanning stored server ids, so an item already held, or repeated
                // earlier in the same response, is skipped.
                if(UserServerMailDictionary.Values.Any(x => x.ServerMailId == serverMailId)) // skip same server mail id
                {
                    continue;
                }
                UserServerMail usm = new UserServerMail();
                usm.ServerMailId = (int) serverMailId;
                usm.Title = (string) dataDict["title"];
                usm.Message = (string) dataDict["message"];
                usm.MailType = (string) dataDict["mail_type"];
                usm.DisplayIcon = (string) dataDict["display_icon"];
                usm.SenderInfo = (string) dataDict["sender_info"];
                // Only reward_detail is kept, wrapped in an object so AddToMailList finds it under
                // the same key.
                Dictionary<string, object> rewardDict = new Dictionary<string, object>();
                rewardDict["reward_detail"] = dataDict["reward_detail"];
                usm.Reward = Json.Serialize(rewardDict);
                // This is the IDataAccessObject extension, which goes through the static unit of
                // work or static connection rather than _connection; MailId, used next as the
                // dictionary key, depends on the insert assigning the auto-increment id.
                usm.Create();

                UserServerMailDictionary[usm.MailId] = usm;
                AddToMailList(usm);

                if (_maxMailId < usm.ServerMailId)
                {
                    _maxMailId = usm.ServerMailId;
                }
            }
            }
            finally
            {
                // Runs in finally, so rows inserted before a failing item are still committed
                // while the exception propagates.
                if (doTransaction)
                {
                    _connection.Commit();
                }
            }
        }

        List<MailInfo> _mailInfoList;
        List<MailInfo> MailInfoList
        {
            get
            {
                if(_mailInfoList == null)
                {
                    _mailInfoList = new List<MailInfo>();
                }
                return _mailInfoList;
            }
        }

        /// <summary>
        /// Removes the dictionary entry first, then deletes the row through the static Delete
        /// extension. The MailInfo is removed and returned only if that delete reports an affected
        /// row; otherwise the result is null.
        /// </summary>
        MailInfo RemoveMailInLocal(int mailId)
        {
            if(UserServerMailDictionary.ContainsKey(mailId))
            {
                var usm = UserServerMailDictionary[mailId];
                UserServerMailDictionary.Remove(mailId);
                if (usm.Delete())
                {
                    var mailInfo = MailInfoList.Where(x => x.MailId == mailId).FirstOrDefault();
                    if(mailInfo != null)
                    {
                        MailInfoList.Remove(mailInfo);
                        return mailInfo;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Unknown ids get null at once. Rows with ServerMailId 0 are treated as local and removed
        /// without a request; other rows are removed locally only after the service replies with
        /// error_code 0.
        /// </summary>
        public void RemoveMail(int mailId, Action<MailInfo> cb)
        {
            if(!UserServerMailDictionary.ContainsKey(mailId))
            {
                if(cb != null)
                {
                    cb(null);
                }
                return;
            }
            if (UserServerMailDictionary[mailId].ServerMailId == 0) // local
            {
                MailInfo mailInfo = RemoveMailInLocal(mailId);
                if(cb != null)
                {
                    cb(mailInfo);
                }
                return;
            }
            HTTPRequest request = new HTTPRequest(new Uri(RemoveMailApi), HTTPMethods.Post, (req, resp) =>
            {
                switch (req.State)
                {
                    // The request finished without any problem.
                    case HTTPRequestStates.Finished:
                        Debug.Log("Request Finished Successfully!\n" + resp.DataAsText);
                        Dictionary<string, object> dict = Json.Deserialize(resp.DataAsText) as Dictionary<string, object>;
                        // If the service reports failure, or the local removal yields nothing,
                        // control breaks out and reaches cb(null) below.
                        if(dict.ContainsKey("error_code") && (long) dict["error_code"] == 0)
                        {
                            MailInfo mailInfo = RemoveMailInLocal(mailId);
                            if (mailInfo != null && cb != null)
                            {
                                cb(mailInfo);
                                return;
                            }
                        }
                            break;
                    // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                    case HTTPRequestStates.Error:
                        Debug.LogError("Request Finished with Error! " + (req.Exception != null ? (req.Exception.Message + "\n" + req.Exception.StackTrace) : "No Exception"));
                        break;
                    // The request aborted, initiated by the user.
                    case HTTPRequestStates.Aborted:
                        break;
                    // Connecting to the server is timed out.
                    case HTTPRequestStates.ConnectionTimedOut:
                        break;
                    // The request didn't finished in the given time.
                    case HTTPRequestStates.TimedOut:
                        break;
                }
                if (cb != null)
                {
                    cb(null);
                }
            });
            Dictionary<string, object> rDict = new Dictionary<string, object> ();
            rDict["game_code"] = _gameCode;
            rDict["user_id"] = _userId;
            rDict["mail_id"] = UserServerMailDictionary[mailId].ServerMailId;
            rDict["platform"] = platform;
            string dataStr = Json.Serialize(rDict);
            Dictionary<string, string> postDict = new Dictionary<string, string>();
            postDict["data"] = dataStr;
            dataStr = Json.Serialize(postDict);
            request.RawData = Encoding.UTF8.GetBytes(dataStr);
            request.Send();
        }
    }
    /// <summary>
    /// One row per mail. MailId is the local auto-increment key, ServerMailId is the service's id
    /// or 0 for mail that RemoveMail treats as local, and Reward holds the serialized reward JSON.
    /// </summary>
    [Table("user_server_mail")]
    public class UserServerMail : IDataAccessObject
    {
        [Column("mail_id")]
        [AutoIncrement]
        [PrimaryKey]
        public int MailId { get; set; }
        [Column("server_mail_id")]
        public int ServerMailId { get; set; } // id in mail service
        [Column("title")]
        public string Title { get; set; }
        [Column("message")]
        public string Message { get; set; }
        [Column("mail_type")]
        public string MailType { get; set; }
        [Column("display_icon")]
        public string DisplayIcon { get; set; }
        [Column("sender_info")]
        public string SenderInfo { get; set; }
        [Column("reward")]
        public string Reward { get; set; }
    }
}
