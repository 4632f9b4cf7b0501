/*
 * Sends GET and POST requests through one shared HttpClient on thread-pool tasks and hands each
 * result back as an HTTPResponse. Callbacks are not run on the task: they are queued and run only
 * when Update is called, on whichever thread calls it. Each request has its own cancellation
 * timeout. Any failure, including that timeout, produces a response with errorCode -1 instead of
 * an exception.
 */
using System;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace GartaNix
{
    // HTTP requests on a background task; the callbacks are delivered on the main thread by Update.
    public static class HTTPUtils
    {
        public class HTTPResponse
        {
            public bool isSuccess;
            public string data;
            public string error;
            public int errorCode;
            public DateTime receiveTime;
        }

        /// <summary>
        /// The client's own timeout is switched off, so only the per-request token in Send limits a
        /// call.
        /// </summary>
        private static readonly HttpClient s_client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = Timeout.InfiniteTimeSpan };
        /// <summary>
        /// Filled from background tasks and drained by Update, hence the concurrent queue.
        /// </summary>
        private static readonly ConcurrentQueue<Action> s_done = new ConcurrentQueue<Action>();

        public static void SendHttpGet(string url, Action<HTTPResponse> onDone, int timeoutSeconds = 10)
        {
            Send(() => new HttpRequestMessage(HttpMethod.Get, url), onDone, timeoutSeconds);
        }

        public static void SendHttpPost(string url, WWWForm form, Action<HTTPResponse> onDone, int timeoutSeconds = 10)
        {
            // The request is built inside the task by Send, so form.data and form.headers are read
            // there and not at call time.
            Send(() => {
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url);
                ByteArrayContent content = new ByteArrayContent(form.data);
                foreach (var header in form.headers)
                    content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                request.Content = content;
                return request;
            }, onDone, timeoutSeconds);
        }

        public static void Update(float deltaSeconds)
        {
            Action callback;
            // Drains everything queued, including callbacks queued while the loop runs;
            // deltaSeconds is not used.
            while (s_done.TryDequeue(out callback))
                callback();
        }

        private static void Send(Func<HttpRequestMessage> makeRequest, Action<HTTPResponse> onDone, int timeoutSeconds)
        {
            Task.Run(async () => {
                HTTPResponse response = new HTTPResponse();
                try
                {
                    // Timeouts below one second are raised to one, so 0 becomes 1 second; the same
                    // token also limits reading the body.
                    using (CancellationTokenSource cts = new CancellationTokenSource(TimeSpan.FromSeconds(Math.Max(1, timeoutSeconds))))
                    using (HttpResponseMessage message = await s_client.SendAsync(makeRequest(), cts.Token))
                    {
                        response.errorCode = (int)message.StatusCode;
                        response.isSuccess = message.IsSuccessStatusCode;
                        response.data = await message.Content.ReadAsStringAsync(cts.Token);
                        response.error = response.isSuccess ? null : message.ReasonPhrase;
                        // Uses the server's Date header converted to local time when there is one,
                        // and the local clock otherwise.
                        response.receiveTime = message.Headers.Date.HasValue ? message.Headers.Date.Value.LocalDateTime : DateTime.Now;
                    }
                }
                catch (Exception e)
                {
                    response.isSuccess = false;
                    // A cancellation by the token is reported as timeout; any other exception
                    // reports its own message.
                    response.error = e is OperationCanceledException ? "timeout" : e.Message;
                    response.errorCode = -1;
                    response.receiveTime = DateTime.Now;
                }
                // With a null onDone the request is still sent, but nothing is queued.
                if (onDone != null)
                    s_done.Enqueue(() => onDone(response));
            });
        }
    }
}
