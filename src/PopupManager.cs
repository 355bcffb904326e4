/*
 * Keeps a stack of full popups, newest at index 0, and a map from each main popup to its sub
 * popups, and orders their move-in and move-out. Adding a popup moves the current one and its sub
 * popups out; the new one moves in only when PopupMovedOut runs for the old one, since by then it
 * sits at index 0. Popups report back through the manager's GameObject, set as their
 * messageReceiver, and leave the stack only in PopupCalledMoveOutForDestroy, after which
 * PopupMovedOut brings the next popup and its sub popups back in.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupManager : MonoBehaviour
{
	public PopupBase currentAppearedPopup;

	public OptionButton optButton;

	#region POPUP QUEUE

	/// <summary>
	/// Index 0 is the top: CurrentPopup reads it and AddPopupInQueue inserts there. Sub popups are
	/// never added here, which is how PopupCalledMoveOutForDestroy tells the two kinds apart.
	/// </summary>
	[SerializeField] public List<PopupBase> popupStack = new List<PopupBase>();

	[SerializeField] public Dictionary<PopupBase, List<PopupBase>> subPopupDict = new Dictionary<PopupBase, List<PopupBase>>();
	#endregion


	public PopupBase CurrentPopup
	{
		get
		{
			if (popupStack.Count > 0)
			{
				return popupStack[0];
			}

			return null;
		}
	}


	/// <summary>
	/// Found with FindObjectOfType on first access and then cached; OnDestroy clears the cache only
	/// when this instance is the cached one.
	/// </summary>
	public static PopupManager Instance
	{
		get
		{
			if (__instance == null)
			{
				__instance = FindObjectOfType(typeof(PopupManager)) as PopupManager;
			}
			return __instance;
		}
	}


	private bool backKeyActivated;

	protected static PopupManager __instance = null;


	void Awake()
	{
		backKeyActivated = false;
	}


	void OnDestroy()
	{
		if (__instance != null && __instance == this)
		{
			__instance = null;
		}
	}

	void Update()
	{

	}

	public void AddPopupInQueue(PopupBase newPopup)
	{
		if (popupStack.Contains(newPopup) == true)
		{
			return;
		}

		newPopup.messageReceiver = gameObject;

		PopupBase oldPopup = CurrentPopup;
		// Example: with stack [A], adding B moves A out, the stack becomes [B, A], and
		// PopupMovedOut(A) then calls B.MoveIn. With an empty stack nothing has to move out, so
		// the new popup moves in at once.
		if (oldPopup != null)
		{
			if (subPopupDict.ContainsKey(oldPopup) == true)
			{
				List<PopupBase> subPopupList = subPopupDict[oldPopup];
				for (int i = 0; i < subPopupList.Count; i++)
				{
					PopupBase subPopup = subPopupList[i];
					subPopup.MoveOutAuto();
				}
			}
			oldPopup.MoveOutAuto();
		}
		else
		{
			newPopup.MoveIn();
		}

		popupStack.Insert(0, newPopup);
	}

	public void RemovePopupInQueue()
	{
		RemovePopupInQueue(CurrentPopup);
	}

	/// <summary>
	/// Only starts the popup's move-out; its stack entry is removed later, in
	/// PopupCalledMoveOutForDestroy.
	/// </summary>
	public void RemovePopupInQueue(PopupBase _popup)
	{
		if (_popup == null)
		{
			return;
		}

		if (popupStack.Contains(_popup) == true)
		{
			_popup.MoveOut(true);
		}
	}

	public void AddSubPopup(PopupBase _subPopup, PopupBase _mainPopup)
	{
		_subPopup.messageReceiver = gameObject;
		_subPopup.MoveIn();

		List<PopupBase> subPopupList = GetSubPopup(_mainPopup);

		if (subPopupList == null)
		{
			subPopupList = new List<PopupBase>();
			subPopupList.Add(_subPopup);
			subPopupDict.Add(_mainPopup, subPopupList);
		}
		else
		{
			subPopupList.Add(_subPopup);
		}
	}

	public void RemoveSubPopupWithMainPopup(PopupBase _mainPopup)
	{
		if (subPopupDict.ContainsKey(_mainPopup) == true)
		{
			subPopupDict.Remove(_mainPopup);
		}
	}
	
	public void RemoveSubPopups(List<PopupBase> subPopupList)
	{
		if (subPopupList == null)
		{
			return;
		}

		// Iterates a copy, since each sub popup's move-out can come back through
		// PopupCalledMoveOutForDestroy and remove itself from the original list.
		List<PopupBase> popupArr = new List<PopupBase>(subPopupList);
		for (int i = 0; i < popupArr.Count; i++)
		{
			PopupBase subPopup = popupArr[i];
			subPopup.MoveOut(true);
		}
	}

	public virtual void PopupCalledMoveOutForDestroy(PopupBase _popup)
	{
		if (popupStack.Contains(_popup) == true)
		{
			if (_popup.mainPopup == null && subPopupDict.ContainsKey(_popup) == true)
			{
				RemoveSubPopups(subPopupDict[_popup]);
			}

			popupStack.Remove(_popup);
		}
		else
		{
			if (_popup.mainPopup != null)
			{
				List<PopupBase> subPopupList = GetSubPopup(_popup.mainPopup);
				subPopupList.Remove(_popup);
			}
		}
	}

	public virtual void PopupAppeared(PopupBase _popup)
	{
		if (_popup.IsSubPopup)
		{
			return;
		}

		currentAppearedPopup = _popup;
	}

	public virtual void PopupMovedOut(PopupBase _popup)
	{
        Debug.Log(_popup);
		if (currentAppearedPopup == _popup)
		{
			currentAppearedPopup = null;
		}

		if (_popup.IsSubPopup)
		{
			return;
		}

		if (CurrentPopup != null)
		{
			if (_popup.mainPopup == null)
			{
				if (subPopupDict.ContainsKey(CurrentPopup) == true)
				{
					List<PopupBase> subPopupList = subPopupDict[CurrentPopup];
					foreach (var subPopup in subPopupList)
					{
						subPopup.MoveIn();
					}
				}
				CurrentPopup.MoveIn();
			}
		}
	}

	protected virtual void PopupDestroyed(PopupBase _popup)
	{
		if(_popup.GetType() == typeof(GameStartPopup))
		{
			return;
		}
		
		if(_popup.GetType() == typeof(OptionTipPopup))
		{
			return;
		}
		
		PopupMovedOut(_popup);
	}

	private List<PopupBase> GetSubPopup(PopupBase _mainPopup)
	{
		if (_mainPopup == null)
		{
			return null;
		}

		if (subPopupDict.ContainsKey(_mainPopup) == false)
		{
			return null;
		}

		return subPopupDict[_mainPopup];
	}

	void backKeyClicked()
	{
	}
}
