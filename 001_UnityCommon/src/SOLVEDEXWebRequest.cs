/*
 * IWebRequest that runs over the SOLVEDEXWeb bridge. Send flattens the headers into arrays,
 * creates and starts the Java request, registers with the controller and runs Wait on the
 * controller. Wait polls each frame until the request is done, then builds a Response with the
 * body as UTF-8 bytes, the status, and headers read on demand by id, and finally invokes the
 * callback. When timeout is positive, a Timeout coroutine started alongside marks the request done
 * with a TimeoutException after that many seconds and releases it. isDone and doneTime feed the
 * controller's cleanup.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityCommon.Singleton;

public class SOLVEDEXWebRequest : IWebRequest
{
    string method;
    string url;
    byte[] postData;
    public long requestId;
    Action<IWebRequest> onDone;
    public float doneTime;
    /// <summary>
    /// Seconds to wait before Timeout fires. A value of zero or less starts no timeout coroutine.
    /// </summary>
    public int timeout = 30;

    RequestHeaders _headers = new RequestHeaders();

    public SOLVEDEXWebRequest(string method, string url)
    {
        this.method = method;
        this.url = url;
    }

    /// <summary>
    /// Always POST. The form's encoded body and its headers (such as its Content-Type) are copied
    /// into this request.
    /// </summary>
    public SOLVEDEXWebRequest(string url, WWWForm form)
    {
        method = "POST";
        this.url = url;

        postData = form.data;
        foreach (string key in form.headers.Keys)
        {
            headers.Add (key, form.headers[key]);
        }
    }
    
    public SOLVEDEXWebRequest(string method, string url, byte[] bytes)
    {
        this.method = method;
        this.url = url;
        this.postData = bytes;
    }

    public IWebHeaders headers
    {
        get {return _headers;}
    }

    public bool isDone
    {
        get;
        private set;
    }

    /// <summary>
    /// Reads response headers from the Java side on each Get. Add throws because response headers
    /// are read-only. A negative requestId makes Get return an empty string without calling Java.
    /// </summary>
    public class ResponseHeaders : IWebHeaders
    {
        public long requestId;

        public void Add (string name, string value)
        {
            throw new NotSupportedException();
        }

        public string Get(string key)
        {
            if(requestId >= 0) {
                return SOLVEDEXWeb.getRequestHeader(requestId, key);   
            }
            
            return string.Empty;
        }
    }
    
    public class RequestHeaders : IWebHeaders
    {
        public Dictionary<string, string> dictionary = new Dictionary<string, string>();

        public void Add (string name, string value)
        {
            // Dictionary.Add throws when the same header name is added twice.
            dictionary.Add(name, value);
        }

        public string Get(string key)
        {
            string value = string.Empty;
            // TryGetValue resets value to null when the key is missing, so Get returns null rather
            // than an empty string for an absent header.
            dictionary.TryGetValue(key, out value);
            return value;
        }
    }

    public class Response :  IWebResponse
    {
        public Response()
        {
            this.headers = new ResponseHeaders();
        }

        public byte[] Bytes
        {
            get;
            set;
        }

        public IWebHeaders headers
        {
            get;
            set;
        }

        public long status
        {
            get;
            set;
        }        
    }

    public Exception exception
    {
        get;
        set;
    }

    public IWebResponse response
    {
        get;
        set;
    }

    public Coroutine Send(Action<IWebRequest> OnDone)
    {
        // The callback is stored before sending, so Wait can invoke it when the request completes.
        onDone = OnDone;
        return Send ();
    }

    public Coroutine Send()
    {
        BeginSending();
        // Registration happens after BeginSending, so requestId is already set when the controller
        // may later release it.
        SOLVEDEXWebController.Instance.Add (this);

        return SOLVEDEXWebController.Instance.StartCoroutine(Wait());
    }

    IEnumerator Wait()
    {        
        // Checks once per frame. A negative id counts as done at once.
        while (!SOLVEDEXWeb.isRequestDone(requestId))
        {
            yield return null;
        }
        
        isDone = true;
        doneTime = Time.time;

        string responseData = SOLVEDEXWeb.getRequestData(requestId);
        Response result = new Response();
        // A null body from Java becomes an empty byte array, so Bytes is never null after Wait
        // completes.
        result.Bytes = (responseData != null) ? System.Text.Encoding.UTF8.GetBytes(responseData) : new byte[0];
        
        ResponseHeaders headers = new ResponseHeaders();
        headers.requestId = requestId;
        result.headers = headers;
        
        // Status is read after the body and headers are set up. The response becomes visible only
        // once it is complete.
        result.status = SOLVEDEXWeb.getRequestStatus(requestId);
        response = result;
        
        if (onDone != null)
        {
            onDone(this);
        }
    }
    
    IEnumerator Timeout()
    {
        yield return new WaitForSeconds(timeout);
        
        // Does nothing if Wait already finished. Otherwise it records the timeout and builds an
        // empty response.
        if (!isDone)
        {
            exception = new System.TimeoutException("Web request timed out");
            isDone = true;
            doneTime = Time.time;
            Response result = new Response();

            ResponseHeaders headers = new ResponseHeaders();
            // An id of -1 makes every header lookup return an empty string without touching the
            // released Java request.
            headers.requestId = -1;
            result.headers = headers;
            response = result;

            SOLVEDEXWebController.Instance.Remove(this);
            // The controller entry is removed before the Java request, so the cleanup coroutine
            // will not try to release it again.
            SOLVEDEXWeb.removeRequest(requestId);
        }
    }
    
    void BeginSending()
    {        
        isDone = false;

        string[] names = null;
        string[] values = null;

        // With no headers, both arrays stay null and the bridge passes null for them.
        if (_headers.dictionary.Count > 0)
        {
            names = new string[_headers.dictionary.Count];
            values = new string[_headers.dictionary.Count];
            
            int i = 0;
            foreach (KeyValuePair<string, string> kvp in _headers.dictionary)
            {
                names[i] = kvp.Key;
                values[i] = kvp.Value;
                i++;
            }
        }

        // Names and values share one index. For example, the headers {A:1, B:2} become the names
        // [A, B] and the values [1, 2].
        requestId = SOLVEDEXWeb.addRequest(method, url, postData, names, values);
        SOLVEDEXWeb.startRequest(requestId);

        if (timeout > 0)
        {
            SOLVEDEXWebController.Instance.StartCoroutine(Timeout());
        }
    }
}
