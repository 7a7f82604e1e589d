/*
 * Fetches the list of active server events over HTTP and caches it, along with an estimate of the
 * current server time. A single MonoBehaviour instance is located or created through Instance.
 * Init must run first, because it sets the game code and platform that every request body carries.
 * GetActiveEventInfo either returns the cached list or posts a request. On success,
 * DecodeServerMessage rebuilds the list, records the server time and shortens the cache window to
 * the nearest event end. GetNowServerTime extrapolates from the last recorded server time.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BestHTTP;
using Melsatra.EventService.MiniJSON;
using UnityEngine;

namespace Melsatra.EventService
{
	public class EventService : MonoBehaviour, IEventService
	{
		private const string Develop = "dev";
        private const string GetActiveEventStopApiLink = "https://events-api.example";
        /// <summary>
        /// Default cache lifetime in seconds, used until an event ends sooner.
        /// </summary>
        private const float WAIT_NEXT_UPDATE_TIME = 1800.0f; //second
        public string Version = "1_0_0";
        public bool IsDev = true;
        private static EventService _instance = null;
        private string _getActiveEventStopApi;
        /// <summary>
        /// Built once, on first access, and then reused, so changing IsDev or Version afterwards
        /// has no effect. The dev build uses the base link plus "/dev/"; otherwise the base link
        /// plus "/1_0_0/" for the default Version.
        /// </summary>
        private string GetActiveEventStopApi
        {
            get
            {
                if(_getActiveEventStopApi == null)
                {
                    if (IsDev)
                    {
                        _getActiveEventStopApi = string.Format("{0}/{1}/", GetActiveEventStopApiLink, Develop);
                    }
                    else
                    {
                        _getActiveEventStopApi = string.Format("{0}/{1}/", GetActiveEventStopApiLink, Version);
                    }
                }
                return _getActiveEventStopApi;
            }
        }
        private bool _init;
		private string _gameCode = null;
        private Action<bool> _initCB;
        private string platform = string.Empty;
		/// <summary>
		/// Reuses any EventService already in the scene; otherwise it creates a new GameObject to
		/// host one, so callers always receive an instance.
		/// </summary>
		public static EventService Instance
		{
			get
			{
				if(null == _instance)
				{
					_instance = FindObjectOfType(typeof(EventService)) as EventService;
					if(null == _instance)
					{
						GameObject go = new GameObject("EventService");
						_instance = go.AddComponent<EventService>();
					}
				}
				return _instance;
			}
		}

        /// <summary>
        /// When IsDev is set, the game code gets a suffix, for example "abc" becomes "abc_dev". The
        /// platform is fixed to "android", and the callback receives true synchronously, with no
        /// network check.
        /// </summary>
        public void Init(string gameCode, Action<bool> cb)
        {
            _gameCode = gameCode;
            if(IsDev)
            {
                _gameCode = string.Format("{0}_dev", _gameCode);
            }
            _initCB = cb;

            platform = "android";
            if (_initCB != null)
            {
                _initCB(true);
            }
        }

        private float _lastGetMailTime;
        private List<ServerEventInfo> _activeEventInfo;
        private float _nextUpdateTime;
        /// <summary>
        /// Lazily created so that callers always get a non-null list, which is empty before the
        /// first successful decode.
        /// </summary>
        private List<ServerEventInfo> ActiveEventInfo { get { if (_activeEventInfo == null) _activeEventInfo = new List<ServerEventInfo>(); return _activeEventInfo; } }

        /// <summary>
        /// Serves the cached list without a request when the call is not forced, a fetch has
        /// happened before, and the time since it is under _nextUpdateTime.
        /// </summary>
        public void GetActiveEventInfo(Action<List<ServerEventInfo>> cb, bool forceUpdate = false)
        {
            if (!forceUpdate && _lastGetMailTime > 0 && Time.time - _lastGetMailTime < _nextUpdateTime)
            {
                if (cb != null)
                {
                    cb(ActiveEventInfo);
                }
                return;
            }

            // The timestamp and the window are reset before the response arrives, so a request
            // that fails still starts a new window. Calls inside that window receive the old list.
            _lastGetMailTime = Time.time;
            _nextUpdateTime = WAIT_NEXT_UPDATE_TIME;
            var request = new HTTPRequest(new Uri(GetActiveEventStopApi), HTTPMethods.Post, (req, resp) =>
            {
                // Every error state reports null. The Finished state reports the list after
                // decoding, and if decoding stopped early that list is the previous or an empty
                // one.
                switch (req.State)
                {
                    // The request finished without any problem.
                    case HTTPRequestStates.Finished:
                        Debug.Log("Request Finished Successfully!" + "\n" + resp.DataAsText);
                        DecodeServerMessage(resp.DataAsText);
                        break;

                    // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                    case HTTPRequestStates.Error:
                        Debug.LogError("Request Finished with Error! " + (req.Exception != null ? (req.Exception.Message + "\n" + req.Exception.StackTrace) : "No Exception"));
                        if (cb != null)
                        {
                            cb(null);
                        }
                        break;

                    // The request aborted, initiated by the user.
                    case HTTPRequestStates.Aborted:
                        if (cb != null)
                        {
                            cb(null);
                        }
                        break;

                    // Connecting to the server is timed out or execute to long to complete.
                    case HTTPRequestStates.ConnectionTimedOut:
                        if (cb != null)
                        {
                            cb(null);
                        }
                        break;
                    
                    case HTTPRequestStates.TimedOut:
                        if (cb != null)
                        {
                            cb(null);
                        }
                        break;
                }

                if (cb != null && req.State == HTTPRequestStates.Finished)
                {
                    cb(ActiveEventInfo);
                }
            });

            // The body is encoded twice: the inner object becomes a JSON string stored under
            // "data", giving {"data":"{\"game_code\":...,\"platform\":...}"}.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic["game_code"] = _gameCode;
            dic["platform"] = platform;
            string dataStr = Json.Serialize(dic);

            Dictionary<string, string> send = new Dictionary<string, string>();
            send["data"] = dataStr;
            dataStr = Json.Serialize(send);
            Debug.Log(dataStr);
            request.RawData = Encoding.UTF8.GetBytes(dataStr);
            request.Send();
        }

        private void DecodeServerMessage(string dataStr)
        {
            // The casts to long assume the JSON parser returns integers as long. A missing key or
            // a different numeric type throws inside the response callback.
            var dict = Json.Deserialize(dataStr) as Dictionary<string, object>;
            if (dict == null)
            {
                Debug.LogError("Mail service dict is null");
                return;
            }

            // A positive error_code stops decoding and leaves the cached list and server time
            // unchanged.
            if (dict.ContainsKey("error_code") && (long)dict["error_code"] > 0)
            {
                Debug.LogError("Mail service get mail error code:" + dict["error_code"]);
                return;
            }

            if (!dict.ContainsKey("data"))
            {
                return;
            }

            if (dict["data"] == null)
            {
                return;
            }

            var result = dict["data"] as Dictionary<string, object>;
            _serverTime = (long)result["server_time"];
            _lastGetServerTime = Time.time;
            // The list is replaced, not merged, so events missing from this response drop out of
            // the cache.
            ActiveEventInfo.Clear();
            var eventList = (List<object>)result["event_list"];

            for(int i =0;i < eventList.Count; i++)
            {
                var eventInfoDict = eventList[i] as Dictionary<string, object>;
                ServerEventInfo eventInfo = new ServerEventInfo();
                long eventId = (long)eventInfoDict["event_id"];
                long startBuyTime = (long)eventInfoDict["start_buy_time"];
                long endTime = (long)eventInfoDict["end_time"];
                // The event id arrives as a long and is narrowed to int.
                eventInfo.EventId = (int)eventId;
                eventInfo.StartBuyTime = startBuyTime;
                eventInfo.EndTime = endTime;
                ActiveEventInfo.Add(eventInfo);
                // The cache window is shortened to the seconds left until the soonest end that has
                // not passed. For example, server_time 1000 and end_time 1600 give 600, so the
                // list is refetched after 600 seconds instead of 1800. Events that have already
                // ended are ignored.
                long nextTime = endTime - _serverTime;
                if(nextTime < _nextUpdateTime && nextTime >= 0)
                {
                    _nextUpdateTime = nextTime;
                }
            }
        }

        private long _serverTime = 0;
        private float _lastGetServerTime = 0;
        /// <summary>
        /// Adds the whole seconds of game time since the last decode. For example, server_time 1000
        /// recorded at Time.time 20 and read at 50.7 gives 1030. Before any decode this returns 0
        /// plus elapsed game time.
        /// </summary>
        public long GetNowServerTime()
        {
            return _serverTime + (long)(Time.time - _lastGetServerTime);
        }
	}

	/// <summary>
	/// Plain data holder for one decoded event; the times are in the server's own time units.
	/// </summary>
	public class ServerEventInfo
	{
		public int EventId {get;set;}
		public long StartBuyTime {get;set;}
		public long EndTime {get;set;}
	}
}
