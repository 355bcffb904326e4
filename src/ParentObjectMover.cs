using UnityEngine;


public class ParentObjectMover : MonoBehaviour {

	private ParentObject pObject;

	public bool left;		//direction of bgSprite to move.

	public UISprite bgSprite;		//background object to move idependent of ParentObject.

	public float moveValue;		// positive to move the right direction.

	private	Vector3 initialPosition;		//start position
	private	Vector3 destPosition;			//destination position

	private Vector3 bgHidePosition;
	private Vector3 bgShowPosition;
	
	private bool	mIsMoving = false;
	public bool isMoving {
		get {
			return mIsMoving;
		}
	}
	
	private GameObject eventReceiver = null;	//message object to call when moving animation finished.
	private string callWhenFinished = null;		//callback method when moving animation finished.

	void Awake() {
		pObject = ParentObject.Find;
		if(pObject == null) {
			CGLog.Error("CANNOT FIND ParentObject");
		}
		else {
			resetPosition();
		}

		mIsMoving = false;
	}

	/// <summary>
	/// make sure that pObject is not null before this call!
	/// </summary>
	public void resetPosition() {

		//set Position.
		if(pObject == null) {
			CGLog.Error("CANNOT FIND ParentObject so cannot reset position");
		} 
		else 
		{
			// The destination is the start position plus moveValue. For example, a start x of 0
			// and moveValue 640 give 640.
			initialPosition = pObject.transform.localPosition;
			destPosition = initialPosition;
			destPosition.x += moveValue;

		}

		//set BG's Position.
		if(bgSprite == null) {
			CGLog.Error("LINK BGSprite");
		}
		else {
			// The background is parked at the window edge. With a window 1280 wide it sits at x =
			// -640 when left, or 640 otherwise. Its shown position is 50 units further inward.
			bgHidePosition = Utility.WindowSize;
			
			float per = left ? -0.5f : 0.5f;
			bgHidePosition.x *= per;
			bgHidePosition.y = 0;
			bgHidePosition.z = 0;
			bgSprite.transform.localPosition = bgHidePosition;
			
			bgShowPosition = bgHidePosition;	// show position travel 50 pixels from outside the window.
			float outerOffset = left ? 50f : -50f;
			bgShowPosition.x += outerOffset;
		}
	}

	/// <summary>
	/// Moves the pObject In.
	/// </summary>
	public void moveIn(GameObject _eventReceiver) {

		// moveBG must run before move. Both reject calls while mIsMoving is set, and move sets
		// that flag.
		moveBG(true);

		if(move(destPosition, _eventReceiver, "parentObjectMoveInEnded" ))
		{
			// The draggable map is notified only when a new move actually started.
			MapPlateDraggable draggableObject = FindObjectOfType(typeof (MapPlateDraggable)) as MapPlateDraggable;
			if(draggableObject != null) 
			{
				draggableObject.gameReady();
			}
		}
	}
	
	/// <summary>
	/// Moves the pObject Out.
	/// </summary>
	public void moveOut(GameObject _eventReceiver) {
		
		moveBG(false);

		if(move(initialPosition, _eventReceiver, "parentObjectMoveOutEnded"))
		{

			MapPlateDraggable draggableObject = FindObjectOfType(typeof (MapPlateDraggable)) as MapPlateDraggable;
			if(draggableObject != null)
			{
				draggableObject.gameResume();
			}
		}
	}

	/// <summary>
	/// Move the target object to the given destination and call the given method of the given object when finished.
	/// </summary>
	/// <returns><c>true</c> if the pObject moving started; otherwise, <c>false</c>.</returns>
	/// <param name="_dest">destination for moving</param>
	/// <param name="_eventReceiver">object which to call message.</param>
	/// <param name="_callWhenFinished">function name to call when moving finished.</param>
	private bool move(Vector3 _dest, GameObject _eventReceiver, string _callWhenFinished) 
	{
		// Only one move runs at a time. A rejected call leaves the stored callback of the running
		// move in place.
		if(mIsMoving == true) return false;

		//set variables.
		mIsMoving = true;
		
		eventReceiver = _eventReceiver;
		callWhenFinished = _callWhenFinished;
		
		//execute.
		TweenPosition tp	= TweenPosition.Begin(pObject.gameObject, 0.6f, _dest);
		tp.steeperCurves	= true;
		tp.method			= UITweener.Method.EaseInOut;
		// Completion goes through sendMessage, which clears the busy flag and then forwards the
		// stored callback name.
		tp.callWhenFinished = "sendMessage";
		tp.eventReceiver	= this.gameObject;
		
		return true;
	}


	/// <summary>
	/// move background.
	/// </summary>
	/// <returns><c>true</c>, moving started, <c>false</c> otherwise.</returns>
	/// <param name="_moveIn"><c>true</c> move to inside the window,  <c>false</c> move outside the window. </param>
	private bool moveBG(bool _moveIn) {
		if(mIsMoving == true) return false;
		if(bgSprite == null) return false;


		// Moving in slides the background 50 units into view from its parked spot at the window
		// edge.
		Vector3 destPos = _moveIn ? bgShowPosition : bgHidePosition;
		TweenPosition tp	= TweenPosition.Begin(bgSprite.gameObject, 0.4f, destPos);
		tp.steeperCurves	= true;
		tp.method			= _moveIn ? UITweener.Method.EaseOut : UITweener.Method.EaseIn;
		
		return true;
	}

	/// <summary>
	/// call stored method and set flags.
	/// </summary>
	private void sendMessage() 
	{
		// The flag is cleared before the callback is forwarded, so the receiver can start the next
		// move straight away.
		mIsMoving = false;
		
		if(eventReceiver != null) {
			eventReceiver.SendMessage(callWhenFinished);
		}
	}
}
