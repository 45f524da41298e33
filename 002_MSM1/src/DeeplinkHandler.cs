/*
 * Routes deep-link messages that arrive through the ad manager's static onSendDeepLinkMsg event to
 * an info menu for one of two game contexts. Start subscribes the handler and OnDestroy
 * unsubscribes it. The static HandleDeeplink forwards to the ad manager, and on focus gain it runs
 * only after the static Init has set the shared init flag, which Awake and OnDestroy clear.
 * OnSendDeepLinkMsg picks the context from the "game" value, then uses the action and the "id"
 * value to look up a monster, island, item or structure and force the matching menu. Any missing
 * key, unknown value or failed lookup logs an error and opens no menu.
 */
using UnityEngine;
using System.Collections.Generic;


public class DeeplinkHandler : MonoBehaviour
{
    void Awake()
    {
        // init is static, so this clears any value left by an earlier instance, and focus gains do
        // nothing until Init runs again.
        init = false;
    }

    void Start()
    {
        ads.UnityAdManager.onSendDeepLinkMsg += OnSendDeepLinkMsg;
    }

    void OnDestroy()
    {
        init = false;
        // A static event keeps a reference to its handlers, so without this it would go on calling
        // this destroyed component.
        ads.UnityAdManager.onSendDeepLinkMsg -= OnSendDeepLinkMsg;
    }

    void OnApplicationFocus(bool hasFocus)
    {
        // Focus gains before Init has run are ignored, and so is losing focus.
        if (hasFocus && init)
        {
            HandleDeeplink();
        }
    }

    public static void HandleDeeplink()
    {
        ads.UnityAdManager.HandleDeeplink();
    }
    
    void OnSendDeepLinkMsg(string action, Dictionary<string, string> queryDict)
    {
        Debug.Log("DeeplinkHandler:OnSendDeepLinkMsg: " + action);
        string game;
        // Without a "game" key nothing is opened, and any game value other than these two leaves
        // gameContext null.
        if (queryDict.TryGetValue ("game", out game))
        {
            IGameContext gameContext = null;
            // The comparison is exact and case sensitive, so "MSM1" falls through to the
            // unknown-game error.
            if (game.Equals ("msm1"))
                gameContext = UIController.Instance.MSM1Context;
            else if (game.Equals ("msm2"))
                gameContext = UIController.Instance.MSM2Context;
            
            if (gameContext != null)
            {
                // Each case follows the same steps: read "id", parse it, look up the record, then
                // force the menu or log which step failed.
                switch (action)
                {
                    case "monsterinfo":
                    {
                        string id;
                        int idValue;
                        if (queryDict.TryGetValue ("id", out id) && int.TryParse (id, out idValue))
                        {
                            Debug.Log("DeeplinkHandler:OnSendDeepLinkMsg: " + id);
                            MonsterData data = gameContext.Data.GetMonster (idValue);
                            if (data != null)
                            {
                                // The record and its context go to the menu as a keyed dictionary,
                                // so the order of the entries doesn't matter.
                                UIController.Instance.ForceMenu("MonsterInfoMenu", new Dictionary<string, object>{{"monster", data}, {"context", gameContext}});
                            }
                            else
                            {
                                Debug.LogErrorFormat(gameObject, "DeeplinkHandler: Could not process deep linking monsterInfo (null monsterData)");
                            }
                        }
                        else
                        {
                            Debug.LogErrorFormat(gameObject, "DeeplinkHandler: Could not process deep linking monsterInfo (no id)");
                        }
                    }
                    break;

                    case "islandinfo":
                    {
                        string id;
                        int idValue;
                        if (queryDict.TryGetValue ("id", out id) && int.TryParse (id, out idValue))
                        {
                            Debug.Log("DeeplinkHandler:OnSendDeepLinkMsg: " + id);
                            IslandData data = gameContext.Data.GetIsland (idValue);
                            if (data != null)
                            {
                                UIController.Instance.ForceMenu("IslandInfoMenu", new Dictionary<string, object>{{"context", gameContext}, {"island", data}});
                            }
                            else
                            {
                                Debug.LogErrorFormat(gameObject, "DeeplinkHandler: Could not process deep linking islandinfo (null islandData)");
                            }
                        }
                        else
                        {
                            Debug.LogErrorFormat(gameObject, "DeeplinkHandler: Could not process deep linking islandinfo (no id)");
                        }
                    }
                    break;
                    
                    case "iteminfo":
                    {
                        string id;
                        int idValue;
                        if (queryDict.TryGetValue ("id", out id) && int.TryParse (id, out idValue))
                        {
                            Debug.Log("DeeplinkHandler:OnSendDeepLinkMsg: " + id);
                            ItemData data = gameContext.Data.GetItem(idValue);
                            if (data != null)
                            {
                                UIController.Instance.ForceMenu("ItemInfoMenu", new Dictionary<string, object>{{"context", gameContext}, {"item", data}});
                            }
                            else
                            {
                                Debug.LogErrorFormat(gameObject, "DeeplinkHandler: Could not process deep linking iteminfo (null itemData)");
                            }
                        }
                        else
                        {
                            Debug.LogErrorFormat(gameObject, "DeeplinkHandler: Could not process deep linking iteminfo (no id)");
                        }
                    }
                    break;
                    
                    case "structureinfo":
                    {
                        string id;
                        int idValue;
                        if (queryDict.TryGetValue ("id", out id) && int.TryParse (id, out idValue))
                        {
                            Debug.Log("DeeplinkHandler:OnSendDeepLinkMsg: " + id);
                            // Structures are tried first, and the same id is only looked up as a
                            // decoration when no structure matches. A decoration therefore opens
                            // the same structure menu.
                            StructureData data = gameContext.Data.GetStructure(idValue);
                            if (data == null)
                            {
                                data = gameContext.Data.GetDecoration(idValue);
                            }
                            
                            if (data != null)
                            {
                                UIController.Instance.ForceMenu("StructureInfoMenu", new Dictionary<string, object>{{"structure", data}, {"context", gameContext}});
                            }
                            else
                            {
                                Debug.LogErrorFormat(gameObject, "DeeplinkHandler: Could not process deep linking structureinfo (null structureData)");
                            }
                        }
                        else
                        {
                            Debug.LogErrorFormat(gameObject, "DeeplinkHandler: Could not process deep linking structureinfo (no id)");
                        }
                    }
                    break;

                    default:
                    {
                        // The unknown action name is included in the log so the unhandled link
                        // type can be seen.
                        Debug.LogErrorFormat(gameObject, "DeeplinkHandler: Could not process deep linking message: {0}", action);
                    }
                    break;
                }
            }
            else
            {
                Debug.LogErrorFormat(gameObject, "DeeplinkHandler: Could not process deep linking message (unknown game)");
            }
        }
        else
        {
            Debug.LogErrorFormat(gameObject, "DeeplinkHandler: Could not process deep linking message (no game)");
        }
    }
    
	/// <summary>
	/// Sets the flag and then handles a link at once, so the first call doesn't wait for a focus
	/// gain; every later focus gain repeats the call.
	/// </summary>
	public static void Init() 
	{  
        init = true;
        HandleDeeplink();
	}

    /// <summary>
    /// Shared by all instances and the static methods; Init is the only place that sets it to true.
    /// </summary>
    private static bool init = false;
}
