/*
 * Static bridge that forwards each call to a static method of a Java-side web request class.
 * Requests are identified by the long id that addRequest returns. Each call creates its own
 * AndroidJavaClass and disposes it before returning. Calls that take an id skip Java entirely when
 * the id is negative and return a fixed fallback: done is true, status is 0, and data and headers
 * are empty strings. The usual order is addRequest, startRequest, polling isRequestDone, reading
 * status, data and headers, then removeRequest.
 */
using UnityEngine;

public static class SOLVEDEXWeb
{    
    public static long addRequest(string requestType, string address, byte[] postData, string[] headerNames, string[] headerValues)
    {
        // Each one-slot object array stays null unless its source has elements. For example, an
        // empty header array reaches Java as null, the same as a missing one.
        object[] simpleArray = new object[1];
        if (headerNames != null && headerNames.Length > 0) {
            simpleArray [0] = headerNames;
        }

        object[] simpleValueArray = new object[1];
        if (headerValues != null && headerValues.Length > 0) {
            simpleValueArray [0] = headerValues;
        }

        object[] postByteArray = new object[1];
        if (postData != null && postData.Length > 0) {
            postByteArray[0] = postData;
        }

        AndroidJavaClass solvedexWebClass = new AndroidJavaClass("com.rentalia.SOLVEDEXWeb");
        // Arguments go to Java in this order: method, URL, body, header names, header values. The
        // returned id is used by every later call.
        long requestId = solvedexWebClass.CallStatic<long>("addRequest", requestType, address, postByteArray [0], simpleArray [0], simpleValueArray [0]);
        solvedexWebClass.Dispose();

        return requestId;
    }

    public static void addHeader (long id, string name, string value)
    {        
    }

    public static void startRequest(long id)
    {
        // A negative id means there is no Java-side request, so nothing is started.
        if (id < 0)
        {
            return;
        }

        AndroidJavaClass solvedexWebClass = new AndroidJavaClass("com.rentalia.SOLVEDEXWeb");
        solvedexWebClass.CallStatic("startRequest", id);
        solvedexWebClass.Dispose();      
    }
    
    public static void removeRequest(long id)
    {
        // Negative ids are ignored, so removing a request that was never created is harmless.
        if (id < 0) {
            return;
        }

        AndroidJavaClass solvedexWebClass = new AndroidJavaClass("com.rentalia.SOLVEDEXWeb");
        solvedexWebClass.CallStatic("removeRequest", id);
        solvedexWebClass.Dispose();       
    }
    
    /// <summary>
    /// Leaves the choice of which requests count as finished to the Java side.
    /// </summary>
    public static void removeAllFinishedRequests()
    {        
        AndroidJavaClass solvedexWebClass = new AndroidJavaClass("com.rentalia.SOLVEDEXWeb");
        solvedexWebClass.CallStatic("removeAllFinishedRequests");
        solvedexWebClass.Dispose();       
    }
    
    public static void removeAllRequests()
    {        
        AndroidJavaClass solvedexWebClass = new AndroidJavaClass("com.rentalia.SOLVEDEXWeb");
        solvedexWebClass.CallStatic("removeAllRequests");
        solvedexWebClass.Dispose();        
    }
    
    public static bool isRequestDone(long id)
    {
        // A negative id reports done so that polling loops such as SOLVEDEXWebRequest.Wait end at
        // once instead of spinning.
        if (id < 0) {
            return true;
        }

        AndroidJavaClass solvedexWebClass = new AndroidJavaClass("com.rentalia.SOLVEDEXWeb");
        // The C# name isRequestDone maps to the Java method isRequestFinished.
        bool isDone = solvedexWebClass.CallStatic<bool>("isRequestFinished", id);
        solvedexWebClass.Dispose();
        return isDone;
    }
    
    public static long getRequestStatus (long id)
    {
        if (id < 0) {
            // Status 0 is returned for a negative id, the same value CSRSupport uses when there is
            // no response.
            return 0;
        }

        AndroidJavaClass solvedexWebClass = new AndroidJavaClass("com.rentalia.SOLVEDEXWeb");
        long statusCode = solvedexWebClass.CallStatic<long>("getRequestStatusCode", id);
        solvedexWebClass.Dispose();
        return statusCode;
    }
    
    public static string getRequestData(long id)
    {
        if (id < 0) {
            return string.Empty;
        }

        AndroidJavaClass solvedexWebClass = new AndroidJavaClass("com.rentalia.SOLVEDEXWeb");
        string data = solvedexWebClass.CallStatic<string>("getRequestData", id);
        solvedexWebClass.Dispose();  

        return data;
    }
    
    public static string getRequestHeader (long id, string name)
    {
        if (id < 0) {
            return string.Empty;
        }

        AndroidJavaClass solvedexWebClass = new AndroidJavaClass("com.rentalia.SOLVEDEXWeb");
        // Looks up one response header by name on the Java side; it does not read the request's
        // own headers.
        string value = solvedexWebClass.CallStatic<string>("getRequestHeader", id, name);
        solvedexWebClass.Dispose();  
        
        return value;       
    }
}
