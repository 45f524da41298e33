using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Guid = System.Guid;
using System;

namespace DLCRequest{
public class LambdaDLCRequest
{

    public class DLCInfo
    {
        public int dlcVersion;
        public string dlcUrl;
        public Version minClientVersion;

        public DLCInfo(javax.json.JsonObject json)
        {
            dlcVersion = json.getInt("dlc_version");
            dlcUrl = json.getString("dlc_url");
            minClientVersion = new Version(json.getString("min_client_version"));
        }
    }
    
	private bool requestComplete;
	private int gameId;
	private bool tester;
    private DLCInfo newestDlc;
    private DLCInfo newestSupportedDlc;
    private string gameClientVersion;

	public bool Error;

	/// <summary>
	/// Scheme and host of the DLC lookup service.
	/// </summary>
	public static string Host = "https://dlc-lookup.example";

    public LambdaDLCRequest(int gameId, string clientVersion, bool tester)
    {
        this.gameId = gameId;
        if (clientVersion != null && clientVersion.Length > 0)
        {
            gameClientVersion = clientVersion;
        }
        else
        {
            gameClientVersion = Application.version;
        }
		this.tester = tester;
    }

    public IEnumerator MakeRequest()
    {
        requestComplete = false;
        newestDlc = null;
        newestSupportedDlc = null;
        Error = true;

        string clientPlatform = "pc";
#if UNITY_ANDROID && !UNITY_EDITOR
        clientPlatform = "android";
#endif
        Version clientVersion = new Version(gameClientVersion);
        string url = String.Format("{0}/DlcLookup?game_id={1}&platform={2}&client_version={3}", 
            Host, gameId, clientPlatform, clientVersion.ToString());

		if (tester)
		{
			url += "&test=true";
		}
        using (WWW dlcRequest = new WWW(url))
        {
            Debug.Log ("Checking DLC: " + dlcRequest.url);
            while (!dlcRequest.isDone)
            {
                yield return null;
            }
            if (String.IsNullOrEmpty(dlcRequest.error))
            {
                try
                {
                    javax.json.JsonReader json = javax.json.JsonReader.createReader(dlcRequest.text);
                    var root = json.readObject();
                    
                    if (root.containsKey("newest_dlc"))
                    {
                        newestDlc = new DLCInfo(root.getJsonObject("newest_dlc"));
                    }
                    if (root.containsKey("newest_supported_dlc"))
                    {
                        newestSupportedDlc = new DLCInfo(root.getJsonObject("newest_supported_dlc"));
                    }
                    Error = false;
                }
                catch (Exception e)
                {
                    Debug.LogError("Failed to parse DLC info " + dlcRequest.text + "\n" + e.Message + "\n" + e.StackTrace);
                }
            }
            else
            {
                Debug.Log("DLC reply error=" + dlcRequest.error);
            }

            requestComplete = true;
            Debug.Log (" DLC Reply : " + dlcRequest.text);
        }
    }
    
    public DLCInfo getResult(bool supportedOnly)
    {
        if (!requestComplete)
        {
            return null;
        }
        if (supportedOnly) 
        {   
            return newestSupportedDlc;
        }
        return newestDlc;
    }

}
}
