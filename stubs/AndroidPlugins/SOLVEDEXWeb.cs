// Stand-in for the Android plugin class com.rentalia.SOLVEDEXWeb: HTTP requests by id, sent in the
// background over HttpClient and polled for being finished, status code, body text and headers.
// A request that gets no answer finishes with status 0 and no body; a removed id answers the same way.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace com.rentalia
{
    public static class SOLVEDEXWeb
    {
        class Request
        {
            public HttpRequestMessage message;
            public Task task;
            public long status;
            public string data;
            public readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        static readonly HttpClient client = new HttpClient();
        static readonly ConcurrentDictionary<long, Request> requests = new ConcurrentDictionary<long, Request>();
        static long lastId = -1;

        public static long addRequest(string requestType, string address, byte[] postData, string[] headerNames, string[] headerValues)
        {
            var message = new HttpRequestMessage(new HttpMethod(requestType), address);
            if (postData != null)
                message.Content = new ByteArrayContent(postData);
            for (int i = 0; headerNames != null && i < headerNames.Length; i++)
                if (!message.Headers.TryAddWithoutValidation(headerNames[i], headerValues[i]))
                    message.Content?.Headers.TryAddWithoutValidation(headerNames[i], headerValues[i]);
            long id = Interlocked.Increment(ref lastId);
            requests[id] = new Request { message = message };
            return id;
        }

        public static void startRequest(long id)
        {
            var request = requests[id];
            // A failed send faults the task: finished, status still 0.
            request.task = Task.Run(async () =>
            {
                using (var response = await client.SendAsync(request.message))
                {
                    request.data = await response.Content.ReadAsStringAsync();
                    foreach (var header in response.Headers.Concat(response.Content.Headers))
                        request.headers[header.Key] = string.Join(",", header.Value);
                    request.status = (long)response.StatusCode;
                }
            });
        }

        static Request Find(long id) { return requests.TryGetValue(id, out var request) ? request : new Request { task = Task.CompletedTask }; }
        public static bool isRequestFinished(long id) { return Find(id).task?.IsCompleted == true; }
        public static long getRequestStatusCode(long id) { return Find(id).status; }
        public static string getRequestData(long id) { return Find(id).data; }
        public static string getRequestHeader(long id, string name) { return Find(id).headers.TryGetValue(name, out var value) ? value : null; }
        public static void removeRequest(long id) { requests.TryRemove(id, out _); }
        public static void removeAllRequests() { requests.Clear(); }

        public static void removeAllFinishedRequests()
        {
            foreach (var id in requests.Keys)
                if (isRequestFinished(id))
                    removeRequest(id);
        }
    }
}
