/*
 * Singleton MonoBehaviour that hosts the coroutines of SOLVEDEXWebRequest objects and tracks sent
 * requests so their Java-side entries get released. Requests register through Add when they are
 * sent. The Timeout path unregisters them through Remove. A coroutine started in Start evicts
 * requests that have been done long enough, and OnDestroy releases every request still listed.
 */
using UnityEngine;
using UnityCommon.Singleton;
using System.Collections.Generic;
using System.Collections;

public class SOLVEDEXWebController : SingletonBehaviour<SOLVEDEXWebController>
{
    /// <summary>
    /// Holds no duplicates, because Add checks Contains first.
    /// </summary>
    List<SOLVEDEXWebRequest> requests = new List<SOLVEDEXWebRequest>();

    void Start ()
    {
        StartCoroutine(CollectDeadConnections());
    }

    public void Add (SOLVEDEXWebRequest request)
    {        
        if (!requests.Contains(request))
        {            
            requests.Add(request);
        }
    }
    
    public void Remove (SOLVEDEXWebRequest request)
    {
        if (requests.Contains(request))
        {            
            requests.Remove(request);
        }
    }
    
    protected override void OnDestroy ()
    {
        // Releases the Java side of every request still listed, finished or not, before the base
        // singleton teardown runs.
        for (int i = 0; i < requests.Count; i++)
        {
            SOLVEDEXWeb.removeRequest(requests[i].requestId);
        }
        base.OnDestroy ();
    }      

    /// <summary>
    /// Every 120 seconds, drops requests that finished at least 300 seconds earlier. The index is
    /// decremented after RemoveAt so the element that shifts into slot i is still checked.
    /// </summary>
    IEnumerator CollectDeadConnections ()
    {
        while (true)
        {
            yield return new WaitForSeconds(120f);

            for (int i = 0; i < requests.Count; i++)
            {
                // Worked example: a request done at time 100 and checked at 220 or 340 is kept,
                // since 120 and 240 are under 300. At the check at 460 the gap is 360, so it is
                // removed.
                if (requests[i].isDone && Time.time - requests[i].doneTime >= 300f)
                {
                    SOLVEDEXWeb.removeRequest(requests[i].requestId);
                    requests.RemoveAt(i);
                    i--;
                }
            }
        }
    }
}
