// Stand-in for BestHTTP (HTTPRequest, HTTPResponse, HTTPMethods, HTTPRequestStates): real HTTP
// over HttpClient. A request to a placeholder host `<name>.example` goes to
// GAME_SERVER_URL/<name>.example/<path> (default: the stand-in game server while it runs).
// Send() runs the request and calls the callback before it returns, on the caller's thread, with
// the outcome in State: Finished (any HTTP status), Error (with Exception), ConnectionTimedOut or
// TimedOut.
using System;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace BestHTTP
{
	public enum HTTPMethods
	{
		Get,
		Post,
	}

	public enum HTTPRequestStates
	{
		Initial,
		Processing,
		Finished,
		Error,
		Aborted,
		ConnectionTimedOut,
		TimedOut,
	}

	public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

	public class HTTPResponse
	{
		public string DataAsText { get; private set; }

		internal HTTPResponse(string dataAsText)
		{
			DataAsText = dataAsText;
		}
	}

	public class HTTPRequest
	{
		readonly Uri _uri;
		readonly HTTPMethods _methodType;
		readonly OnRequestFinishedDelegate _callback;

		public byte[] RawData { get; set; }
		public TimeSpan ConnectTimeout { get; set; }
		public TimeSpan Timeout { get; set; }
		public HTTPRequestStates State { get; private set; }
		public Exception Exception { get; private set; }

		public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback)
			: this(uri, HTTPMethods.Get, callback)
		{
		}

		public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
		{
			_uri = uri;
			_methodType = methodType;
			_callback = callback;
			ConnectTimeout = TimeSpan.FromSeconds(20);
			Timeout = TimeSpan.FromSeconds(60);
		}

		/// <summary>
		/// A placeholder host `*.example` is served by GAME_SERVER_URL, else by the stand-in game
		/// server when it runs; any other address is used as it is.
		/// </summary>
		static Uri MapToGameServer(Uri uri)
		{
			if (!uri.Host.EndsWith(".example", StringComparison.OrdinalIgnoreCase))
				return uri;
			var server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			if (string.IsNullOrEmpty(server))
				server = Stubs.GameServer.Url;
			if (string.IsNullOrEmpty(server))
				return uri;
			return new Uri(server.TrimEnd('/') + "/" + uri.Host + uri.PathAndQuery);
		}

		public HTTPRequest Send()
		{
			State = HTTPRequestStates.Processing;
			HTTPResponse response = null;
			var connectTimedOut = false;
			var handler = new SocketsHttpHandler {
				ConnectCallback = async (context, token) => {
					using (var connectLimit = CancellationTokenSource.CreateLinkedTokenSource(token)) {
						connectLimit.CancelAfter(ConnectTimeout);
						var socket = new Socket(SocketType.Stream, ProtocolType.Tcp) { NoDelay = true };
						try {
							await socket.ConnectAsync(context.DnsEndPoint, connectLimit.Token);
							return new NetworkStream(socket, true);
						} catch (OperationCanceledException) when (!token.IsCancellationRequested) {
							socket.Dispose();
							connectTimedOut = true;
							throw;
						} catch {
							socket.Dispose();
							throw;
						}
					}
				},
			};
			using (var client = new HttpClient(handler) { Timeout = System.Threading.Timeout.InfiniteTimeSpan })
			using (var timeLimit = new CancellationTokenSource(Timeout)) {
				try {
					var message = new HttpRequestMessage(_methodType == HTTPMethods.Post ? HttpMethod.Post : HttpMethod.Get, MapToGameServer(_uri));
					if (RawData != null)
						message.Content = new ByteArrayContent(RawData);
					response = Task.Run(async () => {
						using (var answer = await client.SendAsync(message, timeLimit.Token))
							return new HTTPResponse(await answer.Content.ReadAsStringAsync(timeLimit.Token));
					}).GetAwaiter().GetResult();
					State = HTTPRequestStates.Finished;
				} catch (Exception e) when (connectTimedOut) {
					State = HTTPRequestStates.ConnectionTimedOut;
					Exception = e;
				} catch (OperationCanceledException e) when (timeLimit.IsCancellationRequested) {
					State = HTTPRequestStates.TimedOut;
					Exception = e;
				} catch (Exception e) {
					State = HTTPRequestStates.Error;
					Exception = e;
				}
			}
			if (_callback != null)
				_callback(this, response);
			return this;
		}
	}
}
