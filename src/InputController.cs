/*
 * Tracks the mouse over the game world each frame and turns the left and right buttons into small
 * state machines. Update casts a short ray from the UI camera and stops if it hits anything.
 * Otherwise it casts through the world camera, takes the hit with the lowest z, and skips the
 * frame if that hit is on the UI layer. From that hit it records points and objects and moves each
 * button through none, begin, stay or drag, and end or drag_end.
 */
using UnityEngine;

public class InputController : SceneSingleton<InputController> {

	public UIRoot uiRoot;
	public Camera camera;
	public UICamera uiCamera;
	public Camera uiCameraCameraComponent;

	public int rayHitCount;

	public enum InputState
	{
		none,begin,drag,stay,end,drag_end,
	}

	public InputState postLeftState;
	public InputState leftState;
	public InputState postRightState;
	public InputState rightState;

	public Vector3 currentHitPoint;
	
	public Vector3 leftBeginPoint;
	public Vector3 leftEndPoint;
	public Vector3 leftPostPoint;
	private Vector3 leftDeltaPoint;
	public Vector3 LeftDeltaPoint 
	{
		get
		{
			// Converts the world-space delta into UIRoot local units by dividing by the root's
			// scale; with scale 0.0025, a delta of 0.01 becomes 4.
			return leftDeltaPoint/uiRoot.transform.localScale.x;
		}
	}
	public Vector3 LeftDeltaPointInUIRoot
	{
		get
		{
			// Scales the delta by activeHeight/20 instead, so with activeHeight 720 a delta of
			// 0.01 becomes 0.36.
			return leftDeltaPoint * uiRoot.activeHeight/20;
		}
	}

	public Vector3 LocalLeftHitPoint
	{
		get
		{
			return leftEndPoint/uiRoot.transform.localScale.x;
		}
	}

	public Vector3 rightBeginPoint;
	public Vector3 rightEndPoint;
	public Vector3 rightPostPoint;
	private Vector3 rightDeltaPoint;

	public Vector3 CurrentHitPoint
	{
		get
		{
			return currentHitPoint/uiRoot.transform.localScale.x;
		}
	}

	// 어떤 오브젝트를 올려와 있느냐.
	[SerializeField]private GameObject leftHitGameObject;
	[SerializeField]private GameObject rightHitGameObject;

	[SerializeField]private GameObject currentHitGameObject;

	public GameObject LeftHitObject
	{
		get{return leftHitGameObject;}
	}

	public GameObject RightHitObject
	{
		get{return rightHitGameObject;}
	}

	public GameObject CurrentHitObject
	{
		get{return currentHitGameObject;}
	}

	private RaycastHit currentHit = new RaycastHit();

	public RaycastHit[] hits;

	void Awake(){
		uiCameraCameraComponent = uiCamera.GetComponent<Camera>();
	}

	void Update(){
		Ray uiRay = uiCameraCameraComponent.ScreenPointToRay(Input.mousePosition);
		RaycastHit uiHit = new RaycastHit();
		
		// A hit within 1 unit of the UI camera ends the frame early, leaving states, points and
		// hit objects as they were.
		if (Physics.Raycast(uiRay,out uiHit,1))
			return;

		Ray ray = camera.ScreenPointToRay(Input.mousePosition);
		hits = Physics.RaycastAll(ray,256);
		rayHitCount = hits.Length;
		currentHitGameObject = null;
		if (hits.Length > 0)
		{
			RaycastHit hit = GetCloseRaycastHit(hits);

			if (hit.collider.gameObject.layer == LayerMask.NameToLayer("UI"))
				return;

			currentHitPoint = hit.point;
			currentHit = hit;

			if (currentHit.collider != null)
				currentHitGameObject = currentHit.collider.gameObject;
			// end and drag_end last one frame: the next frame with a hit resets them to none
			// before the button is read, so the post state shows the release.
			if (leftState == InputState.end ||
			    leftState == InputState.drag_end ||
			    leftState == InputState.none)
			{
				ChangeState(ref postLeftState,ref leftState,InputState.none);
			}
			
			if (Input.GetMouseButtonDown(0))
			{
				ChangeState(ref postLeftState,ref leftState,InputState.begin);

				leftBeginPoint = hit.point;
				leftPostPoint = leftBeginPoint;
			}
			else if (Input.GetMouseButtonUp(0))
			{
				if (leftState == InputState.begin || leftState ==  InputState.stay)
				{
					ChangeState(ref postLeftState,ref leftState,InputState.end);
				}
				else if (leftState == InputState.drag)
				{
					ChangeState(ref postLeftState,ref leftState,InputState.drag_end);
				}
				
				leftEndPoint = hit.point;
			}
			else if (Input.GetMouseButton(0))
			{
				Vector3 curPoint = hit.point;

				if (leftState == InputState.begin ||leftState ==  InputState.stay)
				{
					// While in begin or stay, movement is measured from the press point, since
					// stay resets leftPostPoint to leftBeginPoint. Moving 0.004 per frame gives
					// 0.004, 0.008, then 0.012, which exceeds 0.01 and switches to drag on the
					// third frame.
					leftDeltaPoint = curPoint-leftPostPoint;
					
					if (leftDeltaPoint.magnitude > 0.01f)
					{
						ChangeState(ref postLeftState,ref leftState,InputState.drag);
						
						leftPostPoint = curPoint;
					}
					else
					{
						ChangeState(ref postLeftState,ref leftState,InputState.stay);
						
						leftDeltaPoint = Vector3.zero;
						leftPostPoint = leftBeginPoint;
					}
				}
				else if (leftState == InputState.drag)
				{	
					leftDeltaPoint = curPoint-leftPostPoint;
					ChangeState(ref postLeftState,ref leftState,InputState.drag);
						
					leftPostPoint = curPoint;
				}
			}
			
			if (rightState == InputState.end ||
			    rightState == InputState.drag_end ||
			    rightState == InputState.none)
			{
				ChangeState(ref postRightState,ref rightState,InputState.none);
			}
			
			if (Input.GetMouseButtonDown(1))
			{
				ChangeState(ref postRightState,ref rightState,InputState.begin);
				
				rightBeginPoint = hit.point;
				rightPostPoint = rightBeginPoint;
				
			}
			else if (Input.GetMouseButtonUp(1))
			{
				if (rightState == InputState.begin ||rightState ==  InputState.stay)
				{
					ChangeState(ref postRightState,ref rightState,InputState.end);
				}
				else if (rightState == InputState.drag)
				{
					ChangeState(ref postRightState,ref rightState,InputState.drag_end);
				}
				
				rightEndPoint = hit.point;
			}
			else if (Input.GetMouseButton(1))
			{
				Vector3 curPoint = hit.point;
				
				if (rightState == InputState.begin ||rightState ==  InputState.stay)
				{
					rightDeltaPoint = curPoint-rightPostPoint;

					if (rightDeltaPoint.magnitude > 0.01f)
					{
						ChangeState(ref postRightState,ref rightState,InputState.drag);
						
						rightPostPoint = curPoint;
						
					}
					else
					{
						ChangeState(ref postRightState,ref rightState,InputState.stay);
						rightDeltaPoint = Vector3.zero;
						rightPostPoint = rightBeginPoint;
					}
				}
				else if (rightState == InputState.drag)
				{
					rightDeltaPoint = curPoint-rightPostPoint;
					ChangeState(ref postRightState,ref rightState,InputState.drag);
						
					rightPostPoint = curPoint;
				}
			}

			// With the left button untouched this frame, the left hit object is cleared and the
			// state forced to none; the right branch below resets the state but keeps
			// rightHitGameObject.
			if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0)  || Input.GetMouseButtonUp(0))
			{
				leftHitGameObject = currentHitGameObject;
			}else
			{
				leftHitGameObject = null;
				ChangeState(ref postLeftState,ref leftState,InputState.none);
			}

			if (Input.GetMouseButtonDown(1) || Input.GetMouseButton(1) || Input.GetMouseButtonUp(1))
			{
				rightHitGameObject = currentHitGameObject;
			}else
			{
				ChangeState(ref postRightState,ref rightState,InputState.none);
			}
		}
		else
		{

			ChangeState(ref postLeftState,ref leftState,InputState.none);
			ChangeState(ref postRightState,ref rightState,InputState.none);

			rightHitGameObject = null;
			leftHitGameObject = null;
		}
	}

	/// <summary>
	/// Relies on leftState set by Update and is not called from this class. = zooms in by 0.5 down
	/// to a floor of 0.5, - zooms out without a limit, and a left drag while LeftHitObject is null
	/// pans the camera by the mouse movement in pixels times orthographicSize.
	/// </summary>
	public void EditorCameraControl ()
	{
		if (Input.GetKeyUp(KeyCode.Equals))
		{
			camera.orthographicSize -= 0.5f;
			if (camera.orthographicSize < 0.5f)
				camera.orthographicSize = 0.5f;
		}
		if (Input.GetKeyUp(KeyCode.Minus))
		{
			camera.orthographicSize += 0.5f;
		}

		if(leftState == InputState.begin)
		{
			mPosition = Input.mousePosition;
		}
		else if (leftState ==  InputState.drag)
		{
			Vector3 delta = mPosition - Input.mousePosition;
			if (LeftHitObject == null)
			{
				camera.transform.localPosition += delta * camera.orthographicSize;
			}
			mPosition = Input.mousePosition;
		}
	
	}

	private Vector3 mPosition = new Vector3();

	private RaycastHit GetCloseRaycastHit(RaycastHit[] hits)
	{
		// Picks the hit with the smallest point.z, not the nearest along the ray, so hits at z 5
		// and z 2 yield the z 2 hit. The array must not be empty, which Update ensures.
		RaycastHit result = hits[0];

		for (int i=1; i<hits.Length; i++)
		{
			if (result.point.z > hits[i].point.z)
			{
				result = hits[i];
			}
		}

		return result;
	}

	private void ChangeState(ref InputState postState, ref InputState state,InputState _state)
	{
		// The previous state is always overwritten, even when the new state equals the old one, so
		// postState is drag after two drag frames.
		postState = state;
		state = _state;
	}
		
	/// <summary>
	/// 마우스 왼쪽 버튼이 눌려 있는지 여부.
	/// </summary>
	/// <returns></returns>
	public static bool GetTouch()
	{
		bool touch = Input.GetMouseButton(0);

		return touch;
	}
}
