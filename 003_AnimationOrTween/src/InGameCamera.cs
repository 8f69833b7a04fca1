/*
 * Runs an orbiting map camera driven by mouse, touch and tweens. FillMouseEvents and FilterTouches
 * fill MouseOrTouch records, and TouchDelegator turns them into pans, rotations and pinch zooms.
 * These feed three momentum vectors that Update spring-dampens each frame and applies by moving
 * the orbit target or the camera, so the camera always sits _startTargetCameraDistance behind
 * target along its own rotation. Springs and immediate shifts keep the ground look point inside
 * the inner and outer bounds. Input stays blocked until RestrictCameraState first sets
 * _isCentered, which happens when the tween started by OnScreenLoadingClosed finishes; after that,
 * LateUpdate re-applies it every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class InGameCamera : MonoBehaviour
{
	public Camera envCamera;
	public Transform cameraTransform;

	public Transform target;

	/// <summary>
	/// Used only by FindCamTarget, to place a newly created target this far in front of the camera.
	/// </summary>
	[HideInInspector]
	public float distance = 5.0f;
	/// <summary>
	/// Scales horizontal rotation: a 10 pixel right-drag gives 10 * 200 * 0.02 = 40 degrees of yaw
	/// in OnDragBackground.
	/// </summary>
	public float xSpeed = 200.0f;

    /// <summary>
    /// Allowed camera-to-ground distance along the view ray for soft (spring) correction; also the
    /// Y extent written into innerBounds.
    /// </summary>
    public float innerDistanceMin		= 10.0f;
    public float innerDistanceMax       = 45f;

    /// <summary>
    /// Hard distance limits; Update enforces these immediately, with no spring, and clears the zoom
    /// impulse when they are hit.
    /// </summary>
    public float outerDistanceMin       = 5f;
    public float outerDistanceMax       = 65f;

	/// <summary>
	/// Each drag adds 0.01 * amount of itself to momentum before a 0.67 lerp, so 35 gives 0.67 *
	/// 0.35 = 0.2345 of the drag per input frame.
	/// </summary>
	public float momentumAmount			= 35.0f;
	public float angularMomentumAmount	= 35.0f;
	public float zoomDragMomentumAmount = 35.0f;

	/// <summary>
	/// Strengths passed to NGUIMath.SpringDampen; higher values stop the matching momentum sooner.
	/// </summary>
	public float angularSpringDampenStength= 9.0f;
	public float dragSpringDampenStength   = 9.0f;
	public float zoomSpringDampenStength   = 9.0f;

    /// <summary>
    /// Pixels of movement accumulated since press before a press counts as a drag; TouchDelegator
    /// uses the mouse value only for the first two screen-touch records.
    /// </summary>
    public float mouseDragThreshold     = 4f;
	public float touchDragThreshold     = 40.0f;
	/// <summary>
	/// Multiplies every zoom acceleration; a clamped wheel step of 0.1 adds forward * 0.002 to
	/// _zoom.
	/// </summary>
	public float scrollWheelFactor		= 0.02f;

    /// <summary>
    /// Maps the zoom fraction, where 0 is the fit distance and 1 is innerDistanceMin, to the extra
    /// pitch in degrees that RestrictCameraState applies around -X; the default runs linearly from
    /// 0 to 45.
    /// </summary>
    public AnimationCurve zoomCurve = new AnimationCurve( new Keyframe[] { new Keyframe(0f, 0f), new Keyframe(1f, 45f) } );

	public bool useMouse	= true;
	public bool useTouch    = true;
    /// <summary>
    /// When false, only fingerId 0 is read, and it is stored under key 1.
    /// </summary>
    public bool allowMultiTouch =true;

    /// <summary>
    /// While this plays a clip not listed in excludeAnimation, IsReadyForCommand blocks all input.
    /// </summary>
    public  Animation animationShakeCamera;

    /// <summary>
    /// The setter replaces the Y extents with the inner distance range, using whatever values
    /// innerDistanceMin and innerDistanceMax hold at assignment time. Only X and Z matter to
    /// GetRestrictedPosition. With the Awake values, the result is X and Z from -25 to 25.
    /// </summary>
    public Bounds innerBounds 
	{ 
		get
		{
			return _innerBounds; 
		} set
		{
			_innerBounds      = value;
			_innerBounds.min  = new Vector3( _innerBounds.min.x, innerDistanceMin, _innerBounds.min.z );
			_innerBounds.max  = new Vector3( _innerBounds.max.x, innerDistanceMax, _innerBounds.max.z );;
		}
	}
	
	/// <summary>
	/// Same as innerBounds but takes its Y range from the outer distances; used only as the hard
	/// limit while panning.
	/// </summary>
	public Bounds outerBounds 
	{ 
		get
		{
			return _outerBounds; 
		} set
		{
			_outerBounds 	 = value;
			_outerBounds.min = new Vector3( _outerBounds.min.x, outerDistanceMin, _outerBounds.min.z );
			_outerBounds.max = new Vector3( _outerBounds.max.x, outerDistanceMax, _outerBounds.max.z );;
		}
	}
	
	/// <summary>
	/// Remaining rotation in Euler degrees; Update applies a damped share of it each frame.
	/// </summary>
	private Vector3 _angularMomentum		= Vector3.zero;
	/// <summary>
	/// Previous pointer position, used to derive the per-frame mouse delta.
	/// </summary>
	private Vector2 _lastTouchPosition		= Vector2.zero;
	
	private Bounds _innerBounds;
	private Bounds _outerBounds;

    /// <summary>
    /// Orbit distance used while following. No distance tween starts while the current distance
    /// lies inside the dead band between followDistance - followDistanceThresholdBottom and
    /// followDistance + followDistanceThresholdUp, which is 16 to 21 by default.
    /// </summary>
    public  float followDistance = 20f;
    public  float followZoomTime = 0.3f;
    public  float followDistanceThresholdUp= 1f;
    public  float followDistanceThresholdBottom = 4f;
    /// <summary>
    /// Upper value that ZoomScale reaches at innerDistanceMin.
    /// </summary>
    public  float maxScaleIconsUpgrade = 2f;

    /// <summary>
    /// Per-command durations, looked up by name in GetFollowTime.
    /// </summary>
    public  FollowZoomTime[] followZoomTimes;

    /// <summary>
    /// Fit distance computed in OnScreenLoadingClosed; it is the far end of the zoom fraction used
    /// for tilt and ZoomScale.
    /// </summary>
    private float _minimumDistanceForBounds = 25f;

    /// <summary>
    /// Easing curves for tweens that start and end a follow.
    /// </summary>
    public UITweener .Method followTweenInMethod;
    public UITweener .Method followTweenOutMethod;

    /// <summary>
    /// Shake clip names that may play without blocking input.
    /// </summary>
    public  List<string> excludeAnimation = new List<string>();

    /// <summary>
    /// Extra distance added to the fit distance when the map's width, rather than its depth, sets
    /// the fit.
    /// </summary>
    public float deltaStartDistance = 1f;

	/// <summary>
	/// Cached transform of this object; it carries the orbit rotation.
	/// </summary>
	Transform tr;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it refers to the most recently awoken instance.
    /// </summary>
    private static InGameCamera _Instance;
    public static InGameCamera Instance
    {
        get { return _Instance; }
    }

	/// <summary>
	/// In battle recording mode the max distances shrink to 80 percent before the bounds are built,
	/// so the bounds setters pick up the reduced values. Mobile platforms switch to touch-only
	/// input, and the listed consoles turn both off. The mouse record is seeded so the first
	/// frame's delta is not measured from the origin.
	/// </summary>
	void Awake ()
    {
        if (GameController.IsGame() && NetworkController.Instance.Current.battleRecordingModeActive)
        {
            innerDistanceMax *= 0.8f;
            outerDistanceMax *= 0.8f;
            transform.position *= 0.8f;
        }

		innerBounds = new Bounds( Vector3.zero, Vector3.one * 50.0f );
		outerBounds = new Bounds( Vector3.zero, Vector3.one * 60.0f );

        _Instance = this;

		tr = transform;

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) 
        {
			useMouse = false;
			useTouch = true;
        }
		else if (Application.platform == RuntimePlatform.PS3 || Application.platform == RuntimePlatform.XBOX360)
        {
			useMouse = false;
			useTouch = false;
		}

		_screenTouches[ 0 ].position.x = Input.mousePosition.x;
		_screenTouches[ 0 ].position.y = Input.mousePosition.y;
		_lastTouchPosition = _screenTouches[ 0 ].position;
	}
	
	/// <summary>
	/// Builds the target at once only when no GridManager exists yet; otherwise it waits for
	/// "OnMapLoaded". OnDisable removes exactly these listeners, so each enable is matched by a
	/// disable.
	/// </summary>
	void OnEnable ()
	{
        if (GridManager.Instance == null)
        {
            MapLoadInit();
        }


        Messenger.AddListener("OnMapLoaded", MapLoadInit);

        Messenger .AddListener("RadialUndoCommand", OnUndo);
        Messenger .AddListener<GameAction>("OnActionExecuting",StartActionPosition);
        Messenger .AddListener("OnThunderInScene",OnThunderInScene);
        Messenger .AddListener("OnScreenLoadingClosed",OnScreenLoadingClosed);
    }

    private void OnDisable()
    {
        Messenger .RemoveListener("OnMapLoaded", MapLoadInit);

        Messenger .RemoveListener("RadialUndoCommand", OnUndo);
        Messenger .RemoveListener<GameAction>("OnActionExecuting",StartActionPosition);
        Messenger .RemoveListener("OnThunderInScene",OnThunderInScene);
        Messenger .RemoveListener("OnScreenLoadingClosed",OnScreenLoadingClosed);
    }

    private void OnDestroy()
    {
        _Instance = null;
    }

    /// <summary>
    /// Plays the flash effect on undo only when GameController reports more than zero doable
    /// commands.
    /// </summary>
    private void OnUndo()
    {
        if (GameController .Instance .GetDoableCount() >0)
            OnThunderInScene();
    }

    /// <summary>
    /// Calls SM_Overlight on this object and its children wherever a receiver exists.
    /// </summary>
    private void OnThunderInScene()
    {
        BroadcastMessage ("SM_Overlight",SendMessageOptions .DontRequireReceiver);
    }


    /// <summary>
    /// Sets _centralPoint to the grid's transform. That pivot is needed for pan scaling and
    /// fitting, and GetRestrictedPosition returns zero (no restriction) while it is null.
    /// </summary>
    void MapLoadInit()
    {
        FindCamTarget();

        if( GridManager.Instance )
            _centralPoint = GridManager.Instance.transform;

    }

	/// <summary>
	/// The target object and its disabled SpringPosition are each created only once. If a
	/// GridManager exists, the target is moved to the grid origin on every call.
	/// </summary>
	public void FindCamTarget()
	{
		if( target == null )
		{
			GameObject go = new GameObject( "Cam Target" );
            go.transform.position = transform.position + transform.forward * distance;
			target = go.transform;
		}

        if( _springTarget == null )
		{
            _springTarget               = target.gameObject.AddComponent< SpringPosition >();
            _springTarget.enabled       = false;
		}

        if (GridManager.Instance != null)
        {
            target.position = GridManager.Instance.transform.position;
        }
    }

	/// <summary>
	/// True only for exactly two moving touches whose directions are more than 120 degrees apart
	/// (normalized dot below -0.5).
	/// </summary>
	bool IsTwoTouchesBackwards ()
    {
		if( Input.touchCount != 2 ) 
			return false;
		
		for (int i = 0; i < Input.touchCount; ++i)
			if (Input.touches[ i ].phase != TouchPhase.Moved)
				return false;

		if( Vector2.Dot( Input.touches[ 0 ].deltaPosition.normalized, Input.touches[ 1 ].deltaPosition.normalized) >= -0.5f)
			return false;
		
		return true;
	}

    /// <summary>
    /// Input is allowed only with no popup or active chat, no blocking shake clip and no action
    /// animation. If the shake animation plays any excluded clip, it is not treated as blocking.
    /// The final gate is _isCentered.
    /// </summary>
    bool IsReadyForCommand ()
    {
        //if popup is opened or game is ended
        if (PopupStack.popupsOpen) return false;

        if (ChatMessageReader.isActivChat) return false;

        if (animationShakeCamera != null && animationShakeCamera.isPlaying)
        {
            bool found = false;
            foreach (string clipname in excludeAnimation)
            {
                if (animationShakeCamera.IsPlaying(clipname))
                {
                    found = true;
                }
            }

            if (found == false)
            {
                return false;
            }
        }
        
        if (GameController .Instance .IsActionAnimationPlaying())
            return false;

        return _isCentered;
    }

    /// <summary>
    /// realDistance is the length of the view ray down to the plane y = 0: height / cos(90 -
    /// pitch). With height 20 and pitch 30 that gives 20 / 0.5 = 40. Above the max, the camera
    /// moves forward by the excess (max 35 means 5 units forward); below the min, it moves back.
    /// The move is either immediate or a spring of strength 13. Returns true whenever a correction
    /// was made.
    /// </summary>
    private bool RestrictPositionByBounds(float distance, float minDist, bool immidiately)
    {
		float realDistance	= Mathf.Abs( cameraHeight ) / Mathf.Cos( ( 90.0f - tr.eulerAngles.x ) * Mathf.Deg2Rad );
		Vector3 diff		= Vector3.zero;
		
		realDistance *= Mathf.Sign( cameraHeight );
		
		if( realDistance > distance )
		{
            diff = tr.forward * ( distance - realDistance );
			
			if( immidiately )
                tr.position -= diff;			
			else
				_springForDistance	= SpringPosition.Begin( tr.gameObject, tr.position - diff, 13.0f );

			return true;
		}
		else if( realDistance < minDist )
		{
            diff = tr.forward * Mathf.Abs( minDist - realDistance );
            if( immidiately )
                tr.position -= diff;			
			else
				_springForDistance	= SpringPosition.Begin( tr.gameObject, tr.position - diff, 13.0f );

			return true;
		}
		
		return false;		
	}

	/// <summary>
	/// While blocked, the camera state is reset every frame so no stale press or momentum survives.
	/// Follow mode skips input entirely. The editor also feeds mouse events when only touch is on,
	/// so touch can be tested with a mouse.
	/// </summary>
	void Update ()
	{
        if (!IsReadyForCommand())
        {
            ResetCameraState();
            return;
        }

		if( _isFollowing ||	 CameraFollow.followCamera )
			return;

        if (useMouse || (useTouch && Application.isEditor))
        {
            FillMouseEvents();
        }

		if( useTouch )					      FilterTouches();
		if( useMouse )
		{
			float scroll	= Input.GetAxis( "Mouse ScrollWheel" );

			// _startedZoom is a latch set by RestrictPosition. It releases once the wheel stops or
			// its magnitude stops shrinking, so a decaying wheel tail after hitting a bound adds
			// no more zoom.
			if( scroll == 0.0f || Mathf.Abs( scroll ) >= Mathf.Abs( _rememberedScroll ) )
				_startedZoom = false;

			scroll = Mathf.Clamp(scroll, -0.1f, 0.1f);
			if( scroll != 0.0f && !_startedZoom )					
				AccelerateZoom( scroll );
			
			_rememberedScroll = scroll;
		}
		
		float delta = Time.deltaTime;
		
		// On desktop, holding a button brakes everything: springs stop and the zoom impulse is
		// cleared. The remaining pan and rotation momentum is damped without being applied.
		if( _isDownTouch == true && Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
		{
            _springTarget.enabled       = false;

            _zoom                       = Vector3.zero;

			if( _springForDistance != null )
                _springForDistance.enabled   = false;

			NGUIMath.SpringDampen(	ref _zoom,			zoomSpringDampenStength, 	 delta );
			NGUIMath.SpringDampen(	ref _startedDrag, 	dragSpringDampenStength, 	 delta );
			NGUIMath.SpringDampen(	ref _angularMomentum, 	angularSpringDampenStength,  delta );
		}
		else
		{
			// Zoom first checks the hard outer limit, which clears the impulse and marks the
			// camera restricted. Only when the soft inner spring is not needed are the distance
			// and look point refreshed.
			if( _zoom.magnitude > 0.01f )
			{
				Vector3 zoom = NGUIMath.SpringDampen(	ref _zoom,		 	zoomSpringDampenStength, delta );
				
				tr.position += zoom;

				if( RestrictPositionByBounds( outerDistanceMax, outerDistanceMin, true ) == true )
				{
					_wasRestricted = true;
					_zoom = Vector3.zero;
				}
                else if (RestrictPositionByBounds(innerDistanceMax, innerDistanceMin, false) == false)
                {
                    _wasRestricted = false;

                    if (tr.gameObject.GetComponent<SpringPosition>() != null)
                        tr.gameObject.GetComponent<SpringPosition>().enabled = false;

                    FillDistance();

                    if ( RestrictPosition (false, innerBounds) == false )
                    {
                        _springTarget.enabled = false;
                    }
                }
			}
			else if( _wasRestricted )
			{
				_wasRestricted = false;
				
                if (RestrictPositionByBounds(innerDistanceMax, innerDistanceMin, false) == false)
				{
                    if( tr.gameObject.GetComponent<SpringPosition>() != null )
                        tr.gameObject.GetComponent<SpringPosition>().enabled = false;

                    FillDistance();

                    if (RestrictPosition (false, innerBounds) == false)
                    {
                        _springTarget.enabled = false;
                    }
                }
			}
			
			// Applies the damped pan, then springs the target back if the look point left the
			// inner bounds.
			if( _startedDrag.magnitude > 0.01f )
			{								
				Vector3 startedDrag = NGUIMath.SpringDampen(  ref _startedDrag,  dragSpringDampenStength, delta );

                DragIt(startedDrag);
                if (RestrictPosition (false, innerBounds) == false)
                {
                    _springTarget.enabled = false;
                }
            }

			if( _angularMomentum.magnitude > 0.01f )
			{
				Vector3 angularMomentum = NGUIMath.SpringDampen( ref _angularMomentum, angularSpringDampenStength, delta );
                AngularDragIt(angularMomentum);
			}
		}
	}

    /// <summary>
    /// While following an object, the target sticks to it except during the tween that brings the
    /// target there. RestrictCameraState then rebuilds tilt and position every frame.
    /// </summary>
    void LateUpdate()
    {
        if (!IsReadyForCommand())
        {
            return;
        }

        // Camera Controls
        if (_isFollowing && obj != null)
        {
            if ( followFictiveTween == null || !followFictiveTween.enabled)
                target.position = obj.transform.position;

        }

        RestrictCameraState();
    }

    /// <summary>
    /// Plays the named shake clip. For non-looping clips, IM_ShakeEnd is scheduled after the clip's
    /// length, which broadcasts "OnShakeEnded".
    /// </summary>
    public static void StartShakeByIndex(string name)
    {
        if (Instance == null) return;

        if (Instance.animationShakeCamera != null)
        {
            Instance.animationShakeCamera.Play(name);
            if (Instance.animationShakeCamera.GetClip(name).wrapMode != WrapMode.Loop)
            {
                Instance .Invoke("IM_ShakeEnd", Instance.animationShakeCamera.GetClip(name).length);
            }
        }
    }

    public void IM_ShakeEnd()
    {
        Messenger.Broadcast("OnShakeEnded");
    }

    /// <summary>
    /// Fits the map between HUD bars of 140 and 60 units, measured against the layer-16 camera's
    /// height (orthographic size * 2). If the map is narrower than the view aspect, its depth is
    /// fitted with a vertical FOV reduced by the HUD share; otherwise its width is fitted with the
    /// horizontal FOV. The target is then shifted in Z, the tilt is set, and the camera tweens in
    /// with EaseOut. The one-shot RestrictCameraState at the end sets _isCentered.
    /// </summary>
    public void OnScreenLoadingClosed()
    {
        float tophudHeight = NGUITools.FindCameraForLayer( 16 ).orthographicSize * 2;
        float battlemapTopHUD = 140f;
        float battlemapBottomHUD = 60f;
        Vector3 mapSize    = GridManager. Instance .Grid.GetSize();


        bool clampTheHorizon =  mapSize.x/mapSize.z < envCamera.aspect;//just to make sure the most of the map is visible

        float deltaMap = clampTheHorizon ? mapSize.z : mapSize.x;
        float heightMap =deltaMap / 2;
        float aspectScale = cameraAspectHorizon();
        // With a HUD height of 800 and FOV 60, the usable angle is 60 * (1 - 200/800) = 45
        // degrees, in radians.
        float deltaAngle = envCamera.fieldOfView * Mathf.Deg2Rad * (1f - (battlemapTopHUD+battlemapBottomHUD)/ tophudHeight );
        
        float angleMap = (clampTheHorizon ? deltaAngle : aspectScale);
        float quoter = angleMap/2;
        float startingAngle = tr.eulerAngles.x * Mathf.Deg2Rad;
        // Distance at which half the map extent fills half the angle. For half-extent 20 and angle
        // 90 it is 20 / sin(45) ≈ 28.3, plus deltaStartDistance.
        float settedDistance = heightMap / Mathf.Sin(quoter) + deltaStartDistance;
        if (clampTheHorizon)
        {
            // In the depth-fitted case, a law-of-sines triangle built from the camera pitch gives
            // the distance instead.
            settedDistance = heightMap * Mathf.Sin( Mathf.PI - startingAngle - quoter ) / Mathf.Sin(quoter);
        }


        Quaternion originRotation = tr.rotation;
        Vector3 positionOnPlane = _centralPoint.position + tr.rotation * (-Vector3.forward)*settedDistance;
        // Difference between the ground-ray offsets for the HUD-adjusted and plain half-FOV edges,
        // from the plane position's height; it shifts the target so the map sits between the two
        // HUD bars.
        float zSetter = positionOnPlane.y * Mathf.Tan((90f - originRotation.eulerAngles.x -  (envCamera.fieldOfView / 2 - envCamera.fieldOfView * (( battlemapTopHUD - battlemapBottomHUD)/tophudHeight) )) * Mathf.Deg2Rad) -
            positionOnPlane.y * Mathf.Tan((90f - originRotation.eulerAngles.x - (envCamera.fieldOfView)/2) * Mathf.Deg2Rad);


        target.transform.position -= new Vector3(0, 0, zSetter);

        //new target distance now for other interactions

		_minimumDistanceForBounds	= settedDistance;
        _startTargetCameraDistance = Vector3.Distance(positionOnPlane, target.position);

        // 0 at the fit distance and 1 at innerDistanceMin after inversion. For min 10, fit 30 and
        // distance 20 it is 0.5, giving 22.5 degrees with the default curve.
        float fieldPosition = (_startTargetCameraDistance - innerDistanceMin) / (_minimumDistanceForBounds - innerDistanceMin);
        cameraTransform.localEulerAngles = Vector3.left*zoomCurve.Evaluate(Mathf.Clamp01(1f - fieldPosition));

        Vector3  endPosition = target.position + cameraTransform.rotation * Vector3.forward * -_startTargetCameraDistance;

        TweenPosition cameraMoveTween = gameObject.GetComponent<TweenPosition>();
        cameraMoveTween.from = tr.position;
        cameraMoveTween.to = endPosition;
        cameraMoveTween.method = UITweener.Method.EaseOut;

        EventDelegate.Add(cameraMoveTween.onFinished, RestrictCameraState, true);
        cameraMoveTween.enabled = true;
    }
    

    /// <summary>
    /// Returns how far a square around the ground look point sticks out of the X/Z area of b, as
    /// reported by NGUIMath.ConstrainRect, and zero when it fits. The square's half-size is the
    /// smallest of the horizontal footprint term, the vertical half-footprint and half of
    /// innerBounds' smaller side.
    /// </summary>
    private Vector3 GetRestrictedPosition( bool dragOutside, Bounds b )
    {
		if( _centralPoint == null ) return Vector3.zero;

        float realDistance          = Mathf.Abs(cameraHeight) / Mathf.Cos((90f - tr.eulerAngles.x) * Mathf.Deg2Rad);
		
        float angleY  = ( 90.0f - tr.eulerAngles.x ) * Mathf.Deg2Rad;
		float fov     = envCamera.fieldOfView * Mathf.Deg2Rad;


        float restrictDistanceX = 2f * cameraHeight * Mathf.Tan(cameraAspectHorizon() / 2f);       
        float restrictDistanceY = cameraHeight * (Mathf.Tan(angleY + fov / 2.0f) - Mathf.Tan(angleY - fov / 2.0f)) / 2.0f;

        float distance = Mathf.Min(restrictDistanceX, restrictDistanceY);

        distance = Mathf.Min(distance, Mathf.Min(innerBounds.size.x, innerBounds.size.z) / 2);

        Vector2 corner = (tr.position + tr.forward * realDistance).to2D();

        Vector2 high = corner + new Vector2(distance, distance);
        Vector2 low = corner + new Vector2(-distance, -distance);

        Vector2 cmin = new Vector2(b.min.x, b.min.z);
        Vector2 cmax = new Vector2(b.max.x, b.max.z);


        Vector2 pos = NGUIMath.ConstrainRect(cmin, cmax, low, high);
        return new Vector3(pos.x, 0, pos.y);
    }

	float cameraHeight
	{
        get{ return tr.position.y; }
	}
	
    float targetDistance
	{
        get{ return Vector3.Distance( tr.position, target.position ); }
	}
	
	Vector3 positionToTarget
	{
        get{ return target.position; }
	}
	
	/// <summary>
	/// Horizontal FOV in radians, from the vertical FOV and aspect: 2 * atan(tan(v/2) * aspect).
	/// For 60 degrees at 16:9 this is about 91.5 degrees.
	/// </summary>
	float cameraAspectHorizon()
	{
        return 2.0f * Mathf.Atan(Mathf.Tan(envCamera.fieldOfView * Mathf.Deg2Rad / 2.0f) * envCamera.aspect);
	}

	/// <summary>
	/// Stores the orbit radius and its fraction across the inner range (10..45 with distance 27.5
	/// gives 0.5). AccelerateZoom reads that fraction to stop zooming further past either end.
	/// </summary>
	void FillDistance()
	{
        _startTargetCameraDistance	    = targetDistance;
        _savedFactorValue = (_startTargetCameraDistance - innerDistanceMin) / (innerDistanceMax - innerDistanceMin);
	} 

	/// <summary>
	/// Derives tilt from the current orbit distance and places cameraTransform along its own back
	/// vector at that distance. The first call broadcasts "OnCameraCentered" and opens input.
	/// </summary>
	public void RestrictCameraState()
    {
		FillDistance();

        float fieldPosition = (_startTargetCameraDistance - innerDistanceMin) / (_minimumDistanceForBounds - innerDistanceMin);

        cameraTransform.localEulerAngles = Vector3.left * zoomCurve.Evaluate(Mathf.Clamp01(1f - fieldPosition));

        Vector3 endPosition = target.position + cameraTransform.rotation * Vector3.forward * -_startTargetCameraDistance;

        cameraTransform.position = endPosition;

        if (_isCentered == false)
        {
            _isCentered = true;
            Messenger.Broadcast("OnCameraCentered");
        }
    }


    /// <summary>
    /// Pans by moving the orbit point; the camera keeps its distance and rotation.
    /// </summary>
    void DragIt(Vector3 drag)
    {
        target.position += drag;

        RecalcPositionFromTransform();
    }

    /// <summary>
    /// Puts the camera on its orbit: target plus the rotated back vector times the stored distance.
    /// </summary>
    void RecalcPositionFromTransform()
    {
        tr.position = target.position + tr.rotation * Vector3.forward * -_startTargetCameraDistance;
    }

	/// <summary>
	/// Cancels zoom and refreshes the distance before rotating, so the orbit radius is the current
	/// one.
	/// </summary>
	void AngularDragIt(Vector3 drag)
	{
        _zoom = Vector3.zero;

        FillDistance();

        tr.eulerAngles += drag;
		
        Vector3 position = target.position + tr.rotation * Vector3.forward * -_startTargetCameraDistance;

        tr.position = position;
	}

    /// <summary>
    /// When the look point is outside b, a pan shifts the target straight back inside; otherwise a
    /// spring of strength 13 moves the target, ignoring time scale, and re-places the camera on
    /// each step. Either way the scroll latch is set. Returns true only when a shift was needed.
    /// </summary>
    public bool RestrictPosition(bool dragOutside, Bounds b)
    {
        Vector3 restrictedPosition = GetRestrictedPosition(dragOutside, b);

        if (restrictedPosition.sqrMagnitude > 0.0f)
        {
            _startedZoom = true;
            if (dragOutside)
                DragIt(-restrictedPosition);
            else
            {
                var springTarget    = SpringPosition.Begin(target.gameObject, positionToTarget - restrictedPosition, 13.0f);
                springTarget.ignoreTimeScale = true;
                springTarget.worldSpace = true;
                springTarget.onUpdate = UpdateDragIt;
            }

            return true;
        }
	
        return false;
    }

    void UpdateDragIt( SpringPosition spring )
    {
        RecalcPositionFromTransform();
    }

	/// <summary>
	/// _shouldMoveSurface routes the drag: -1 (left button) or a single finger pans, -2 (right
	/// button) rotates, and otherwise two tracked touches pinch. Drags that started on the GUI are
	/// ignored.
	/// </summary>
	private void OnDragBackground( Vector2 delta )
	{
        if (_startDragOnUI)
            return;

		if( _shouldMoveSurface == -1 || useTouch && Input.touchCount == 1 )
		{
			if( _twoTouches ) return;

			_angularMomentum = Vector3.zero;
			
			float z					= Vector3.Distance( tr.position, _centralPoint.position );
			
			Vector3 realLower		= new Vector3(envCamera.rect.xMax * Screen.width, envCamera.rect.yMin * Screen.height, z);
			Vector3 realUpper		= new Vector3(envCamera.rect.xMax * Screen.width, envCamera.rect.yMax * Screen.height, z);

			realLower				= envCamera.ScreenToWorldPoint( realLower );
			realUpper				= envCamera.ScreenToWorldPoint( realUpper );
			
			// Converts pixels to world units at the pivot's depth, using the world length of the
			// camera rect's right edge divided by the screen height.
			delta					= delta * Vector3.Distance( realLower, realUpper ) / Screen.height;
            // Negated and turned by yaw only, so the ground follows the pointer regardless of
            // pitch.
            Vector3 drag			= -( Quaternion.Euler( 0.0f, tr.eulerAngles.y, 0.0f ) * new Vector3( delta.x, 0.0f, delta.y ) );
			
			DragIt( drag );

			// Equivalent to adding 0.2345 * drag to the momentum with the default amount.
			_startedDrag = Vector3.Lerp(  _startedDrag, _startedDrag + drag * ( 0.01f * momentumAmount ), 0.67f );
			
			if( RestrictPosition( true, outerBounds ) == true )
			{
				_startedDrag			= Vector3.zero;
				_zoom            		= Vector3.zero;

			}
		}
		else if( _shouldMoveSurface == -2 )
		{
            Vector3 raptureRoadForce = Vector3.up * delta.x * xSpeed * 0.02f;
			
			_angularMomentum = Vector3.Lerp(  _angularMomentum, _angularMomentum + raptureRoadForce * ( 0.01f * angularMomentumAmount ), 0.67f );
			
			AngularDragIt( raptureRoadForce );
		}
		else if( _touches.Count == 2 )
		{       
			MakePinchAction();
			// Pinch
		}
	}
	
	/// <summary>
	/// Works on the record the caller put in _touch. A press resets it and raycasts. Movement
	/// accumulates until the threshold is passed, and only later deltas are applied: with threshold
	/// 4 and moves of 3 and then 2 pixels, the drag starts on the second move and applies 2. A
	/// release raycasts only if the record was pressed.
	/// </summary>
	private void TouchDelegator( bool touchDown, bool touchUp )
	{
        bool mouseEvent = (_touch == _screenTouches[0]) || (_touch == _screenTouches[1]);

        float threshold = mouseEvent ? mouseDragThreshold : touchDragThreshold;

		if( touchDown )
		{
			_touch.totalDelta           = Vector2.zero;
			_touch.dragging	            = false;
			_touch.pressed					= true;			

			TapRayCasting( true );
		}			
		else if (_touch.pressed)
		{						
			float tresholdReach				= _touch.delta.magnitude;
			
			if (tresholdReach != 0.0f)
			{				
				_touch.totalDelta += _touch.delta;
				
				tresholdReach					= _touch.totalDelta.magnitude;

				if ( !_touch.dragging && threshold < tresholdReach)					
					_touch.dragging = true;
				
				if (_touch.dragging)
					OnDragBackground( _touch.delta );
			}						
		}
		
		if (touchUp)
		{		
			if (_touch.pressed)
				TapRayCasting( false );
			
			_touch.dragging	= false; 
			_touch.pressed		= false; 					
		}	
	}
	
	/// <summary>
	/// New records start with deltaEquals0 set, so FilterTouches treats their first sighting as a
	/// press.
	/// </summary>
	MouseOrTouch GetTouch(int touchID)
	{
		MouseOrTouch mt;
		
		if( !_touches.TryGetValue( touchID, out mt ))
		{
			mt					= new MouseOrTouch();
			mt.deltaEquals0	= true;
			_touches.Add( touchID, mt );
		}
		
		return mt;
	}
	
	void RemoveTouch( int id )
	{
		_touches.Remove( id );
	}
	
	/// <summary>
	/// All three buttons share one mouse delta. Each button index i sets _shouldMoveSurface to -1 -
	/// i before delegating, so index 0 gives -1 and index 1 gives -2. Without useMouse, only
	/// positions are updated.
	/// </summary>
	void FillMouseEvents ()
	{
		_screenTouches[ 0 ].position.x	= Input.mousePosition.x;
		_screenTouches[ 0 ].position.y	= Input.mousePosition.y;

		_screenTouches[ 0 ].delta   = (Vector2)Input.mousePosition - _lastTouchPosition;
		_lastTouchPosition          = _screenTouches[ 0 ].position;

		for( int i = 1; i < 3; i++ )
		{
			_screenTouches[i].position   = _screenTouches[0].position;
			_screenTouches[i].delta    	= _screenTouches[0].delta;
		}
		
		if( useMouse )
		{
			for( int i = 0; i < 3; i++ )
			{
				bool pressed	= Input.GetMouseButtonDown( i );
				bool released	= Input.GetMouseButtonUp( i );
				
				_touch			= _screenTouches[ i ];
				_shouldMoveSurface	= -1 - i;
				
				TouchDelegator( pressed, released );
			}
			
			_touch			= null;
		}
	}
	
	/// <summary>
	/// The table is cleared when it holds more records than there are fingers, or when no fingers
	/// are down. A first sighting or Began counts as a press with a zero delta. Ended and cancelled
	/// touches are removed, and the two-finger flag resets once none remain.
	/// </summary>
	void FilterTouches()
	{
		if( _touches.Count > Input.touchCount || useTouch && Input.touchCount == 0 )		
		    _touches.Clear();    	
    
        for (int i = 0; i < Input.touchCount; ++i)
		{
			Touch input = Input.GetTouch( i );
			
			if( allowMultiTouch || input.fingerId == 0)
			{
                _shouldMoveSurface	= allowMultiTouch ? input.fingerId : 1;
				_touch				= GetTouch( _shouldMoveSurface );
				
				bool pressed		= ( input.phase == TouchPhase.Began ) || _touch.deltaEquals0; 
				bool released		= input.phase == TouchPhase.Canceled || input.phase == TouchPhase.Ended;
				
				_touch.deltaEquals0	= false;
				
                if (pressed)
					_touch.delta	= Vector2.zero;
                else
                    _touch.delta	= input.position - _touch.position;

                _touch.position = input.position;
                _lastTouchPosition = _touch.position;

				TouchDelegator( pressed, released );

				if( released )
                {
                    RemoveTouch(_shouldMoveSurface);
					if (_touches.Count == 0)
						_twoTouches	= false;
				}
				
				_touch = null;					
			}
		}
    }
	
	/// <summary>
	/// A press over a GUI-layer object sets _startDragOnUI, which suppresses dragging until the
	/// next tap call. For pan input, a new press clears all momentum and a release springs the look
	/// point back inside the inner bounds. Right-button presses hide the cursor and refresh the
	/// orbit distance.
	/// </summary>
	void TapRayCasting( bool downTouch )
	{
        RaycastHit hit = new RaycastHit();

        GameObject go;

        go = (useMouse) ? UICamera.hoveredObject : (UICamera.Raycast(Input.mousePosition, out hit) ? hit.collider.gameObject : UICamera.fallThrough);
        

		if ( go != null && go.layer == LayerMask.NameToLayer( "GUI" ) && downTouch )			
        	_startDragOnUI = true;		
		else		
        	_startDragOnUI = false;		
		
		
		bool touchStateChanged	= _isDownTouch != downTouch;
		_isDownTouch			= downTouch;

		if( _shouldMoveSurface == -1 || useTouch && Input.touchCount == 1 )
		{
			if( touchStateChanged )
			{
				if( downTouch )
				{
					_startedDrag     		= Vector3.zero;
					_zoom               	= Vector3.zero;
					_angularMomentum 		= Vector3.zero;
					
					_springTarget.enabled	= false;
				}
				else if( !RestrictPosition( false, innerBounds ) )
					_springTarget.enabled	= false;
			}
		}
		
		if( _shouldMoveSurface == -2 )
		{
			if( downTouch )
			{
				_startedDrag			= Vector3.zero;
				_zoom					= Vector3.zero;
				_angularMomentum		= Vector3.zero;
				
				Screen.showCursor		= false;
				FillDistance();
			}
			else
				Screen.showCursor		= true;
		}
	}

	/// <summary>
	/// t1 and t2 are last frame's finger positions and tp2 is the current finger-to-finger vector.
	/// rotationFactor is the signed angle in degrees between the old and new vectors (atan2 of
	/// cross over dot).
	/// </summary>
	void MakePinchAction ()
	{
		// Calcuate current and previous positions of the touches
        if (!CanCatchPinch())
            return;

		Vector2 t1	            = _touches[ Input.touches[ 0 ].fingerId ].position - _touches[ Input.touches[ 0 ].fingerId ].delta;
		Vector2 t2	            = _touches[ Input.touches[ 1 ].fingerId ].position - _touches[ Input.touches[ 1 ].fingerId ].delta;
	
		Vector2 tp2				= _touches[ Input.touches[ 0 ].fingerId ].position - _touches[ Input.touches[ 1 ].fingerId ].position;
				
		Vector2 touchPosDifference 		= t1 - t2;

        float rotationFactor    = 0.0f;
        Vector2 tps             = tp2.normalized;
		Vector2 td              = touchPosDifference.normalized;
		
		rotationFactor 		= Mathf.Atan2( td.x * tps.y - td.y * tps.x, Vector2.Dot( td, tps ) ) * Mathf.Rad2Deg;

		// Rotates only when the twist exceeds 1 degree, the spacing changed by less than 20
		// pixels, the fingers move in opposite directions, and no distance spring is running.
		if( Mathf.Abs( rotationFactor ) > RAPTURE_ROAD_THRESHOLD && Mathf.Abs( touchPosDifference.magnitude - tp2.magnitude ) < magnitudeThreshold && DotIsGrab()
			&& ( _springForDistance == null || ( _springForDistance != null && _springForDistance.enabled == false ) ) )
		{
			_zoom				= Vector3.zero;
			
			if( !_twoTouches )
				_twoTouches		= true;

			float touchVelocity	= ( _touches[ Input.touches[ 0 ].fingerId ].delta.magnitude + _touches[ Input.touches[ 1 ].fingerId ].delta.magnitude ) * 0.15f;

			int angleSign		= rotationFactor > 0 ? 1 : -1;

			Vector3 raptureRoadForce = Vector3.up * touchVelocity * angleSign * xSpeed * 0.02f;
			
			_angularMomentum = Vector3.Lerp(  _angularMomentum, _angularMomentum + raptureRoadForce * ( 0.01f * angularMomentumAmount ), 0.67f );
			
			AngularDragIt( raptureRoadForce );
		}
        else if( DotIsGrab() && Mathf.Abs(_angularMomentum.x) <= 0.01f && Mathf.Abs(_angularMomentum.y) <= 0.01f && Mathf.Abs(_angularMomentum.z) <= 0.01f)
		{
			if( _twoTouches == false )
				_twoTouches	= true;
			
			float fingerDistance	= ( t2 - t1 ).magnitude;
			float lastDistance		= ( tp2 ).magnitude;
			
			// Positive when the fingers spread: a 50 pixel spread gives 0.05 and zooms forward.
			// Zoom is used only when rotation momentum has died out.
			float acceleration		= ( lastDistance - fingerDistance ) * 0.001f;
			
			AccelerateZoom( acceleration );
		}
    }
	
	/// <summary>
	/// True when the two finger motions point more than about 134 degrees apart (dot below -0.7).
	/// </summary>
	bool DotIsGrab()
	{
		return Vector2.Dot( _touches[ Input.touches[ 0 ].fingerId ].delta.normalized, _touches[ Input.touches[ 1 ].fingerId ].delta.normalized ) < -0.7f;
	}
	
	/// <summary>
	/// Both fingers must be tracked and have moved more than 0.5 pixels, so the directions
	/// normalized in DotIsGrab are meaningful.
	/// </summary>
	bool CanCatchPinch ()
	{
		return _touches.ContainsKey( Input.touches[ 0 ].fingerId ) && _touches[ Input.touches[ 0 ].fingerId ].delta.magnitude > TheLowestDelta &&
			   _touches.ContainsKey( Input.touches[ 1 ].fingerId ) && _touches[ Input.touches[ 1 ].fingerId ].delta.magnitude > TheLowestDelta;
	}
				
	/// <summary>
	/// Cancels rotation. The existing zoom is dropped when the direction reverses, or when the
	/// camera already lies past an end of the inner range and the push goes further past it.
	/// </summary>
	void AccelerateZoom( float accelerationFactor )
	{
        _angularMomentum = Vector3.zero;

        if ( (Mathf.Sign( _savedMouseFactor) != Mathf.Sign( accelerationFactor )) || ( _savedFactorValue < 0.0f && accelerationFactor > 0.0f ) || ( _savedFactorValue > 1.0f && accelerationFactor < 0.0f ) )
		{
            _springTarget.enabled	= false;
			_zoom					= Vector3.zero;
		}
        _savedMouseFactor = accelerationFactor;

		_zoom += tr.forward * accelerationFactor * scrollWheelFactor;
	}

    /// <summary>
    /// Only one follow runs at a time. The current distance is saved for CommandEnd, and the target
    /// tweens to the object; the callback runs when that finishes, or at once if the target is
    /// already there. Outside the dead band, the orbit distance also tweens to followDistance,
    /// re-placing the camera on every step.
    /// </summary>
    public  void StartFollow( GameObject what, EventDelegate.Callback followEndCallback  )
    {
        if (!_isFollowing)
        {
            _isFollowing    = true;
            obj = what;
            beforeFollowDistance = _startTargetCameraDistance;

            if (obj.transform.position != target.position)
            {
                followFictiveTween = TweenPosition.Begin(target.gameObject, GetFollowTime(CameraFollow.startPos), obj.transform.position);
                followFictiveTween.method = followTweenInMethod;

                EventDelegate.Add(followFictiveTween.onFinished, followEndCallback, true);
            }            
            else if (followEndCallback != null)
            {
                        followEndCallback();
            }

            if (_startTargetCameraDistance <= followDistance - followDistanceThresholdBottom || _startTargetCameraDistance >= followDistance + followDistanceThresholdUp)
            {
                 TweenFloat followTween = TweenFloat .Begin(gameObject, GetFollowTime(CameraFollow.startPos), _startTargetCameraDistance, followDistance, (float t) =>
                    {
                        tr.position = target.position + tr.rotation * -Vector3.forward * t;
                        _startTargetCameraDistance = t;
                    });
                followTween.method = followTweenInMethod;
            }
        }
        else
            DebugUtils.Log("Camera can not track multiple objects.");
    }

    /// <summary>
    /// Temporarily places the camera at the given distance to measure the bounds overshoot there.
    /// It then restores the position and tweens the target by that overshoot over 0.3 seconds.
    /// Returns its argument unchanged.
    /// </summary>
    float SetPositionNow (float setterDistance)
    {
        Vector3 savedPosition = tr.position;
        tr.position = target.position + tr.rotation * -Vector3.forward * setterDistance;
        Vector3 desideredPosition = GetRestrictedPosition(false, innerBounds);
        tr.position = savedPosition;

        TweenPosition.Begin( target.gameObject, 0.3f, positionToTarget - desideredPosition);

        return setterDistance;
    }

    /// <summary>
    /// Clears follow state. Zooms back to the saved distance only when that distance was outside
    /// the dead band; the callback then waits for the tween only if
    /// CameraFollow.IsCameraFollowingApplicable, and otherwise runs at once.
    /// </summary>
    public void CommandEnd ( EventDelegate.Callback followEndCallback )
    {
        obj = null;
        _isFollowing = false;

        if (_startTargetCameraDistance != beforeFollowDistance)
        {
            if( beforeFollowDistance >= followDistance + followDistanceThresholdUp ||  beforeFollowDistance <= followDistance - followDistanceThresholdBottom)
            {
                beforeFollowDistance = SetPositionNow(beforeFollowDistance);

                TweenFloat followTween = TweenFloat.Begin(gameObject, GetFollowTime(CameraFollow.startPos), _startTargetCameraDistance, beforeFollowDistance, (float t) =>
                {
                    tr.position = target.position + tr.rotation * -Vector3.forward * t;
                    _startTargetCameraDistance = t;
                });

                followTween.method = followTweenOutMethod;

                if(CameraFollow.IsCameraFollowingApplicable ())
                    EventDelegate.Add(followTween.onFinished, followEndCallback, true);
                else if (followEndCallback != null)
                {
                    followEndCallback();
                }
            }
            else if (followEndCallback != null)
            {
                followEndCallback();
            }

        }
        else if (followEndCallback != null)
        {
            followEndCallback();
        }

    }

	/// <summary>
	/// Same as the object overload, but follows a fixed point, so LateUpdate has no object to stick
	/// the target to.
	/// </summary>
	public void StartFollow( Vector3 to, EventDelegate.Callback followEndCallback  )
    {
        if (!_isFollowing)
        {
            _isFollowing    = true;
            obj             = null;
            beforeFollowDistance = _startTargetCameraDistance;

            if (to != target.position)
            {
                followFictiveTween      = TweenPosition.Begin(target.gameObject, GetFollowTime(CameraFollow.startPos), to);
                followFictiveTween.method = followTweenInMethod;

                EventDelegate.Add(followFictiveTween.onFinished, followEndCallback, true);
            }
            else if (followEndCallback != null)
            {
                followEndCallback();
            }
            
            if (_startTargetCameraDistance <= followDistance - followDistanceThresholdBottom || _startTargetCameraDistance >= followDistance + followDistanceThresholdUp)
            {
               TweenFloat followTween  = TweenFloat.Begin(gameObject, GetFollowTime(CameraFollow.startPos), _startTargetCameraDistance, followDistance, (float t) =>
                {
                    tr.position = target.position + tr.rotation * -Vector3.forward * t;
                    _startTargetCameraDistance = t;
                });
                followTween.method = followTweenInMethod;

            }
        }
        else
			DebugUtils.Log( "Camera can not track multiple objects." );
    }

    public void EndFollow(EventDelegate.Callback followEndCallback )
    {
        CommandEnd(followEndCallback);
    }

    void UnFollowCallback(float t)
    {
        tr .position = target.position + tr.rotation * -Vector3.forward *t;

        _startTargetCameraDistance = t;
    }


    /// <summary>
    /// 1 at or beyond the fit distance, rising linearly to maxScaleIconsUpgrade at
    /// innerDistanceMin. For fit 30, min 10, max 2 and distance 20 it gives 1 + 10/20 * 1 = 1.5.
    /// </summary>
    public float ZoomScale
    {
        get
        {
            if (_startTargetCameraDistance > _minimumDistanceForBounds)
                return 1f;
            if (_startTargetCameraDistance > innerDistanceMin)
            {
                return 1f + (_minimumDistanceForBounds - _startTargetCameraDistance) / (_minimumDistanceForBounds -innerDistanceMin) * (maxScaleIconsUpgrade-1f);
            }
            else
            {
                return maxScaleIconsUpgrade;
            }
        }
    }


    /// <summary>
    /// Called every frame while input is blocked. It needs _springTarget to exist. It stops
    /// springs, forgets touches and routes back to the left button. It also re-seeds the mouse so
    /// the first delta after unblocking is small.
    /// </summary>
    public void ResetCameraState()
    {
        if (_springForDistance != null)
            _springForDistance.enabled = false;

        _springTarget.enabled = false;

        _lastTouchPosition = Vector2.zero;
        _touches.Clear();

        _shouldMoveSurface = -1;

        _touch = null;

        _screenTouches[ 0 ].position.x = Input.mousePosition.x;
        _screenTouches[ 0 ].position.y = Input.mousePosition.y;

        _screenTouches[ 0 ].pressed = false;

        _lastTouchPosition = _screenTouches[ 0 ].position;

        _startedDrag = Vector3.zero;
        _angularMomentum = Vector3.zero;
        _zoom = Vector3.zero;
    }

    /// <summary>
    /// Every executing game action submits a StoreCameraStateCommand to GameController.
    /// </summary>
    void StartActionPosition(GameAction ga)
    {
        StoreCameraStateCommand cam = new StoreCameraStateCommand();

        GameController.Instance.PerformCommand(cam);
    }

    public void StoreCameraState(StoreCameraStateCommand scsc)
    {
        scsc.prevPosition = tr.position;
        scsc.prevRotation = tr.rotation;
        scsc.prevOrbitPoint = target.position;
    }

    /// <summary>
    /// Springs are stopped first so they cannot pull the camera away from the restored pose; follow
    /// state is also cleared.
    /// </summary>
    public void RestoreCameraState(StoreCameraStateCommand scsc)
    {
        if (_springTarget != null)
            _springTarget.enabled = false;

        if (_springForDistance != null)
            _springForDistance.enabled = false;
        
        tr.position = scsc.prevPosition;
        tr.rotation = scsc.prevRotation;
        target.position = scsc.prevOrbitPoint;

        _isFollowing = false;
        obj = null;
    }

    /// <summary>
    /// Returns the first entry whose name matches, or followZoomTime when there is no array or no
    /// match.
    /// </summary>
    private float GetFollowTime(string command)
    {
        if (followZoomTimes == null)
        {
            return followZoomTime;
        }

        foreach (FollowZoomTime fzt in followZoomTimes)
        {
            if (fzt.name == command)
            {
                return fzt.time;
            }
        }

        return followZoomTime;
    }

	public bool IsCameraFollowing()
	{
		return _isFollowing; 
	}

	#region Class

	/// <summary>
	/// Per-pointer state. totalDelta sums movement since press for the drag threshold, and
	/// deltaEquals0 marks a record not yet updated by FilterTouches.
	/// </summary>
	public class MouseOrTouch
	{
		public Vector2 position;
		public Vector2 totalDelta;
		public Vector2 delta;
		public bool pressed = false;
		public bool dragging = false;
		public bool deltaEquals0 = true;
	};
	
	#endregion

	#region Unity props
	/// <summary>
	/// Grid transform; pivot for pan scaling, the fit calculation and the bounds check.
	/// </summary>
	private Transform	_centralPoint;


    private const float RAPTURE_ROAD_THRESHOLD  = 1.0f; // minimum control gesture rotation threshold
	
	/// <summary>
	/// Pan momentum in world units and zoom impulse along the view direction, both damped in
	/// Update.
	/// </summary>
	private Vector3		_startedDrag 			= Vector3.zero;
	private Vector3		_zoom					= Vector3.zero;
	
	/// <summary>
	/// Object whose position LateUpdate copies to the target while following.
	/// </summary>
	private GameObject	obj;
    private SpringPosition	_springTarget;
	
	/// <summary>
	/// Once set by a pinch or twist, single-finger panning stays off until every finger lifts.
	/// </summary>
	private bool		_twoTouches				= false;
	
	/// <summary>
	/// Live touch records keyed by fingerId, or by 1 when multitouch is off.
	/// </summary>
	private Dictionary<int, InGameCamera.MouseOrTouch> _touches = new Dictionary<int,InGameCamera.MouseOrTouch>();
	
	/// <summary>
	/// One record per mouse button, indexes 0 to 2.
	/// </summary>
	private MouseOrTouch[]	_screenTouches = new MouseOrTouch[] { new MouseOrTouch(), new MouseOrTouch(), new MouseOrTouch() };
	
	/// <summary>
	/// Negative values name a mouse button (-1 left, -2 right); other values are the touch key.
	/// </summary>
	private int				_shouldMoveSurface = -1;
	
	private MouseOrTouch	_touch;
	
	private float			beforeFollowDistance;

	private bool			_startDragOnUI				= false;
	/// <summary>
	/// Orbit radius used by every camera placement.
	/// </summary>
	private float			_startTargetCameraDistance;

	private float			_savedFactorValue;
	
	/// <summary>
	/// Blocks wheel zoom after a bounds correction until the wheel settles.
	/// </summary>
	private bool			_startedZoom;
	private float			_rememberedScroll;
	
	// this needed for smooth mouse catching
	private bool			_isDownTouch;
	
	/// <summary>
	/// Last zoom acceleration; AccelerateZoom compares its sign with the next to detect a reversal.
	/// </summary>
	private float			_savedMouseFactor;
	/// <summary>
	/// Tween moving the target at follow start; LateUpdate waits for it before sticking to the
	/// object.
	/// </summary>
	private TweenPosition	followFictiveTween;
	
    private bool			_isFollowing;
    /// <summary>
    /// False until the first RestrictCameraState call; gates all input.
    /// </summary>
    private bool			_isCentered							= false;
    /// <summary>
    /// Marks that the last zoom step hit a hard limit, so the inner correction runs once after zoom
    /// stops.
    /// </summary>
    private bool			_wasRestricted;

    private SpringPosition _springForDistance;

	private const float TheLowestDelta = 0.5f;
	
	/// <summary>
	/// Largest change in finger spacing, in pixels, that still counts as a twist.
	/// </summary>
	private const float magnitudeThreshold = 20.0f;
	#endregion
}
