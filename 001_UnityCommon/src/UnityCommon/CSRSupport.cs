/*
 * Sends a support report as a JSON POST. It holds the report fields plus a files field that
 * bundles file contents read through VFS and caller-supplied texts. The callback logs the outcome
 * and passes the status code and body to OnCSRResponse.
 */
using UnityEngine;
using UnityCommon;
using UnityCommon.Singleton;
using System.Collections.Generic;
using System.Text;

namespace UnityCommon
{
public class CSRSupport : SingletonBehaviour<CSRSupport>
{	
	public delegate void	CSRResponse(int responseCode, string request);
	public static CSRResponse OnCSRResponse;
	public static string Host = "https://csr.example";

	public static void SendCSRData(
		string game, 
		string name,
		string category,
		string displayName,
		string level,
		string loginType,
		string email, 
		string subject, 
		string message, 
		string clientVersion, 
		string deviceModel, 
		string os, 
		string userGameId,
		List<KeyValuePair<string, string>> fileLocations,
		Dictionary<string, string> manualFiles = null
	)
	{
		System.Text.UTF8Encoding  encoder = new System.Text.UTF8Encoding(false); 
		
        System.Text.StringBuilder files = new System.Text.StringBuilder();
			
		// Each Value is a path split at its last '/'. For example, "logs/app.txt" gives directory
		// "logs" and filename "app.txt". A path with no slash gives an empty directory and the
		// whole Value as filename, because -1 + 1 = 0.
		foreach(KeyValuePair<string, string> pair in fileLocations)
		{
			string directory = string.Empty;
			if(pair.Value.LastIndexOf('/') >= 0)
			{
				directory = pair.Value.Substring(0, pair.Value.LastIndexOf('/'));
			}

			string filename = pair.Value.Substring(pair.Value.LastIndexOf('/') + 1);
			
			if(files.Length != 0)
			{
				files.Append('|');
			}
			
			// Each entry becomes "key:path!base64content", and entries are separated by '|'. If
			// reading a file throws, its entry ends right after the '!'.
			files.Append(string.Format("{0}:{1}", pair.Key, pair.Value));
			files.Append('!');
			try
			{
				files.Append(System.Convert.ToBase64String(encoder.GetBytes(VFS.LoadStringFromFile(pair.Key, directory, filename))));
			}
			catch
			{
				files.Append(string.Empty);
			}
		}
		if(manualFiles != null)
		{
			foreach(KeyValuePair<string, string> pair in manualFiles)
			{		
				if(files.Length != 0)
				{
					files.Append('|');
				}
				
				// Manual entries take the form "manual:name!base64text" and are appended after the
				// file entries.
				files.Append(string.Format("manual:{0}", pair.Key));
				files.Append('!');
				try
				{
					files.Append(System.Convert.ToBase64String(encoder.GetBytes(pair.Value)));
				}
				catch
				{
					files.Append(string.Empty);
				}
			}
		}
		
		// The whole joined string is Base64-encoded again, so files holds Base64 wrapping entries
		// that themselves contain Base64.
		byte[] bytesToEncode = encoder.GetBytes(files.ToString());
		string encodedText = System.Convert.ToBase64String(bytesToEncode);
		
		var jsonBuilderFactory = new javax.json.JsonBuilderFactory();
		var cmdInput = jsonBuilderFactory.createObjectBuilder();
		cmdInput.add("game", game);
		cmdInput.add("name", name);
		cmdInput.add("category", category);
		cmdInput.add("displayName", displayName);
		cmdInput.add("level", level);
		cmdInput.add("loginType", loginType);
		cmdInput.add("email", email);
		cmdInput.add("subject", subject);
		cmdInput.add("message", message);
		cmdInput.add("version", clientVersion);
		cmdInput.add("device", deviceModel);
		cmdInput.add("os", os);
		cmdInput.add("userGameId", userGameId);
		cmdInput.add("files", encodedText);
		
		bytesToEncode = encoder.GetBytes(cmdInput.build().toString());
		
		// The JSON is sent as a UTF-8 body, and the fixed path is appended to Host.
		SOLVEDEXWebRequest request = new SOLVEDEXWebRequest("POST", Host + "/dev/csr_email", bytesToEncode);
		request.headers.Add("Content-Type", "application/json;charset=UTF-8");
		request.Send(CSRResponseHandler);
	}

	static void CSRResponseHandler(IWebRequest request)
	{
		// Stays 0 when there is no response object.
		int responseCode = 0;
		
		if (request.response != null)
		{
			responseCode = (int)request.response.status;
		}
		
		string requestString = string.Empty;
		
		// The body is decoded as UTF-8. It stays empty when there is no response or no bytes.
		if(request.response != null && request.response.Bytes != null)
		{
			requestString = System.Text.Encoding.UTF8.GetString(request.response.Bytes);
		}
		
		if(request.exception != null)
		{
			Debug.LogErrorFormat("CSR RequestError: {0}",request.exception.ToString());
		}
		
		// Logs the status and body on every completion through the error log, whatever the status.
		Debug.LogErrorFormat("CSR Request: {0}\n{1}",  responseCode, requestString);

		if(OnCSRResponse != null)
		{
			OnCSRResponse(responseCode, requestString);
		}
	}
}
}
