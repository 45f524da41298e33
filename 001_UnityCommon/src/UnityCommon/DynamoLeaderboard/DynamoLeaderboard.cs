/*
 * Batches leaderboard score posts and top-N queries into one JSON POST and hands the parsed
 * replies to a callback. Callers get a RequestCollection from the singleton's postScore or
 * requestTop, chain more calls onto it, then call send, which runs sendAsync as a coroutine on the
 * singleton instance. sendAsync serializes every queued request, posts it to the URL chosen by
 * Init, and turns each element of the reply array into a ResponsePost or ResponseTop. Init must
 * run before the first send, since URL stays empty until then, and a collection accepts no new
 * requests once it has been sent.
 */
using UnityEngine;
using UnityEngine.Networking;

using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;


namespace UnityCommon.DynamoLeaderboard
{
    /// <summary>
    /// Only the static members carry configuration; the instance serves as the host on which
    /// collections start their send coroutines and as the entry point for creating new collections.
    /// </summary>
    public class DynamoLeaderboard : Singleton.SingletonBehaviour<DynamoLeaderboard>
    {
        public enum Environment 
        {
            Development,
            Production
        }
        /// <summary>
        /// Stays empty until Init sets it; every send reads it when building its web request.
        /// </summary>
        private static string URL_ = String.Empty;
        private static string URL { get { return URL_; } }
        /// <summary>
        /// Read only by Init, so a host changed after Init takes effect only on the next Init call.
        /// </summary>
        public static string DevelopmentHost = "https://leaderboard-dev.example", ProductionHost = "https://leaderboard.example";
        /// <summary>
        /// Shared by all serialization in this class; each create call returns a new builder, so
        /// requests never share builders.
        /// </summary>
        private static javax.json.JsonBuilderFactory JsonFactory = new javax.json.JsonBuilderFactory();
        public class LeaderboardData
        {
            protected const string NAME_KEY = "name";
            protected const string LIMIT_KEY = "limit";
            protected const string ENTRIES_KEY = "entries";
            protected const string PLAYERRANK_KEY = "playerRank";
            protected const string PLAYERSCORE_KEY = "playerSore";
            public int limit;
            public string name;
            public List<Entry> entries = new List<Entry>();

            protected const string USER_KEY = "userId";
            protected const string META_KEY = "meta";
            protected const string SCORE_KEY = "score";
            protected const string GAMEDATA_KEY = "gameData";
            /// <summary>
            /// One leaderboard row; gameData is only filled when the entry is read from JSON.
            /// </summary>
            public class Entry
            {
                public string userId;
                public string meta;
                public long score;
                public javax.json.JsonObject gameData;
                
                public Entry(string userId, string meta, long score)
                {
                    this.userId = userId;
                    this.meta = meta;
                    this.score = score;
                }

                public Entry(javax.json.JsonObject json)
                {
                    this.userId = json.getString(USER_KEY);
                    this.meta = json.getString(META_KEY);
                    this.score = json.getJsonNumber(SCORE_KEY).longValue();
                    this.gameData = json.getJsonObject(GAMEDATA_KEY);
                }

                public javax.json.JsonObject toJson()
                {
                    javax.json.JsonObjectBuilder json = JsonFactory.createObjectBuilder();
                    json.add(USER_KEY, userId).add(META_KEY, meta).add(SCORE_KEY, score).add(GAMEDATA_KEY, gameData);
                    return json.build();
                }

                public override string ToString()
                {
                    return string.Format("{0}({1}-{2})", score, userId, meta);
                }
            }

            /// <summary>
            /// The -1 defaults hold only for data built from a name and limit; the JSON constructor
            /// overwrites both.
            /// </summary>
            public int playerRank = -1;
            public int playerScore = -1;

            public LeaderboardData(string name, int limit)
            {
                this.name = name;
                this.limit = limit;
            }

            /// <summary>
            /// Expects the object shape written by toJson below; an absent number key reads as 0,
            /// because the Hashtable yields null and Convert.ToInt32 maps null to 0.
            /// </summary>
            public LeaderboardData(javax.json.JsonObject json)
            {
                this.name = json.getString(NAME_KEY);
                this.limit = json.getInt(LIMIT_KEY);

                var entriesArray = json.getJsonArray(ENTRIES_KEY);
                for (int i = 0; i < entriesArray.size(); i++)
                {
                    this.entries.Add(new Entry(entriesArray.getJsonObject(i)));
                }

                this.playerRank = json.getInt(PLAYERRANK_KEY);
                this.playerScore = json.getInt(PLAYERSCORE_KEY);
            }

            public javax.json.JsonObject toJson()
            {
                var json = JsonFactory.createObjectBuilder();
                json.add(NAME_KEY, this.name).add(LIMIT_KEY, this.limit);

                var entryJsonArray = JsonFactory.createArrayBuilder();
                for (int i = 0; i < this.entries.Count; i++)
                {
                    entryJsonArray.add(this.entries[i].toJson());
                }
                json.add(ENTRIES_KEY, entryJsonArray);

                json.add(PLAYERRANK_KEY, this.playerRank).add(PLAYERSCORE_KEY, this.playerScore);
                return json.build();
            }
        }

        /// <summary>
        /// Holds the fields shared by both request kinds; toJson returns the builder still open so
        /// subclasses can append their own key before the caller builds it.
        /// </summary>
        public class RequestBase
        {
            public string table;
            public string leaderboard;
            public string meta;
            public string userId;
            public javax.json.JsonObject info;

            public virtual javax.json.JsonObjectBuilder toJson()
            {
                var builder = DynamoLeaderboard.JsonFactory.createObjectBuilder();
                builder.add("table", table);
                builder.add("leaderboard", leaderboard);
                builder.add("meta", meta);
                builder.add("userId", userId);
                // Keeps the info key present; requests made through postScore or requestTop never
                // reach this branch, since ConvertToJson always returns an object.
                if (info == null)
                {
                    builder.add("info", new javax.json.JsonObject(new Hashtable()));
                }
                else
                {
                    builder.add("info", info);
                }
                return builder;
            }
        }
        public class RequestTop : RequestBase
        {
            /// <summary>
            /// Set from requestTop's count and sent under the key request.
            /// </summary>
            public int request;

            public override javax.json.JsonObjectBuilder toJson()
            {
                var json = base.toJson();
                json.add("request", request);
                return json;
            }
        }
        public class RequestPost : RequestBase
        {
            public long score;

            public override javax.json.JsonObjectBuilder toJson()
            {
                var json = base.toJson();
                json.add("score", score);
                return json;
            }
        }

        public class ResponseBase
        {
            /// <summary>
            /// Holds whatever value the reply's error member decoded to, or null when the member is
            /// absent.
            /// </summary>
            public object error;
        }

        public class ResponseTop : ResponseBase
        {
            public LeaderboardData leaderboard;

            /// <summary>
            /// result must be an object in the shape LeaderboardData's JSON constructor reads; it
            /// is parsed outside sendAsync's try, so an exception from a malformed one ends the
            /// coroutine before the callback runs.
            /// </summary>
            public ResponseTop(object error, javax.json.JsonObject result)
            {
                this.error = error;
                this.leaderboard = new LeaderboardData(result);
            }
        }

        public class ResponsePost : ResponseBase
        {
            public bool result;

            public ResponsePost(object error, bool result)
            {
                this.error = error;
                this.result = result;
            }
        }

        /// <summary>
        /// Holds one item per element of the reply array, in reply order; an item is null when its
        /// element had no result member.
        /// </summary>
        public class ResponseList : List<ResponseBase>{}

        /// <summary>
        /// Collects requests for one POST; fill it with postScore and requestTop, then call send
        /// once.
        /// </summary>
        public class RequestCollection
        {
            public UnityWebRequest webRequest;
            public List<RequestBase> requests = new List<RequestBase>();

            /// <summary>
            /// webRequest is assigned before the first yield in sendAsync, and a coroutine runs
            /// synchronously up to its first yield, so the collection is already locked when send
            /// returns.
            /// </summary>
            bool mutable { get {return webRequest == null; } }

            public void send( UnityEngine.Object watchObject, Action<long, ResponseList> callback)
            {
                Instance.StartCoroutine(sendAsync(watchObject, callback));
            }

            IEnumerator sendAsync( UnityEngine.Object watchObject, Action<long, ResponseList> callback)
            {
                // Captured before the request so that a watch object destroyed while waiting,
                // which Unity's overloaded == reports as null, suppresses the callback, while a
                // caller that passed no watch object still receives it.
                bool wasWatching = watchObject != null;
                var json = DynamoLeaderboard.JsonFactory.createObjectBuilder();
                var requestsJsonArray = DynamoLeaderboard.JsonFactory.createArrayBuilder();
                foreach(var entry in this.requests)
                {
                    requestsJsonArray.add(entry.toJson());
                }
                json.add("requests", requestsJsonArray);

                DownloadHandler downloadHandler = new DownloadHandlerBuffer();
                // The body looks like
                // {"requests":[{"table":...,"leaderboard":...,"meta":...,"userId":...,"info":{},"score":120}]},
                // with request in place of score for top queries; key order is not fixed, since
                // members sit in a Hashtable.
                UploadHandler uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(json.build().toString()));

                webRequest = new UnityWebRequest(URL, "POST", downloadHandler, uploadHandler);
                webRequest.SetRequestHeader("Content-Type", "application/json");
                yield return webRequest.SendWebRequest();

                // A network failure reports response code 0 and a null list; with no callback this
                // branch is skipped and the request goes through the common path below.
                if( webRequest.isNetworkError
                    && callback != null)
                {
                    if(wasWatching && watchObject != null)
                    {
                        callback(0, null);
                    }
                    else if(!wasWatching)
                    {
                        callback(0, null);
                    }
                    webRequest.Dispose();
                    yield break;
                }

                ResponseList responseList = new ResponseList();
                // Only 200 triggers parsing; any other code, such as 204 or 500, reaches the
                // callback with that code and an empty list.
                if( webRequest.responseCode == 200)
                {
                    var jsonResponse = javax.json.JsonReader.createReader(Encoding.UTF8.GetString(webRequest.downloadHandler.data));
                    javax.json.JsonArray jsonResponseArray;
                    // A decoded root of another type, such as an object, fails the ArrayList cast
                    // inside readArray and lands in the catch, which reports the code with a null
                    // list.
                    try
                    {
                        jsonResponseArray = jsonResponse.readArray();
                    }
                    catch{
                        if(callback != null)
                        {
                            if(wasWatching && watchObject != null)
                            {
                                callback(webRequest.responseCode, null);
                            }
                            else if(!wasWatching)
                            {
                                callback(webRequest.responseCode, null);
                            }
                        }
                        webRequest.Dispose();
                        yield break;
                    }
                    
                    for(int i = 0; i < jsonResponseArray.size(); i++){
                        ResponseBase entryResponse = null;
                        var responseEntry = jsonResponseArray.getJsonObject(i);
                        object error = null;
                        if(responseEntry.containsKey("error")){
                            error = responseEntry.get("error");
                        }
                        // A boolean result is a post acknowledgement; any other result is taken as
                        // a leaderboard object, and an element without result adds null.
                        if(responseEntry.containsKey("result"))
                        {
                            if(responseEntry.get("result") is bool)
                            {
                                entryResponse = new ResponsePost(error, responseEntry.getBoolean("result"));
                            }
                            else
                            {
                                entryResponse = new ResponseTop(error, responseEntry.getJsonObject("result"));
                            }
                        }
                        responseList.Add(entryResponse);
                    }
                }

                if(callback != null)
                {
                    if(wasWatching && watchObject != null)
                    {
                        callback(webRequest.responseCode, responseList);
                    }
                    else if(!wasWatching)
                    {
                        callback(webRequest.responseCode, responseList);
                    }
                }
                // Each completed path disposes the request; webRequest then still refers to the
                // disposed object, which keeps the collection locked.
                webRequest.Dispose();
            }



            /// <summary>
            /// Adds a score post and returns this for chaining; once sent, it logs an error and
            /// returns the collection unchanged. info must be non-null because ConvertToJson
            /// iterates it.
            /// </summary>
            public RequestCollection postScore(Dictionary<string, string> info, string table, string leaderboard, string meta, string userId, long score)
            {
                if(!mutable)
                {
                    Debug.LogError("RequestCollection already sent!");
                    return this;
                }

                var request = new RequestPost {
                    table = table, leaderboard = leaderboard, meta = meta, userId = userId, score = score, info = ConvertToJson(info)
                };
                requests.Add(request);
                return this;
            }

            public RequestCollection requestTop(Dictionary<string, string> info, string table, string leaderboard, string meta, string userId, int count)
            {
                if(!mutable)
                {
                    Debug.LogError("RequestCollection already sent!");
                    return this;
                }

                var request = new RequestTop {
                    table = table, leaderboard = leaderboard, meta = meta, userId = userId, request = count, info = ConvertToJson(info)
                };
                requests.Add(request);
                return this;
            }
        }

        /// <summary>
        /// Copies each pair into a new Hashtable; an empty dictionary gives {} and a null one
        /// throws NullReferenceException at the foreach.
        /// </summary>
        public static javax.json.JsonObject ConvertToJson(Dictionary<string, string> dict)
        {
            Hashtable valCollection = new Hashtable();
            foreach (System.Collections.Generic.KeyValuePair<string, string> pair in dict)
            {
                valCollection[pair.Key] = pair.Value;
            }
            return new javax.json.JsonObject(valCollection);
        }

        /// <summary>
        /// Any value other than Development, including an undefined cast value, falls to the
        /// production path, ProductionHost followed by /production/db.
        /// </summary>
        public static void Init(Environment env)
        {
            switch(env)
            {
                case Environment.Development:
                    URL_ = DevelopmentHost + "/dev/db";
                    break;
                case Environment.Production:
                default:
                    URL_ = ProductionHost + "/production/db";
                    break;
            }
        }

        /// <summary>
        /// Each call starts a fresh collection, so batching several requests means chaining onto
        /// the returned collection, e.g. postScore(...).requestTop(...).send(this, cb) sends both
        /// in one POST.
        /// </summary>
        public RequestCollection postScore(Dictionary<string, string> info, string table, string leaderboard, string meta, string userId, long score)
        {
            var request = new RequestCollection();
            return request.postScore(info, table, leaderboard, meta, userId, score);
        }

        public RequestCollection requestTop(Dictionary<string, string> info, string table, string leaderboard, string meta, string userId, int count)
        {
            var request = new RequestCollection();
            return request.requestTop(info, table, leaderboard, meta, userId, count);
        }
    }
}
