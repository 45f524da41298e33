/*
 * Keeps press, drag and release state for up to ten pointers and answers static queries about it.
 * Tick fills Down, Drag and Up, from mouse buttons 0 to 2 on desktop and WebGL players or from
 * Input.touches by fingerId elsewhere. A time of float.MaxValue marks a slot as idle; Reset and
 * each release put it back. The isNew flags describe only the latest Tick, so queries made before
 * Tick in a frame see the previous frame. Indices at or above MAX_TOUCH give false or zero.
 */
using UnityEngine;


public static class InputManager
{
	const int MAX_TOUCH = 10;

	/// <summary>
	/// For Down and Drag, time is a Time.time stamp; for Up it is the held duration. float.MaxValue
	/// means unset.
	/// </summary>
	struct TouchEvent
	{
		public Vector2 position;
		public float time;
		public bool isNew;
	};

	static bool Enabled_;

	/// <summary>
	/// Tick is handed to StaticUpdater.Add under the key "Input"; none of the state below changes
	/// except when Tick runs.
	/// </summary>
	static UnityCommon.Util.StaticUpdater.StaticUpdate tickUpdate;
	static InputManager()
	{
		Enabled_ = true;
		Reset();

		string method_name = "Input";
		if (tickUpdate == null)
		{
			tickUpdate = Tick;
		}

		UnityCommon.Util.StaticUpdater.Add(method_name, tickUpdate);
	}

	/// <summary>
	/// Slot 0 keeps the press position and time. Slot 1 starts at the same point, but while the
	/// pointer is held its position follows the pointer.
	/// </summary>
	static TouchEvent[,] Down
	{get;set;}

	/// <summary>
	/// Slot 0 holds the last seen position and the time of the last held frame. Slot 1 holds that
	/// frame's movement delta.
	/// </summary>
	static TouchEvent[,] Drag
	{get;set;}
	
	/// <summary>
	/// Holds the release point and how long the pointer was held.
	/// </summary>
	static TouchEvent[] Up
	{get;set;}


    public static bool Enabled {
        get {
            return Enabled_;
        }
        // Reset runs before the flag flips, so switching off and on again starts with no pointer
        // held.
        set {
            if (value != Enabled_)
            {
                Reset();
                Enabled_ = value;
            }
        }
    }

	public static void Reset()
	{
            Down = new TouchEvent [MAX_TOUCH, 2];
            Drag = new TouchEvent [MAX_TOUCH, 2];
            Up = new TouchEvent [MAX_TOUCH];
            for (int i = 0; i < MAX_TOUCH; i++) {
                Down [i, 0].time = float.MaxValue;
                Down [i, 0].time = float.MaxValue;
                Up [i].time = float.MaxValue;
                Drag [i, 0].time = float.MaxValue;
                Drag [i, 1].time = float.MaxValue;
            }
	}

	public static void Tick()
	{
		if (!Enabled) {
			return;
		}

		if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WebGLPlayer) {
			// Mouse button i fills slot i.
			for (int i = 0; i < 3; ++i) {
				if (Input.GetMouseButtonDown (i)) {
					Down [i, 0].isNew = true;
					Down [i, 0].time = Time.time;
					Down [i, 0].position = Input.mousePosition;
					Down [i, 1].isNew = true;
					Down [i, 1].time = Time.time;
					Down [i, 1].position = Input.mousePosition;
					Drag [i, 0].position = Input.mousePosition;
					Drag [i, 1].position.x = 0;
					Drag [i, 1].position.y = 0;
					Up [i].time = float.MaxValue;
					Drag [i, 0].time = float.MaxValue;
					Drag [i, 1].time = float.MaxValue;
				} else {
					Down [i, 0].isNew = false;
					Down [i, 1].isNew = false;
				}

				// a touch up without a recorded touch down has no info about its position on screen
				if (Input.GetMouseButtonUp (i) && Down [i, 0].time != float.MaxValue) {
					Up [i].isNew = true;
					Up [i].time = Time.time - Down [i, 0].time;
					Up [i].position = Input.mousePosition;
					// The last movement is measured from the previous held frame, and the drag
					// position then jumps to the release point, which keeps GetTouchDragTotal
					// valid after release.
					Drag [i, 1].position.x = Input.mousePosition.x - Drag [i, 0].position.x;
					Drag [i, 1].position.y = Input.mousePosition.y - Drag [i, 0].position.y;
					Drag [i, 0].position = Input.mousePosition;
					Down [i, 0].time = float.MaxValue;
					Down [i, 1].time = float.MaxValue;
					Drag [i, 0].time = float.MaxValue;
					Drag [i, 1].time = float.MaxValue;
				} else {
					Up [i].isNew = false;
				}

				// GetMouseButton is also true on the press frame. There the delta comes out zero,
				// because Drag slot 0 was just set to the same position, and the drag time is set.
				// For example, a move from (100,50) to (104,47) stores (4,-3).
				if (Input.GetMouseButton (i)) {
					Drag [i, 0].time = Time.time;
					Drag [i, 1].time = Drag [i, 0].time;
					Drag [i, 1].position.x = Input.mousePosition.x - Drag [i, 0].position.x;
					Drag [i, 1].position.y = Input.mousePosition.y - Drag [i, 0].position.y;
					Drag [i, 0].position = Input.mousePosition;
					Down [i, 1].position = Input.mousePosition;

				}
			}
		} else {
			// All release flags are cleared first, since a lifted finger may not appear in
			// Input.touches on the next frame.
			for (int i = 0; i < Up.Length; ++i) {
				Up [i].isNew = false;
			}
			for (int i = 0; i < Input.touches.Length; ++i) {
				var t = Input.touches [i];
				// The finger id is used directly as the slot index.
				int tID = t.fingerId;
				if (tID >= MAX_TOUCH) {
					return;
				}
				if (t.phase == TouchPhase.Began) {
					Down [tID, 0].isNew = true;
					Down [tID, 0].time = Time.time;
					Down [tID, 0].position = t.position;
					Down [tID, 1].isNew = true;
					Down [tID, 1].time = Time.time;
					Down [tID, 1].position = t.position;
					Drag [tID, 0].position = t.position;
					Drag [tID, 1].position.x = 0;
					Drag [tID, 1].position.y = 0;
					Up [tID].time = float.MaxValue;
					Drag [tID, 0].time = float.MaxValue;
					Drag [tID, 1].time = float.MaxValue;
				} else {
					Down [tID, 0].isNew = false;
					Down [tID, 1].isNew = false;
				}

				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) {
					Up [tID].isNew = true;
					Up [tID].time = Time.time - Down [tID, 0].time;
					Up [tID].position = t.position;
					Drag [tID, 1].position.x = t.position.x - Drag [tID, 0].position.x;
					Drag [tID, 1].position.y = t.position.y - Drag [tID, 0].position.y;
					Drag [tID, 0].position = t.position;
					Down [tID, 0].time = float.MaxValue;
					Down [tID, 1].time = float.MaxValue;
					Drag [tID, 0].time = float.MaxValue;
					Drag [tID, 1].time = float.MaxValue;
				} else {
					Up [tID].isNew = false;
				}

				// Stationary counts as held, so the delta becomes zero on a frame without
				// movement.
				if (t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary) {
					Drag [tID, 0].time = Time.time;
					Drag [tID, 1].time = Drag [tID, 0].time;
					Drag [tID, 1].position.x = t.position.x - Drag [tID, 0].position.x;
					Drag [tID, 1].position.y = t.position.y - Drag [tID, 0].position.y;
					Drag [tID, 0].position = t.position;
					Down [tID, 1].position = t.position;
				}
			}
		}
	}

	#region public functions

	//=================================================================
	// Added to support old games being ported
	public static bool IsTouchDown( int index)
	{
		if (index >= MAX_TOUCH) {
			return false;
		}

		// This is false again on the release frame, because a release resets the press time.
		return Down[index, 0].time != float.MaxValue;
	}
	public static bool IsNewTouchDown( int index)
	{
		if (index >= MAX_TOUCH) {
			return false;
		}
		return Down[index, 0].isNew;
	}
	/// <summary>
	/// Once a held frame has been recorded, this returns the current pointer position rather than
	/// the press point.
	/// </summary>
	public static Vector2 GetTouchDown( int index)
	{
		if (index >= MAX_TOUCH) {
			return Vector2.zero;
		}

		// changed after drag started - need start position for click events
		// sticky with new position
		if (Drag[index, 0].time != float.MaxValue)
		{
			// Prefer spatial, not temporal semantics
			return Down[index, 1].position;
		}

		return Down[index, 0].position;
	}

	/// <summary>
	/// This always gives the press point, wherever the pointer has moved since.
	/// </summary>
	public static Vector2 GetTouchDownStart( int index)
	{
		if (index >= MAX_TOUCH) {
			return Vector2.zero;
		}

		return Down[index, 0].position;
	}

	public static Vector2 GetTouchDown( int index, out float timeDown)
	{
		if (index >= MAX_TOUCH) {
			timeDown = 0;
			return Vector2.zero;
		}

		timeDown = Time.time - Down[index, 0].time;
		if (Drag[index, 0].time != float.MaxValue)
		{
			// Prefer spatial, not temporal semantics
			return Down[index, 1].position;
		}

		return Down[index, 0].position;
	}
	
	/// <summary>
	/// This is the movement during the last processed frame, not since the press.
	/// </summary>
	public static Vector2 GetTouchDragDelta( int index)
	{
		if (index >= MAX_TOUCH) {
			return Vector2.zero;
		}

		return Drag[index, 1].position;
	}

	/// <summary>
	/// Example: a press at (10,10) with the pointer now at (40,25) gives (30,15). After release the
	/// result uses the release point until the next press.
	/// </summary>
	public static Vector2 GetTouchDragTotal( int index)
	{
		if (index >= MAX_TOUCH) {
			return Vector2.zero;
		}

		return Drag[index, 0].position - Down[index, 0].position;
	}
	
	public static bool IsNewTouchUp( int index)
	{
		if (index >= MAX_TOUCH) {
			return false;
		}
		return Up[index].isNew;
	}

	public static Vector2 GetTouchUp( int index)
	{
		if (index >= MAX_TOUCH) {
			return Vector2.zero;
		}
		return Up[index].position;
	}

	public static Vector2 GetTouchUp( int index, out float timeDown)
	{
		if (index >= MAX_TOUCH) {
			timeDown = 0;
			return Vector2.zero;
		}
		// The held duration is float.MaxValue until a first release.
		timeDown = Up[index].time;
		return Up[index].position;
	}

	/// <summary>
	/// All release values come back at once; the result is true only on the frame the release was
	/// recorded, and down is the original press point.
	/// </summary>
	public static bool GetTouchUp( int index, out float timeDown, out Vector2 down, out Vector2 up)
	{
		if (index >= MAX_TOUCH) {
			timeDown = 0;
			down = Vector2.zero;
			up = Vector2.zero;
			return false;
		}
		timeDown = Up[index].time;
		down = Down[index, 0].position;
		up = Up[index].position;
		return Up[index].isNew;
	}


	#endregion
}
