/*
 * Static helpers for Unity game code, grouped loosely by topic: integer and float random ranges,
 * NGUI scroll-view centering, memory readout strings, camera and layer toggles, angle math,
 * transform and object lifetime, Animator queries, string and path parsing, scraping values out of
 * JSON text, zlib file compression, and a small JsonClass dictionary wrapper. Most helpers are
 * independent, but several call each other: the scroll helpers use UIScrollViewGetCenterObject,
 * GetJsonValueInClass builds on FindString and GetJsonValue, UnZip uses RemoveFile, and the Yaw
 * and Pitch overloads end in their Vector3 versions. The only shared state is the two static peak
 * counters, and only the memory-string methods update them.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;
using Ionic.Zlib;

public class UtilityScript
{
	/// <summary>
	/// High-water mark of GC.GetTotalMemory across calls to GetStringUsingMonoMemory. It only
	/// grows, for the life of the process.
	/// </summary>
	private static int peakAlloc;
	/// <summary>
	/// High-water mark of Profiler.GetTotalAllocatedMemory, updated only by
	/// GetStringUsingTotalMemory.
	/// </summary>
	private static int peakAlloc2;

	public UtilityScript()
	{
	}

	/// <summary>
	/// 指定した範囲内の整数の乱数を生成して返す
	/// </summary>
	/// <param name="start">始点</param>
	/// <param name="end">終点</param>
	/// <returns>指定した範囲内の整数の乱数</returns>
	public static int Random(int start, int end)
	{
		// The int overload of Range excludes its max, so end + 1 makes end inclusive: Random(1, 6)
		// yields 1 to 6. Reversed bounds log an error and return start with no randomness.
		if( start <= end )
		{
			return UnityEngine.Random.Range(start, end + 1);
		}
		Debug.LogError( "乱数の引数が不正です！(" + start + "," + end + ")" );
		return start;
	}
	// for Range Cast
	public static float Random(float start, float end)
	{
		// The float overload of Range includes both ends, so no adjustment is needed here, unlike
		// the int version.
		if( start <= end )
		{
			return UnityEngine.Random.Range(start, end);
		}
		Debug.LogError( "乱数の引数が不正です！(" + start + "," + end + ")" );
		return start;
	}


	/// <summary>
	/// Picks the first grid child whose local y is at or below the negated scroll offset, falling
	/// back to the last child. Example: children at y 0, -100, -200 and a scroll view at local y
	/// 150 give a threshold of -150, so the child at -200 is returned. It returns null when there
	/// is no UIGrid or the grid is empty.
	/// </summary>
	public static GameObject UIScrollViewGetCenterObject( UIScrollView scrollView )
	{
		if( scrollView != null )
		{
			float _localY = -1f * scrollView.transform.localPosition.y;
			UIGrid _grid = scrollView.GetComponentInChildren<UIGrid>();
			if( _grid != null )
			{
				int _grid_ccount = _grid.transform.childCount;
				for(int i=0; i<_grid_ccount; i++) {
					Transform _child_tr = _grid.transform.GetChild(i);

					if( i < (_grid_ccount - 1) ) {
						if( _child_tr.localPosition.y > _localY ) {
							continue;
						}
					}
					return _child_tr.gameObject;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Each early return leaves the view untouched. The view needs a UICenterOnChild somewhere
	/// below it, because the scrolling itself is done by centering on a child.
	/// </summary>
	public static void UIScrollViewScrollTop(UIScrollView scrollView, UIGrid grid)
	{
		if( scrollView == null ) {
			return;
		}
		if( grid == null ) {
			return;
		}
		UICenterOnChild _col = scrollView.transform.GetComponentInChildren<UICenterOnChild>();
		if( _col == null ) {
			return;
		}
		// An empty grid has no child to center on.
		if( grid.transform.childCount == 0 ) {
			return;
		}
		Transform _child_tr = grid.transform.GetChild(0);
		_col.CenterOn( _child_tr );
	}

	/// <summary>
	/// Same guards as UIScrollViewScrollTop, but centers on the last grid child instead of the
	/// first.
	/// </summary>
	public static void UIScrollViewScrollBottom(UIScrollView scrollView, UIGrid grid)
	{
		if( scrollView == null ) {
			return;
		}
		if( grid == null ) {
			return;
		}
		UICenterOnChild _col = scrollView.transform.GetComponentInChildren<UICenterOnChild>();
		if( _col == null ) {
			return;
		}
		int _count = grid.transform.childCount;
		// An empty grid has no child to center on.
		if( _count == 0 ) {
			return;
		}
		Transform _child_tr = grid.transform.GetChild(_count - 1);
		_col.CenterOn( _child_tr );
	}

	/// <summary>
	/// Moves the centered item by downCount positions relative to the current center object.
	/// Example: center at index 2, downCount -5 gives -3, which is clamped to 0.
	/// </summary>
	public static void UIScrollViewScroll(UIScrollView scrollView, UIGrid grid, int downCount)
	{
		if( scrollView == null ) {
			return;
		}
		if( grid == null ) {
			return;
		}

		UICenterOnChild _col = scrollView.transform.GetComponentInChildren<UICenterOnChild>();
		if( _col == null ) {
			return;
		}

		// The center object comes from the first UIGrid under scrollView, which may differ from
		// the grid argument. If it is not one of grid's children, the loop below finds no match
		// and nothing scrolls.
		GameObject _obj       = UIScrollViewGetCenterObject(scrollView);
		// No center object is found when the grid has no children or the view has no UIGrid.
		if( _obj == null ) {
			return;
		}
		int        _instaneID = _obj.GetInstanceID();

		int _count = grid.transform.childCount;
		int _index = -1;
		for(int i=0; i<_count; i++) {
			Transform _child_tr    = grid.transform.GetChild(i);
			int       _childInsID  = _child_tr.gameObject.GetInstanceID();
			if( _childInsID != _instaneID ) {
				continue;
			}
			_index  = i;
			_index += downCount;
			_index  = Mathf.Clamp(_index, 0, _count - 1);
			Transform _move_child_tr = grid.transform.GetChild(_index);
			_col.CenterOn( _move_child_tr );
			return;
		}
	}

	/// <summary>
	/// 現在のメモリー使用量を取得
	/// </summary>
	/// <returns>使用メモリー</returns>
	public static string GetStringUsingMonoMemory()
	{
		// The values are decimal megabytes (divided by 1E+06), and the rate is current allocation
		// over heap size. Example: 50,000,000 bytes used of a 100,000,000-byte heap reads
		// "50.0(peak) / 100MB (50.00%)".
		uint _usedSize = Profiler.GetMonoUsedSize();
		uint _heapSize = Profiler.GetMonoHeapSize();

		int _cur_alloc = (int)GC.GetTotalMemory( false );
		peakAlloc = (_cur_alloc <= peakAlloc)? peakAlloc : _cur_alloc;
		long _total = _heapSize;
		float _rate = _cur_alloc * 100f / _total;

		string _msg = string.Format( "\nMonoMEM: {0:f}({1:f}) / {2:d}MB ({3:f}%)",
			(_cur_alloc / 1E+06f).ToString("0.0"), (peakAlloc / 1E+06f).ToString("0.0"),
			(_total / 1E+06f).ToString("0"), _rate.ToString("0.00"));

		return _msg;
	}

	/// <summary>
	/// Uses the same format as the Mono version, but for the Profiler's total allocated and
	/// reserved memory, with peakAlloc2 as its high-water mark.
	/// </summary>
	public static string GetStringUsingTotalMemory()
	{
		int _max_alloc = peakAlloc2;
		uint _useMemory = Profiler.GetTotalAllocatedMemory();
		uint _reservedMemory = Profiler.GetTotalReservedMemory();
		float _rate = ((float)_useMemory * 100f) / (float)_reservedMemory;

		int _now_alloc = (int)_useMemory;
		_max_alloc = ((int)_useMemory <= _max_alloc)? _max_alloc : (int)_useMemory;
		peakAlloc2 = _max_alloc;

		string _msg = string.Format( "\nTotalMEM: {0:f}({1:f}) / {2:d}MB ({3:f}%)",
			((float)_useMemory / 1E+06f).ToString("0.0"), (_max_alloc / 1E+06f).ToString("0.0"),
			((float)_reservedMemory / 1E+06f).ToString("0"), _rate.ToString("0.00"));

		return _msg;
	}

	/// <summary>
	/// Returns a percentage for a gauge that reads 0 only when empty and 100 only when full.
	/// Example: 1/1000 truncates to 0 and is clamped up to 1, and 999/1000 truncates to 99. A
	/// non-positive value or max counts as empty.
	/// </summary>
	public static int CalcGaugeRate(int nowValue, int maxValue)
	{
		if( nowValue <= 0 || maxValue <= 0 ) {
			return 0;
		}
		if( nowValue >= maxValue ) {
			return 100;
		}
		int _ratio = (int)((nowValue * 100d) / maxValue);
		_ratio = Mathf.Clamp(_ratio, 1, 99);
		return _ratio;
	}


	/// <summary>
	/// Turns a camera on or off when its culling mask shares any bit with any of the named layers.
	/// One overlapping layer is enough, even if the camera also draws other layers.
	/// </summary>
	public static void SetEnableDrawLayer( bool onOff, params string[] layerNames )
	{
		int _layerMask = LayerMask.GetMask(layerNames);
		Camera[] cams = Camera.allCameras;
		foreach(Camera _cam in cams)
		{
			int _camMask = _cam.cullingMask;
			if( (_camMask & _layerMask) == 0x00 ) {
				continue;
			}
			_cam.enabled = onOff;
		}
	}

	/// <summary>
	/// Toggles only the NGUI UICamera input component, so the matching cameras keep rendering and
	/// only stop handling UI input. Cameras without a UICamera are skipped.
	/// </summary>
	public static void SetEnableButtonLayer( bool onOff, params string[] layerNames )
	{
		int _layerMask = LayerMask.GetMask(layerNames);
		Camera[] cams = Camera.allCameras;
		foreach(Camera _cam in cams)
		{
			int _camMask = _cam.cullingMask;
			if( (_camMask & _layerMask) == 0x00 ) {
				continue;
			}
			UICamera _ui_cam = _cam.GetComponent<UICamera>();
			if( _ui_cam == null ) {
				continue;
			}
			_ui_cam.enabled = onOff;
		}
	}

	/// <summary>
	/// GetComponentsInChildren includes the component on behaviour's own GameObject as well as its
	/// descendants.
	/// </summary>
	public static void SetBehaviourEnableChildren<T>( T behaviour, bool onOff )
	where T : Behaviour
	{
		T[] behaviours = behaviour.transform.GetComponentsInChildren<T>();
		foreach( T _be in behaviours ) {
			_be.enabled = onOff;
		}
	}


	/// <summary>
	/// The delta's x and y are fed in as z and x of a flat direction, so the result is the heading
	/// in the XY plane, from 0 to 360 degrees, measured from +X toward +Y. Example: a delta of (0,
	/// 1, 0) gives 90.
	/// </summary>
	public static float PositionsToRoll( Vector3 from, Vector3 to )
	{
		Vector3 _dlt = to - from;
		Vector3 _dir = new Vector3( _dlt.y, 0f, _dlt.x );
		Quaternion _qRot     = Quaternion.LookRotation( _dir );
		Vector3    _euler    = _qRot.eulerAngles;
		float      _rollAngle = _euler.y;
		return _rollAngle;
	}
	public static float PositionsToYaw( Transform from, Transform to )
	{
		return PositionsToYaw( from, to.position );
	}
	/// <summary>
	/// Returns a signed angle from -180 to 180 that says how far from's current yaw must turn to
	/// face the target on the XZ plane. Example: self yaw 350 and target heading 10 give +20. A
	/// target straight above or below returns 0.
	/// </summary>
	public static float PositionsToYaw( Transform from, Vector3 to )
	{
		Vector3 _dlt = to - from.position;
		_dlt.y = 0f;
		if( _dlt.x == 0f && _dlt.z == 0f ) {
			return 0f;
		}
		Quaternion _qRot     = Quaternion.LookRotation( _dlt );
		Vector3    _euler    = _qRot.eulerAngles;
		if( _euler.z != 0f ) {
			Debug.LogError("!");
		}
		float      _yawAngle = _euler.y;
		Vector3    _self_euler = from.eulerAngles;
		float      _self_yaw = _self_euler.y;

		return Mathf.DeltaAngle( _self_yaw, _yawAngle );
	}

	public static float PositionsToPitch( Transform from, Transform to )
	{
		return PositionsToPitch( from.position, to.position );
	}
	/// <summary>
	/// The vector (0, dy, distance) is turned into a pitch whose sign follows Unity's convention,
	/// so targets above come out negative. Example: dy 1 and distance 2 give about -26.6 degrees
	/// after RepeatAngle maps 333.4 into [-180, 180).
	/// </summary>
	public static float PositionsToPitch( Vector3 from, Vector3 to )
	{
		float _magnitude = Vector3.Distance(to, from);
		Vector3 _dlt = to - from;
		_dlt.x = 0f;
		_dlt.z = _magnitude;
		if( _magnitude > 0 ) {
			Quaternion _qRot     = Quaternion.LookRotation(_dlt);
			Vector3    _euler    = _qRot.eulerAngles;
			_euler.x = RepeatAngle(_euler.x);
			return _euler.x;
		}else if( _dlt.y > 0f ) {
			return -90f;
		}else if( _dlt.y < 0f ) {
			return 90f;
		}
		return 0f;
	}
	public static float RepeatAngle(float angle)
	{
		return Repeat(angle, -180f, 360f);
	}

	/// <summary>
	/// Wraps t into [start, start + length). Example: Repeat(190, -180, 360) shifts to 370, wraps
	/// to 10, and shifts back to -170.
	/// </summary>
	public static float Repeat(float t, float start, float length)
	{
		t -= start;
		t  = Mathf.Repeat(t, length);
		t += start;
		return t;
	}

	/// <summary>
	/// Returns one step of AdjustCheck and discards the arrival flag.
	/// </summary>
	public static float Adjust(float value, float target, float speed)
	{
		AdjustCheck(ref value, target, speed);
		return value;
	}

	// Targetに向けて、speedずつ調整する
	public static bool AdjustCheck(ref float value, float target, float speed)
	{
		// Moves value toward target by at most speed per call and returns true once it lands
		// exactly on target. Example: from 0 toward 5 with speed 2, the calls give 2 (false), 4
		// (false), then 5 (true).
		float _valueDlt = target - value;
		if( _valueDlt == 0f ) {
			return true;
		}
		else if( _valueDlt > 0f ) {
			if( _valueDlt > speed ) {
				value += speed;
			}else{
				value = target;
				return true;
			}
		}else if( _valueDlt < -speed ) {
			value -= speed;
		}else{
			value = target;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Resets the local transform after reparenting, so the child sits at the parent's origin with
	/// no rotation and unit scale.
	/// </summary>
	public static void SetParent(Transform child, Transform parent)
	{
		child.parent				   = parent;
		child.localPosition			   = Vector3.zero;
		child.localRotation			   = Quaternion.identity;
		child.localScale			   = Vector3.one;
	}

	/// <summary>
	/// Multiplies only x and y local scales up the hierarchy, so z always stays 1. The walk stops
	/// at the root or at a zero localScale, and the product gathered so far is kept.
	/// </summary>
	public static Vector3 CalcWorldScale(Transform mine)
	{
		Vector3 _scale = Vector3.one;
		_CalcWorldScale(mine, ref _scale);
		return _scale;
	}
	private static bool _CalcWorldScale(Transform mine, ref Vector3 scale)
	{
		if( mine == null ) {
			return false;			// 親がなくなった
		}
		if( mine.localScale == Vector3.zero ) {
			return false;
		}
		scale.x *= mine.localScale.x;
		scale.y *= mine.localScale.y;

		if( mine.parent == null ) {
			return false;			// 親がなくなった
		}
		// 親のスケール値をかける
		return _CalcWorldScale(mine.parent, ref scale);
	}


	/// <summary>
	/// Destroy is deferred until the end of the frame. Nulling the caller's reference keeps it from
	/// being used in the meantime.
	/// </summary>
	public static void SafeDestroy(ref GameObject _obj)
	{
		if( _obj != null ) {
			UnityEngine.Object.Destroy(_obj);
			_obj	= null;
		}
	}

	public static void SafeDestroy(ref UnityEngine.Object _obj)
	{
		if( _obj != null ) {
			UnityEngine.Object.Destroy(_obj);
			_obj	= null;
		}
	}

	/// <summary>
	/// Objects without a PhotonView, or with an instantiationId below 1, are treated as local and
	/// destroyed with Object.Destroy. For a networked object that another player owns, ownership is
	/// first transferred to the local player and then the object is destroyed through
	/// PhotonNetwork.
	/// </summary>
	public static void SafePhotonDestroy(GameObject _obj)
	{
		if( _obj == null ) {
			return;
		}
		PhotonView _view = _obj.GetComponent<PhotonView>();
		if( _view == null ) {
			UnityEngine.Object.Destroy(_obj);
			return;
		}
		if( _view.instantiationId < 1 ) {
			UnityEngine.Object.Destroy(_obj);
			return;
		}

		if( _view.isMine ) {
			PhotonNetwork.Destroy(_obj);
		}else{
			_view.TransferOwnership( PhotonNetwork.player );
			PhotonNetwork.Destroy(_obj);
		}
	}

	/// <summary>
	/// Does nothing when obj is null or has no T. Only the first T component is removed.
	/// </summary>
	public static void SafeRemoveComponent<T>(GameObject obj)
	where T : Component
	{
		if( obj != null ) {
			T _component = obj.GetComponent<T>();
			if( _component != null ) {
				UnityEngine.Object.Destroy(_component);
				_component = null;
			}
		}
	}

	/// <summary>
	/// Returns the existing T, or adds one and logs it. Null obj returns null.
	/// </summary>
	public static T GetAddComponent<T>(GameObject obj)
	where T : Component
	{
		if( obj == null ) {
			return null;
		}
		T _component = obj.GetComponent<T>();
		if( _component == null ) {
			Debug.Log("AddComponent obj.name←" + typeof(T));
			_component = obj.AddComponent<T>();
		}
		return _component;
	}


	/// <summary>
	/// Renderer bounds are in world space. The first renderer found seeds the box and later ones
	/// are encapsulated into it. With no renderers, the result is a zero-size box at the origin.
	/// </summary>
	public static Bounds CalcMeshBounds(Transform _transform)
	{
		Bounds _bounds = new Bounds(Vector3.zero, Vector3.zero);
		bool _hasBounds = false;
		MeshRenderer[] _mrs = _transform.GetComponentsInChildren<MeshRenderer>();
		foreach(MeshRenderer _mr in _mrs)
		{
			if( _hasBounds ) {
				_bounds.Encapsulate( _mr.bounds );
			}else{
				_bounds = _mr.bounds;
				_hasBounds = true;
			}
		}
		SkinnedMeshRenderer[] _smrs = _transform.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach(SkinnedMeshRenderer _smr in _smrs)
		{
			if( _hasBounds ) {
				_bounds.Encapsulate( _smr.bounds );
			}else{
				_bounds = _smr.bounds;
				_hasBounds = true;
			}
		}
		return _bounds;
	}

	/// <summary>
	/// Casting against both masks lets wall layers block the ray. The result is true only when the
	/// nearest hit is on layerMask. Example: a wall in front of a target yields false, even though
	/// hitInfo holds the wall hit.
	/// </summary>
	public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask, int layerWall)
	{
		if( Physics.Raycast(ray, out hitInfo, distance, (layerMask | layerWall)) )
		{
			if( ((1 << hitInfo.transform.gameObject.layer) & layerMask) != 0 ) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Same rule as Raycast, applied to a sphere of the given radius.
	/// </summary>
	public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float distance, int layerMask, int layerWall)
	{
		if( Physics.SphereCast(ray, radius, out hitInfo, distance, (layerMask | layerWall)) )
		{
			if( ((1 << hitInfo.transform.gameObject.layer) & layerMask) != 0 ) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Restarts each layer's current state at normalized time 0. Returns true if the animator has
	/// at least one layer.
	/// </summary>
	public static bool AnimatorReplay(Animator anime)
	{
		bool _isRun = false;
		if( anime != null ) {
			int _layerCount = anime.layerCount;
			for(int _layer=0; _layer<_layerCount; _layer++) {
				AnimatorStateInfo _state = anime.GetCurrentAnimatorStateInfo( _layer );
				// Each layer's current state is replayed from the start on its own layer.
				anime.Play( _state.nameHash, _layer, 0f );
				_isRun = true;
			}
		}
		return _isRun;
	}

	/// <summary>
	/// Returns the longest clip length among the current clip states on all layers, or -1 when the
	/// animator is null or has no clips.
	/// </summary>
	public static float AnimatorGetLength(Animator anime)
	{
		float _length = -1f;
		if( anime != null ) {
			int _layerCount = anime.layerCount;
			for(int _layer=0; _layer<_layerCount; _layer++) {
				AnimationInfo[] _info = anime.GetCurrentAnimationClipState( _layer );
				foreach( AnimationInfo _ai in _info ) {
					_length = Mathf.Max(_length, _ai.clip.length);
				}
			}
		}
		return _length;
	}

	/// <summary>
	/// An out-of-range layer or a null animator returns 0. The value counts completed loops, so 2.3
	/// means the third pass.
	/// </summary>
	public static float AnimatorGetNormalizeTime(Animator anime, int layer = 0)
	{
		float _normalizedTime = 0f;
		if( anime != null ) {
			int _layerCount = anime.layerCount;
			if( layer < _layerCount ) {
				AnimatorStateInfo _state = anime.GetCurrentAnimatorStateInfo( layer );
				_normalizedTime = _state.normalizedTime;
				if( _normalizedTime < 0f ) {		// マイナスで再生している場合の補正
					_normalizedTime *= -1f;			// 再生開始地点が最大値なので、プラスに治す
				}
			}
		}
		return _normalizedTime;
	}

	/// <summary>
	/// Keeps only the fractional part. Example: 2.3 gives 0.3, and exactly 1.0 gives 0.
	/// </summary>
	public static float AnimatorGetNormalizeLoopTime(Animator anime, int layer = 0)
	{
		float _normalizedTime = AnimatorGetNormalizeTime(anime, layer);
		if( _normalizedTime > 0f ) {
			_normalizedTime %= 1f;		// ループ進行度
		}
		return _normalizedTime;
	}

	/// <summary>
	/// A null or empty name matches only a state whose nameHash is 0. Any other name is tested with
	/// IsName against the current state.
	/// </summary>
	public static bool AnimatorCheckStateName(Animator anime, string checkStateName, int layer = 0)
	{
		if( anime != null ) {
			int _layerCount = anime.layerCount;
			if( layer < _layerCount ) {
				AnimatorStateInfo _state = anime.GetCurrentAnimatorStateInfo( layer );
				if( string.IsNullOrEmpty(checkStateName) ) {
					if( _state.nameHash == 0 ) {
						return true;
					}
				}else if( _state.IsName(checkStateName) ) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Same matching rules as AnimatorCheckStateName, applied to the state being transitioned into.
	/// </summary>
	public static bool AnimatorCheckNextStateName(Animator anime, string checkStateName, int layer = 0)
	{
		if( anime != null ) {
			int _layerCount = anime.layerCount;
			if( layer < _layerCount ) {
				AnimatorStateInfo _state = anime.GetNextAnimatorStateInfo( layer );
				if( string.IsNullOrEmpty(checkStateName) ) {
					if( _state.nameHash == 0 ) {
						return true;
					}
				}else if( _state.IsName(checkStateName) ) {
					return true;
				}
			}
		}
		return false;
	}

	// 指定カメラから見えるか?
	public static bool IsInCameraView(GameObject obj, Camera camera)
	{
		return IsInCameraView(obj.transform.position, camera);
	}
	/// <summary>
	/// The viewport x and y must be strictly inside 0 to 1, and the z distance must lie between the
	/// near and far clip planes, so points behind the camera are rejected.
	/// </summary>
	public static bool IsInCameraView(Vector3 pos, Camera camera)
	{
		Vector3 _sp = camera.WorldToViewportPoint(pos);
		return (0f < _sp.x && _sp.x < 1f &&
				0f < _sp.y && _sp.y < 1f &&
				camera.nearClipPlane < _sp.z && _sp.z < camera.farClipPlane);
	}

	// Mainカメラから見えるか?
	public static bool IsInCameraView(GameObject obj)
	{
		return IsInCameraView(obj, Camera.main);
	}
	public static bool IsInCameraView(Vector3 pos)
	{
		return IsInCameraView(pos, Camera.main);
	}

	/// <summary>
	/// Since "\r\n" would leave empty pieces, RemoveEmptyEntries drops them, and blank lines
	/// disappear as well.
	/// </summary>
	public static string[] StringSplitLine(string str)
	{
		char[] _sepChars = { '\n', '\r' };
		return str.Split(_sepChars, StringSplitOptions.RemoveEmptyEntries);
	}

	/// <summary>
	/// Spaces, tabs, newlines and commas all separate tokens, and runs of separators yield no empty
	/// entries.
	/// </summary>
	public static string[] StringSplitComma(string str)
	{
		char[] _sepChars = { ' ', '\n', '\r', '\t', ','};
		return str.Split(_sepChars, StringSplitOptions.RemoveEmptyEntries);
	}

	/// <summary>
	/// Only position and rotation are reset. Assigning parent keeps the world scale, so the local
	/// scale is recomputed under locator, unlike SetParent.
	/// </summary>
	public static GameObject InstantiatePrefabToLocator(GameObject prefab, Transform locator)
	{
		GameObject _obj = UnityEngine.Object.Instantiate(prefab) as GameObject;
		if( _obj == null ) {
			Debug.Log("prefab is null");
			return null;
		}

		_obj.transform.parent	   = locator;
		_obj.transform.localPosition = Vector3.zero;
		_obj.transform.localRotation = Quaternion.identity;

		return _obj;
	}
	/// <summary>
	/// Clones the component's whole GameObject and returns the matching component on the copy.
	/// </summary>
	public static TComponent InstantiateComponentToLocator<TComponent>(TComponent component, Transform locator)
	where TComponent : Component
	{
		GameObject _obj = UnityEngine.Object.Instantiate(component.gameObject) as GameObject;
		if( _obj == null ) {
			Debug.Log("component is null");
			return null;
		}

		_obj.transform.parent	   = locator;
		_obj.transform.localPosition = Vector3.zero;
		_obj.transform.localRotation = Quaternion.identity;

		return _obj.GetComponent<TComponent>();
	}


	/// <summary>
	/// Builds the hierarchy path from the root down. Example: obj "Gun" under "Hand" under "Player"
	/// gives "/Player/Hand/Gun".
	/// </summary>
	public static string GetPrefabFullPath(GameObject obj)
	{
		if( obj == null ) {
			return string.Empty;
		}
		string _path = "/" + obj.name;
		for(Transform tr = obj.transform.parent; tr != null; tr = tr.parent) {
			_path = "/" + tr.name + _path;
		}
		return _path;
	}

	/// <summary>
	/// Keeps everything from "Assets/" onward. Example: "/proj/Assets/Tex/a.png" gives
	/// "Assets/Tex/a.png". When the label is absent, the index is -1 and the whole string is
	/// returned.
	/// </summary>
	public static string FullPathToAssetPath(string fullpath)
	{
		string _label = "/Assets/";
		int _index = fullpath.IndexOf(_label);
		string _asset = fullpath.Substring(_index + 1);
		return _asset;
	}

	/// <summary>
	/// Returns the name without its directory or extension. Example: "dir/file.txt" gives "file".
	/// With no '/', the start index becomes 0.
	/// </summary>
	public static string FilePathGetFileName(string path)
	{
		int _sindex = path.LastIndexOf('/');
		++_sindex;

		// A dot before the file name start (e.g. in a directory name) is not an extension.
		int _eindex = path.LastIndexOf('.');
		if( _eindex < _sindex ) {
			_eindex = path.Length;
		}
		return path.Substring(_sindex, _eindex - _sindex );
	}

	/// <summary>
	/// Keeps the trailing slash. Example: "a/b/c.txt" gives "a/b/". A path with no slash gives
	/// "./".
	/// </summary>
	public static string FilePathGetDirectory(string path)
	{
		int _last = path.LastIndexOf('/');
		if( _last < 0 ) {
			return "./";
		}
		return path.Substring(0, _last+1);
	}

	/// <summary>
	/// The result includes the dot: "a/b.txt" gives ".txt". A dot that sits only in a directory
	/// name yields an empty string.
	/// </summary>
	public static string FilePathGetExtName(string path)
	{
		int _last = path.LastIndexOf('.');
		if( _last < 0 || _last < path.LastIndexOf('/') ) {
			return string.Empty;
		}
		int _length = path.Length - _last;
		return path.Substring(_last, _length);
	}

	/// <summary>
	/// A path without an extension is returned unchanged. ext should include its own dot, because
	/// the removed text does.
	/// </summary>
	public static string FilePathReplaceExtName(string path, string ext)
	{
		string _orgext = FilePathGetExtName(path);
		if( string.IsNullOrEmpty(_orgext) ) {
			return path;
		}
		return path.Replace(_orgext, ext);
	}

	public static void Zip(string compFile, string gzipFile)
	{
		// GZip圧縮するファイルを開きます。
		FileStream gzipFileStrm = new FileStream(gzipFile, FileMode.Create);
		// ZlibStreamオブジェクトを生成します。
		ZlibStream gzipStrm = new ZlibStream(gzipFileStrm, CompressionMode.Compress);

		// 圧縮元ファイルを開きます。
		FileStream compFileStrm = new FileStream (compFile, FileMode.Open, FileAccess.Read);
		// 圧縮元ファイルから5kbyteづつ読み込んで、圧縮ファイルに書き込みます。
		byte[] buf = new byte[5 * 1024];

		// Ionic's ZlibStream writes zlib-framed data. Closing gzipStrm after the loop flushes the
		// final compressed block.
		while (true)
		{
			int readSize = compFileStrm.Read(buf, 0, buf.Length);
			if (readSize == 0) {
				break;
			}
			gzipStrm.Write(buf, 0, readSize);
		}
		compFileStrm.Close ();
		gzipStrm.Close ();
	}

	/// <summary>
	/// Each stage logs its exception and returns false. Once the output file exists, a failure
	/// closes it and deletes it, so no partial output is left behind. Returns true after the whole
	/// stream has been inflated.
	/// </summary>
	public static bool UnZip(string outFile, string gzipFile)
	{
		FileStream gzipFileStrm	= null;
		ZlibStream gzipStrm		= null;
		FileStream outFileStrm	= null;

		try
		{
			gzipFileStrm = new FileStream(gzipFile, FileMode.Open, FileAccess.Read);
		}
		catch(Exception _ex)
		{
			string _msg = "opem " + gzipFile + " Error;";
			Debug.LogError(_msg + "\n" + _ex);
			gzipFileStrm = null;
			return false;
		}
		try
		{
			gzipStrm = new ZlibStream(gzipFileStrm, CompressionMode.Decompress);
		}
		catch(Exception _ex)
		{
			string _msg = "gzipStrm = new ZlibStream(gzipFileStrm, CompressionMode.Decompress);";
			Debug.LogError(_msg + "\n" + _ex);
			if( gzipStrm != null ) {
				gzipStrm.Close();
			}
			gzipStrm = null;
			return false;
		}
		try
		{
			outFileStrm = new FileStream(outFile, FileMode.Create, FileAccess.Write);
		}
		catch(Exception _ex)
		{
			string _msg = "Create " + outFile + " Error;";
			Debug.LogError(_msg + "\n" + _ex);
			if( outFileStrm != null ) {
				outFileStrm.Close();
			}
			outFileStrm = null;
			RemoveFile(outFile);
			return false;
		}


		byte[] buf	= null;
		int _readSize;

		try
		{
			buf = new byte[5 * 1024];
			while (true)
			{
				_readSize = gzipStrm.Read(buf, 0, buf.Length);
				if (_readSize == 0) {
					break;
				}
				outFileStrm.Write(buf, 0, _readSize);
			}
		}
		catch(Exception _ex)
		{
			string _msg = "while (true);";
			Debug.LogError(_msg + "\n" + _ex);
			// The output stream is closed before RemoveFile so the deletion is not blocked by an
			// open handle.
			outFileStrm.Close();
			gzipStrm.Close();
			buf = null;
			RemoveFile(outFile);
			return false;
		}
		outFileStrm.Close();
		gzipStrm.Close();
		buf = null;
		GC.Collect();
		return true;
	}

	/// <summary>
	/// File.Delete refuses read-only files, so the Hidden and ReadOnly attributes are reset to
	/// Normal first. Exceptions are logged rather than thrown, and an empty path or missing file
	/// does nothing.
	/// </summary>
	public static void RemoveFile(string filePath)
	{
		if( string.IsNullOrEmpty(filePath) ) {
			return;
		}
		try
		{
			if( File.Exists(filePath) )
			{
				Debug.Log(filePath + " を削除します");
				// ファイルクラスを生成
				FileInfo finfo = new FileInfo( filePath );
				if( finfo != null) {
					// 隠し属性があるか判定
					if((finfo.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden) {
						Debug.LogError("隠し属性を解除します: " + filePath);
						finfo.Attributes =  FileAttributes.Normal; //隠し属性を外す
					}
					// 読み取り専用属性があるか判定
					if((finfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly) {
						Debug.LogError("ReadOnly属性を解除します: " + filePath);
						finfo.Attributes =  FileAttributes.Normal; //読み取り専用属性を外す
					}
				}

				System.IO.File.Delete( filePath );
				Debug.Log("ファイルを削除しました:" + filePath );
			}
		}
		catch (Exception e)
		{
			Debug.LogError( e );
		}
	}

	/// <summary>
	/// Ensures the object faces -Z when backFlag is true and +Z when it is false. If its (negated,
	/// for false) forward has z &gt;= 0, a half-turn about Y is applied; Mathf.Cos(Mathf.PI*0.5f)
	/// is only about zero in float, and the sign of w picks which of the two nearly equal
	/// quaternions is used.
	/// </summary>
	public static void CalcBackFace(Transform trans, bool backFlag)
	{
		float _rotLR = 1f;
		if( !backFlag ) {
			_rotLR = -1f;
		}
		Vector3 _front = new Vector3(0f, 0f, _rotLR);
		_front = trans.rotation * _front;
		if( _front.z >= 0f ) {
			if(trans.localRotation.w<=0f) {
				trans.localRotation *= new Quaternion(0, 1, 0, Mathf.Cos(Mathf.PI*0.5f));
			} else {
				trans.localRotation *= new Quaternion(0, 1, 0, -Mathf.Cos(Mathf.PI*0.5f));
			}
		}
	}

	/// <summary>
	/// Cuts "(Clone)" and everything after it: "Enemy(Clone)" becomes "Enemy". A name that starts
	/// with "(Clone)" is left alone because the index must be at least 1.
	/// </summary>
	public static void RemoveCloneName(GameObject _obj)
	{
		if( _obj != null ) {
			int _n = _obj.name.IndexOf("(Clone)");
			if( _n >= 1 ) {
				string _name = StringRemove(_obj.name, _n);
				_obj.name = _name;
			}
		}
	}

	// URLから、尻尾にくっ付いてくるkey/valueの文字を抽出して、Hashtableにして、urlを返すというやつ。
	public static string UrlToFields(string url, ref Hashtable fields)
	{
		// Example: "page?id=5&x=a%20b&flag" returns "page" and fills id="5", x="a b" and flag="".
		// A later duplicate key overwrites an earlier one, and fields is always replaced with a
		// new table.
		string[] _urlAndArgs = url.Split("?"[0]);
		fields = new Hashtable();
		if (_urlAndArgs.Length > 1) {
			string[] _pairs = _urlAndArgs[1].Split("&"[0]);
			foreach (string _pair in _pairs) {
				if (_pair == string.Empty)
					continue;
				string[] _kv = _pair.Split("="[0]);
				if (_kv.Length >= 2)
					fields[_kv[0]] = WWW.UnEscapeURL(_kv[1]);
				else
					fields[_kv[0]] = string.Empty;
			}
		}
		if (_urlAndArgs.Length >= 1)
			return _urlAndArgs[0];
		return string.Empty;
	}

	// 指定した文字以下を全て削除する
	public static string StringRemove(string _string, int start)
	{
		// Cuts from start to the end of the string. Example: ("abcdef", 2) gives "ab". A start
		// beyond the last character returns the input unchanged.
		if( !string.IsNullOrEmpty(_string) && start >= 0 && _string.Length > start	) {
			_string = _string.Remove( start );
		}
		return _string;
	}

	// 指定文字から指定の文字を削除する
	public static string StringRemove(string _string, int start, int count)
	{
		// A count that runs past the end truncates at the end instead of throwing. Example:
		// ("abcdef", 4, 10) gives "abcd".
		if( !string.IsNullOrEmpty(_string) && start >= 0 && count > 0 && _string.Length > start ) {
			if( _string.Length >= (start + count) ) {
				_string = _string.Remove( start, count );
			}else{
				_string = _string.Remove( start );
			}
		}
		return _string;
	}

	// 指定した文字間の文字を切り抜く
	public static string SubString(string headStr, string tailStr, string fromStr)
	{
		return SubString(headStr, tailStr, fromStr, (int)0);
	}
	/// <summary>
	/// Returns the text between the first headStr at or after startIndex and the next tailStr.
	/// Example: head "id=", tail ";" and text "a id=42; b" give "42". Null is returned for empty
	/// inputs or a missing marker.
	/// </summary>
	public static string SubString(string headStr, string tailStr, string fromStr, int startIndex)
	{
		int _headIndex = -1;
		int _tailIndex = -1;
		if(string.IsNullOrEmpty(headStr) || string.IsNullOrEmpty(tailStr) || string.IsNullOrEmpty(fromStr) ) {
			return null;
		}

		// "PlayerId":(IDが入っている)",
		_headIndex = fromStr.IndexOf(headStr, startIndex);
		if( _headIndex >= 0 ) {
			_headIndex += headStr.Length;
			// "{ID}",
			_tailIndex = fromStr.IndexOf(tailStr, _headIndex);
			if( _tailIndex >= 0 ) {
				string _idStr = fromStr.Substring(_headIndex, _tailIndex - _headIndex);
				return _idStr;
			}
		}
		return null;
	}

	/// <summary>
	/// tailIndex is the position just past the match. Both indexes stay -1 when nothing is found.
	/// </summary>
	public static bool FindString(string findStr, string fromStr, out int headIndex, out int tailIndex)
	{
		bool _isFind = false;
		headIndex = -1;
		tailIndex = -1;

		if(string.IsNullOrEmpty(fromStr) || string.IsNullOrEmpty(findStr) ) {
			return _isFind;
		}

		// "PlayerId":(IDが入っている)",
		headIndex = fromStr.IndexOf(findStr);
		if( headIndex >= 0 )
		{
			_isFind = true;
			tailIndex = headIndex + findStr.Length;
		}
		return _isFind;
	}

	/// <summary>
	/// A plain text scan, not a parser: it matches the first "\"key\":" anywhere, at any depth,
	/// with no space before the colon. Example: in {"a":"x","b": 12}, key a gives "x" and key b
	/// gives "12" after the trim.
	/// </summary>
	public static string GetJsonValue(string key, string _jsonData)
	{
		int _headIndex = -1;
		int _tailIndex = -1;
		string _ret    = null;

		string _label  = "\"" + key + "\":";

		if( FindString(_label, _jsonData, out _headIndex, out _tailIndex))
		{
			// 値の文字列"の後から
			if( _tailIndex < _jsonData.Length && _jsonData[_tailIndex] == '"' ) {
				_tailIndex ++;
				int _valueTailIndex = _jsonData.IndexOf("\"", _tailIndex);
				if( _valueTailIndex >= 0 ) {
					int _count = _valueTailIndex - _tailIndex;
					_ret = _jsonData.Substring(_tailIndex, _count);
				}
			}else{
				// Unquoted value: runs to the next separator or closing bracket.
				int _valueTailIndex = _jsonData.IndexOfAny(new char[]{ ',', '}', ']' }, _tailIndex);
				if( _valueTailIndex < 0 ) {
					_valueTailIndex = _jsonData.Length;
				}
				_ret = _jsonData.Substring(_tailIndex, _valueTailIndex - _tailIndex).Trim();
			}
		}
		return _ret;
	}

	/// <summary>
	/// _value is left unchanged when the key is missing. int.Parse throws on text that is not an
	/// integer, such as "1.5" or "true".
	/// </summary>
	public static bool GetJsonValueInt(string key, string _jsonData, ref int _value)
	{
		string _valueStr = GetJsonValue(key, _jsonData);
		bool   _ret      = false;
		if( !string.IsNullOrEmpty(_valueStr) ) {
			_value = int.Parse(_valueStr);
			_ret = true;
		}
		return _ret;
	}

	/// <summary>
	/// Finds "\"className\":" followed directly by '{' or '[' and counts only that bracket kind to
	/// find the matching close. It then looks up key inside the enclosed text. Example:
	/// {"p":{"id":3}} with className p and key id gives "3".
	/// </summary>
	public static string GetJsonValueInClass(string className, string key, string _jsonData)
	{
		int _headIndex = -1;
		int _tailIndex = -1;
		string _ret    = null;

		string _label  = "\"" + className + "\":";

		if( FindString(_label, _jsonData, out _headIndex, out _tailIndex))
		{
			// If the character after the colon is not a bracket, both markers stay '\0'. The loop
			// then usually ends without a match, _limitIndex stays at _tailIndex + 1, the slice is
			// empty, and the result is null.
			int _serarchDepth = 1;

			int _limitIndex = _tailIndex + 1;
			char _startC = '\0';
			char _endC   = '\0';
			switch( _jsonData[_tailIndex] )
			{
			case '{':
				_startC = '{';
				_endC   = '}';
				break;
			case '[':
				_startC = '[';
				_endC   = ']';
				break;
			}

			for(int j=_limitIndex; j<_jsonData.Length; ++j)
			{
				char _char = _jsonData[j];
				if( _char == _startC ) {
					_serarchDepth ++;
				}else if( _char == _endC ) {
					-- _serarchDepth;
				}
				if( _serarchDepth <= 0 ) {
					_limitIndex = j;
					break;
				}
			}

			// クラスとその下の深さのJson文字列
			string _class = _jsonData.Substring(_tailIndex + 1, _limitIndex - (_tailIndex + 1) );

			// クラスの中のキーから、対応している値文字列を取得。
			_ret = GetJsonValue(key, _class);
		}

		return _ret;
	}

	/// <summary>
	/// Fills "{n0}", "{n1}" and so on in order, replacing every occurrence. Example: "HP {n0}/{n1}"
	/// with (5, 9) gives "HP 5/9". It stops at the first index whose placeholder is absent, so
	/// later values are ignored.
	/// </summary>
	public static string CustomMessageSetInt(string message, params int[] valueInt)
	{
		for(int i=0; i<valueInt.Length; i++) {
			string _valueKey = "{n" + i + "}";
			if( message.IndexOf(_valueKey) < 0 ) {
				break;
			}
			message = message.Replace(_valueKey, string.Empty + valueInt[i]);
		}
		return message;
	}
	/// <summary>
	/// Same scheme as CustomMessageSetInt, with "{s0}", "{s1}" and so on as placeholders.
	/// </summary>
	public static string CustomMessageSetString(string message, params string[] valueString)
	{
		for(int i=0; i<valueString.Length; i++) {
			string _valueKey = "{s" + i + "}";
			if( message.IndexOf(_valueKey) < 0 ) {
				break;
			}
			message = message.Replace(_valueKey, string.Empty + valueString[i]);
		}
		return message;
	}
	/// <summary>
	/// Replaces every "{msmName}" with the name stored for msmId in StorageData.m_msBaseParamDict.
	/// The text is returned unchanged when the dictionary is null or the placeholder is absent.
	/// </summary>
	public static string CustomMessageSetMsmName(string message, int msmId)
	{
		if( StorageData.m_msBaseParamDict != null && message.IndexOf("{msmName}") >= 0 ) {
			string _msmName = StorageData.m_msBaseParamDict[msmId].name;
			message = message.Replace("{msmName}", _msmName);
		}
		return message;
	}

	/// <summary>
	/// Hashes the UTF-8 bytes with MD5 and returns 32 lowercase hex characters, two per byte.
	/// </summary>
	public static string MessageToMdFive(string message)
	{
		byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(message);
		System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider ();
		byte[] hashBytes = md5.ComputeHash (inputBytes);
		md5.Clear ();
		System.Text.StringBuilder sb = new System.Text.StringBuilder ();
		foreach (byte b in hashBytes) {
			sb.Append(b.ToString("x2"));
		}

		return sb.ToString();
	}

	/// <summary>
	/// Sets the layer on trans and on every descendant, depth first.
	/// </summary>
	public static void ChangeLayersRecursively(Transform trans, string layer_name)
	{
		trans.gameObject.layer = LayerMask.NameToLayer (layer_name);
		foreach (Transform child in trans)
		{
			ChangeLayersRecursively (child, layer_name);
		}
	}

	/// <summary>
	/// Walks up the hierarchy, starting with trans itself, and returns the first transform with the
	/// exact name, or null when the root is passed.
	/// </summary>
	public static Transform FindParent(Transform trans, string find_parent_name)
	{
		if( trans == null )
		{
			return trans;
		}

		if (trans.name == find_parent_name)
		{
			return trans;
		}
		if (trans.parent == null)
		{
			return null;
		}
		if (trans.parent.name == find_parent_name)
		{
			return trans.parent;
		}
		return FindParent (trans.parent, find_parent_name);
	}

	/// <summary>
	/// Depth-first search that checks trans itself, then each direct child's name before descending
	/// into that child. The first match in that order wins.
	/// </summary>
	public static Transform FindChildDeep(Transform trans, string find_child_name)
	{
		if( trans == null )
		{
			return trans;
		}

		if (trans.name == find_child_name)
		{
			return trans;
		}

		foreach( Transform _child in trans)
		{
			if( _child.name == find_child_name )
			{
				return _child;
			}
			if( _child.childCount > 0 )
			{
				Transform _ansTrans = FindChildDeep(_child, find_child_name);
				if( _ansTrans != null )
				{
					return _ansTrans;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Wraps one JSON object as a string-keyed dictionary. A failed parse leaves the dictionary
	/// null, so lookups report missing keys instead of throwing.
	/// </summary>
	public class JsonClass
	{
		/// <summary>
		/// Null until Initialize succeeds. The parameterless constructor leaves it null, so
		/// ContainsKey is false until Initialize is called.
		/// </summary>
		private Dictionary<string, object> m_dic;

		public JsonClass()
		{
		}

		public JsonClass(string json)
		{
			Initialize(json);
		}

		/// <summary>
		/// Cuts out the first balanced {...} block by counting braces, then deserializes only that
		/// block with JsonFx. Text before the first '{' or after its match is ignored. Each failure
		/// path logs the whole input and leaves m_dic null.
		/// </summary>
		public void Initialize(string json)
		{
			m_dic = null;

			int _startIdx = json.IndexOf("{");
			if( _startIdx < 0 ) {
				JsonError(json);
				return;
			}
			int _depth = 1;
			string _str = string.Empty;
			for(int i=_startIdx+1; i<json.Length; i++) {
				if( json[i] == '{' ) {
					_depth ++;
				}else if( json[i] == '}' ) {
					_depth --;
					if( _depth <= 0 ) {
						_str = json.Substring(_startIdx, i - _startIdx + 1);
						break;
					}
				}
			}
			if(string.IsNullOrEmpty(_str)) {
				JsonError(json);
				return;
			}

			JsonReader _jr = null;
			try
			{
				_jr = new JsonReader(_str);
			}
			catch
			{
				JsonError(json);
				return;
			}
			try
			{
				m_dic = _jr.Deserialize() as Dictionary<string, object>;
			}
			catch
			{
				JsonError(json);
				m_dic = null;
			}
		}

		public bool ContainsKey(string key)
		{
			return (m_dic != null && m_dic.ContainsKey(key));
		}

		/// <summary>
		/// Missing keys and an unparsed object both give an empty string. Present values are
		/// converted with ToString.
		/// </summary>
		public string GetStringData(string key)
		{
			if( ContainsKey(key) ) {
				return m_dic[key].ToString();
			}
			return string.Empty;
		}

		/// <summary>
		/// A missing key gives "", which fails TryParse, logs an error and returns 0, so 0 alone
		/// cannot tell a missing key from a stored zero.
		/// </summary>
		public int GetIntData(string key)
		{
			string _val = GetStringData(key);
			int _ret = 0;
			if( !Int32.TryParse(_val, out _ret) ) {
				Debug.LogError("このJson文字列のKey<" + key + ">の値<" + _val + ">をInt型に変換できませんでした");
			}
			return _ret;
		}

		/// <summary>
		/// Follows the same fallback as GetIntData and returns 0f when the value is missing or
		/// cannot be parsed.
		/// </summary>
		public float GetFloatData(string key)
		{
			string _val = GetStringData(key);
			float _ret = 0f;
			if( !float.TryParse(_val, out _ret) ) {
				Debug.LogError("このJson文字列のKey<" + key + ">の値<" + _val + ">をfloat型に変換できませんでした");
			}
			return _ret;
		}

		private void JsonError(string json)
		{
			Debug.LogError("このJson文字列からDictionary<string, object>に変換できません:<" + json + ">");
		}
	}
}
