/*
 * The content of both games, shipped in the DLC. Load fetches the asset a reference names and
 * makes it the shared instance.
 */
using System;
using System.Collections;
using DLC;

public class AllData : SingletonScriptableObjectWithPath<AllData>, IScriptablePath
{
	public GameData msm1;
	public GameData msm2;

	public string ScriptableObjectPath
	{
		get { return "Assets/AllData.asset"; }
	}

	public static IEnumerator Load(AllDataRef allDataRef)
	{
		var request = new WaitForObjLoadRequest<AllData>(allDataRef);
		yield return request;
		Instance = request.Result;
	}
}

[Serializable]
public class AllDataRef : ObjectRef<AllData>
{
}
