/*
 * Tracks app sessions and feature use, and forwards analytics events through UnityMetricsManager.
 * A single persistent instance sets the session start on Awake, and Update stamps the last-tick
 * time every frame. A gap of more than 30 seconds between ticks, such as a pause, closes the
 * previous session with a session_finished event and starts a new one. Session times, counters and
 * usage flags are static: they are written to a JSON save file on pause and quit, and read back by
 * LoadSessionData. LogEvent appends the selected game and the session id, which is the session
 * start in seconds, to every event.
 */
namespace metrics
{
	using UnityEngine;
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// String ids of the analytics events sent by MetricsManager.
	/// </summary>
	internal class EventNames
	{
		public static readonly string INIT_METRICS = "init_metrics";
		public static readonly string TITLE_SCREEN = "title_screen";
		public static readonly string CHANGE_MENU = "change_menu";
		public static readonly string MONSTER_FILTER = "monster_filter";
		public static readonly string SESSION_FINISHED = "session_finished";
		public static readonly string NEW_USER = "new_user";
		public static readonly string BREEDING_COMBO = "breeding_combo";
		public static readonly string MENU_PUSH = "push";
		public static readonly string MENU_POP = "pop";
		public static readonly string AD_SUCCESS = "ad_success";
		public static readonly string AD_FAIL = "ad_fail";
		public static readonly string OPTION_BUTTON_CLICK = "option_button_click";
	}

	public class MetricsManager : MonoBehaviour
	{
		private static readonly string METRICS_GAME_NAME = "companion";
		/// <summary>
		/// Unix epoch in UTC; CurrentTime counts whole seconds from it.
		/// </summary>
		public static readonly DateTime epochStart = new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc );
		/// <summary>
		/// Seconds without an Update tick after which the next tick counts as a new session.
		/// </summary>
		private const int pauseTimeThreshold = 30;

		private const string SESSION_START_KEY = "session_start";
		private const string LAST_TICK_KEY = "last_tick";
		private const string TIME_BETWEEN_KEY = "time_between";
		private const string SESSION_COUNT_KEY = "session_count";
		private const string USED_FILTER_KEY = "used_filter";
		private const string USED_TEXT_FILTER_KEY = "used_text_filter";
		private const string USED_HAPPY_SLIDER = "used_happy_slider";
		private const string USED_LEVEL_SLIDER = "used_level_slider";

		private const string PLAYER_PACK_NAME = "playerState";
		private const string PLAYER_FOLDER_NAME = "player";
		private const string SAVE_FILE_NAME = "playerMetrics.sav";
		public static MetricsManager Instance;

		protected static javax.json.JsonBuilderFactory JsonFactory = new javax.json.JsonBuilderFactory();


		/// <summary>
		/// Timestamps are Unix seconds, and -1 means not yet set; sessionEndTime is the time of the
		/// last Update tick, refreshed every frame.
		/// </summary>
		private static long sessionStartTime = -1;
		private static long sessionEndTime = -1;
		/// <summary>
		/// Seconds from the previous session's last tick to the tick that ended it, set in
		/// SendSessionEvent.
		/// </summary>
		private static long timeBetweenSessions = -1;
		private static int sessionCount = 0;

		/// <summary>
		/// Per-session usage flags, cleared by ResetSessionData after each session_finished event
		/// but saved by Save, so they survive a restart.
		/// </summary>
		private static bool hasUsedFilter = false;
		private static bool hasUsedTextFilter = false;
		private static bool hasUsedHappySlider = false;
		private static bool hasUsedLevelSlider = false;

		/// <summary>
		/// Backs SelectedGame, which reads through Instance, so SelectedGame and LogEvent need an
		/// awake instance.
		/// </summary>
		private string _selectedGame = "none";


		public static long getTimeBetweenLastSession()
		{
			return timeBetweenSessions;
		}

		public static long CurrentTime()
		{
			// Truncates to whole seconds; 90.7 seconds past the epoch gives 90.
			return (long)(DateTime.UtcNow - epochStart).TotalSeconds;
		}

		public static string SelectedGame
		{
			get { return Instance._selectedGame; }
			set
			{
				Instance._selectedGame = value;
			}
		}

		public static bool HasUsedHappySlider
		{
			get { return hasUsedHappySlider; }
			set { hasUsedHappySlider = value; }
		}

		public static bool HasUsedLevelSlider
		{
			get { return hasUsedLevelSlider; }
			set { hasUsedLevelSlider = value; }
		}

		void Awake()
		{
			// Unity's bool conversion of Instance is false once the first instance has been
			// destroyed, so a later copy can take over.
			if (Instance) {
				// Destroy the game object first in case we get another Awake before something else.  This
				// prevents race conditions with sceneUnloaded cleaning up a dying game object.
				DestroyImmediate(gameObject);
				return;
			}

			// Survives scene loads, so session tracking spans the whole run.
			DontDestroyOnLoad(transform.gameObject);
			Instance = this;
		
			// Load may overwrite this with the saved start and last tick. The first Update then
			// sees a gap of more than 30 seconds and reports the previous run's session before
			// starting a new one.
			sessionStartTime = CurrentTime();
		}

		void Start()
		{
            // Calls UnityMetricsManager directly, so init_metrics goes out without the game and
            // session_id fields that LogEvent adds.
            UnityMetricsManager.Init(METRICS_GAME_NAME);
            UnityMetricsManager.LogEvent(EventNames.INIT_METRICS);
		}

		void Update()
		{
			// Detect if the app has been paused long enough to send a new game session
			if (sessionStartTime != -1 && sessionEndTime != -1 && CurrentTime() - sessionEndTime > pauseTimeThreshold) {
				SendSessionEvent();
			}
			sessionEndTime = CurrentTime();
		}

		void OnApplicationQuit()
		{
			// Saves on pause too, since a mobile app may be closed while paused without reaching
			// OnApplicationQuit.
			Save();
		}

		void OnApplicationPause()
		{
			Save();
		}


		public static void LoadSessionData()
		{
			// Needs the instance created in Awake.
			Instance.Load();
		}

		public void Save()
		{
			// Writes all session statics as one JSON object; its keys match the ones Load reads,
			// so renaming a key in one place means renaming it in the other.
			javax.json.JsonObjectBuilder builder = JsonFactory.createObjectBuilder();
			builder.add(SESSION_START_KEY, sessionStartTime);
			builder.add(LAST_TICK_KEY, sessionEndTime);
			builder.add(TIME_BETWEEN_KEY, timeBetweenSessions);
			builder.add(SESSION_COUNT_KEY, sessionCount);
			builder.add(USED_FILTER_KEY, hasUsedFilter);
			builder.add(USED_TEXT_FILTER_KEY, hasUsedTextFilter);
			builder.add(USED_HAPPY_SLIDER, hasUsedHappySlider);
			builder.add(USED_LEVEL_SLIDER, hasUsedLevelSlider);

			string serializedJson = builder.build().toString();

			UnityCommon.VFS.SaveStringToFile(PLAYER_PACK_NAME, PLAYER_FOLDER_NAME, SAVE_FILE_NAME, serializedJson);
		}

		public void Load()
		{
			// A null result means no save file, which is treated as a first run and reported as
			// new_user; keys missing from the saved object leave the current values unchanged.
			string loadedJson = UnityCommon.VFS.LoadStringFromFile(PLAYER_PACK_NAME, PLAYER_FOLDER_NAME, SAVE_FILE_NAME);
			if (loadedJson != null) {
				javax.json.JsonReader reader = javax.json.JsonReader.createReader(loadedJson);
				javax.json.JsonObject obj = reader.readObject();

				if (obj != null) {
					if(obj.containsKey(SESSION_START_KEY)) sessionStartTime = obj.getJsonNumber(SESSION_START_KEY).longValue();
					if(obj.containsKey(LAST_TICK_KEY)) sessionEndTime = obj.getJsonNumber(LAST_TICK_KEY).longValue();
					if(obj.containsKey(TIME_BETWEEN_KEY)) timeBetweenSessions = obj.getJsonNumber(TIME_BETWEEN_KEY).longValue();
					if(obj.containsKey(SESSION_COUNT_KEY)) sessionCount = obj.getJsonNumber(SESSION_COUNT_KEY).intValue();
					if(obj.containsKey(USED_FILTER_KEY)) hasUsedFilter = obj.getBoolean(USED_FILTER_KEY);
					if(obj.containsKey(USED_TEXT_FILTER_KEY)) hasUsedTextFilter = obj.getBoolean(USED_TEXT_FILTER_KEY);
					if(obj.containsKey(USED_HAPPY_SLIDER)) hasUsedHappySlider = obj.getBoolean(USED_HAPPY_SLIDER);
					if(obj.containsKey(USED_LEVEL_SLIDER)) hasUsedLevelSlider = obj.getBoolean(USED_LEVEL_SLIDER);
				}
			} else {
				LogEvent(EventNames.NEW_USER);
			}

		}

		private static void SendSessionEvent()
		{
			
			try
			{
                Debug.Log("new session");
                sessionCount++;

				if (sessionEndTime == -1 || sessionStartTime == -1) { return;}

				// Runs from Update before sessionEndTime is refreshed, so this is the gap length;
				// a last tick at 1000 and now at 1045 give 45.
				timeBetweenSessions = CurrentTime() - sessionEndTime;
			
				// session_length runs from the start to the last tick, so a start at 500 and a
				// last tick at 1000 give 500; the flags are sent as "1" or "0".
				Dictionary<string, string> data = new Dictionary<string, string>{
					{ SESSION_START_KEY, sessionStartTime.ToString() },
					{ "session_length", (sessionEndTime - sessionStartTime).ToString() },
					{ "between_sessions_length", (timeBetweenSessions).ToString() },
					{ SESSION_COUNT_KEY, sessionCount.ToString() },
					{ "used_filters", hasUsedFilter? "1" : "0"},
					{ "used_search", hasUsedTextFilter? "1" : "0"},
					{ USED_HAPPY_SLIDER, hasUsedHappySlider? "1" : "0"},
					{ USED_LEVEL_SLIDER, hasUsedLevelSlider? "1" : "0"},
				};

				LogEvent(EventNames.SESSION_FINISHED, data);

				// Must follow the event because it resets the start time, which is also the
				// session id, so the new session gets a new id; Update refreshes sessionEndTime.
				ResetSessionData();


			} catch (Exception e)
			{
				// Logs any exception here so that a failed report does not escape Update.
				Debug.LogException(e);
			}
		}

		private static void ResetSessionData()
		{
			sessionStartTime = CurrentTime();
			hasUsedFilter = false;
			hasUsedTextFilter = false;
			hasUsedHappySlider = false;
			hasUsedLevelSlider = false;
		}

		/// <summary>
		/// Adds identifying fields only for the three menu ids below, and the casts expect
		/// MonsterData under "monster" and IslandData under "island"; other menus log just the id
		/// and change type.
		/// </summary>
		public static void LogMenuChange (string menuId, string type, Dictionary<string, object> args = null)
		{
			Dictionary<string,string> data = new Dictionary<string, string>{
				{ "menu_id", menuId },
				{ "change_type", type}
			};
			switch (menuId) 
			{
				case "MonsterInfoMenu":
					if(args != null && args.ContainsKey("monster"))
					{
						MonsterData monster = (MonsterData)args["monster"];
						data.Add("monster_id", monster.id.ToString());
						data.Add("monster_name", monster.monsterName);
						data.Add("is_rare", monster.isRare.ToString());
					}
					break;
				case "StructureListMenu":
					if (args != null && args.ContainsKey("option")) {
						data.Add("option", args["option"].ToString());
					}
					break;
				case "IslandInfoMenu":
					if (args != null && args.ContainsKey("island"))
					{
						IslandData island = (IslandData)args["island"];
						data.Add("island_id", island.id.ToString());
						data.Add("island_name", island.islandName);
					}
					break;
				default:
					break;
			}

			MetricsManager.LogEvent(EventNames.CHANGE_MENU, data);
		}

		public static void OnBreedingCombinationChanged(int monster_1, int monster_2)
		{
			// Logs only when both ids are nonzero, and takes the names from the current UI
			// context's data.
			if (monster_1 == 0 || monster_2 == 0) {
				return;
			}
			MetricsManager.LogEvent(EventNames.BREEDING_COMBO, new Dictionary<string, string> {
				{ "monster_1", UIController.Instance.CurrentContext.Data.GetMonster(monster_1).monsterName },
				{ "monster_2", UIController.Instance.CurrentContext.Data.GetMonster(monster_2).monsterName }
			});
		}

		/// <summary>
		/// Sets flags only and sends no event; the flags go out with the next session_finished, and
		/// searchWord must not be null.
		/// </summary>
		public static void OnFilterOptionsChanged (FilterPopup filterPopup)
		{
			hasUsedFilter = true;

			if (filterPopup.searchWord.Length > 0) {
				hasUsedTextFilter = true;
			}
		}

		public static void OnAdDidShow (string placement, string network, string eventName)
		{
			MetricsManager.LogEvent(EventNames.AD_SUCCESS, new Dictionary<string, string> {
				{ "placement", placement},
				{ "network", network}
			});
		}

		public static void OnAdDidFailLoad (string placement, string network, string eventName)
		{
			MetricsManager.LogEvent(EventNames.AD_FAIL, new Dictionary<string, string> {
				{ "placement", placement},
				{ "network", network}
			});
		}


		public static void LogEvent(string eventName, string key, string value)
		{
			LogEvent(eventName, new Dictionary<string, string> {{key, value}});
		}

		/// <summary>
		/// Adds game and session_id into the caller's dictionary, so Dictionary.Add throws if the
		/// caller already set either key or passes the same dictionary twice.
		/// </summary>
		public static void LogEvent(string eventName, Dictionary<string,string> data = null)
		{
			if (data == null) {
				data = new Dictionary<string, string>();
			}
			data.Add("game", SelectedGame);
			data.Add("session_id", getSessionId());
			UnityMetricsManager.LogEvent(eventName, data);
		}

		public static string getSessionId()
		{
			// Changes whenever ResetSessionData sets a new start time.
			return sessionStartTime.ToString();
		}

		public static string getSessionCount()
		{
			return sessionCount.ToString();
		}

	}
}
