/*
 * Turns mouse or touch input on 3D colliders into press, press-down, hold and focus events for
 * registered item groups. Each frame while the button is held and the pointer is not over UI, a
 * raycast finds the collider, the first register owning it becomes or is compared with
 * CurrentActive, and the hold timer and drag check decide which callback runs. Release then fires
 * hold end or press and resets all state. Setting IsEnabled to false skips Update entirely, which
 * CutsceneManager does while a cutscene runs.
 */
using System.Collections.Generic;  
using UnityEngine; 
using UnityEngine.EventSystems; 
using com.calnero.utils;
using com.calnero.quest; 

public class ItemInteractionManager: FluxCore.SingletonComponent<ItemInteractionManager> {	

	public System.Action<ItemInteractionData> interactionSignal;

	public System.Action OnGlobalPressed;
	public System.Action OnGlobalHoldStart;
	public System.Action OnGlobalHoldEnd;
	public System.Action OnGlobalHold;
	public System.Action OnGlobalFocusLost;
	public System.Action OnGlobalPressedDown;  

	List<InteractionItemRegister> interactionItemList = new List<InteractionItemRegister>();
	private InteractionItemRegister CurrentActive = null;

	private Camera _raycastCamera;

	bool _pressed;
	bool _holdStarted;
	bool _holdAborted;
	bool _mouseUpRequired;
	/// <summary>
	/// Seconds the pointer has stayed on CurrentActive; past 0.5 a hold begins.
	/// </summary>
	float _holdTime;

	bool _dragDetected;
	Vector3 _pastDragPosition = Vector3.zero;
	/// <summary>
	/// Per-frame cursor movement in pixels above which a frame counts as a drag; Init scales it by
	/// screen density.
	/// </summary>
	float _dragThreshold = 5f;
	float _dragDistanceOnHold;
	float _dragDistanceThreshold;

	bool isPointerOverUI;

	public bool IsEnabled = true;

	public void Init () {
		interactionItemList.Clear();
		CurrentActive = null;
		_raycastCamera = Camera.main;

		// Scales the threshold from a 160 dpi baseline and never lets it fall below the base
		// value: at 320 dpi it becomes 10 and the hold limit 20, and if Screen.dpi is 0 it stays
		// 5.
		_dragThreshold = Mathf.Max(_dragThreshold, (int)(_dragThreshold * Screen.dpi / 160f));
		_dragDistanceThreshold = _dragThreshold + 10;
	}

	void Update()
	{   
		if(IsEnabled == false) {
			return;
		}   

		if (_raycastCamera == null)return;  

		isPointerOverUI = ChecksPointerOverUnityUI(); 

		IItemVisualBase itemVisual = null;
		InteractionItemRegister interactionRegister = null;

		if(!isPointerOverUI && Input.GetMouseButton(0)) {
			// Once focus has moved to another register, nothing more happens until the button is
			// released.
			if (_mouseUpRequired) {
				return;
			}

			CheckDrag();  
			Collider currentCollider = null;

			RaycastHit hit;
			if(Physics.Raycast(_raycastCamera.ScreenPointToRay(Utils.GetCursorPos()), out hit)){
				if (hit.collider != null) {
					currentCollider = hit.collider;
				}
			}

			if (currentCollider != null) {
				// Registers are searched in registration order, and the first one owning the
				// collider wins.
				foreach (InteractionItemRegister register in interactionItemList) {
					itemVisual = register.GetColliderVisual3D(currentCollider);
					if (itemVisual != null) {
						interactionRegister = register;
						interactionRegister.lastActiveVisual = itemVisual;
						break;
					}
				}
			}

			// A press that starts on nothing leaves CurrentActive null, so this branch runs again
			// next frame and catches the item once the pointer reaches it.
			if (CurrentActive == null) {
				CurrentActive = interactionRegister;
				_holdTime = 0;

				if(CurrentActive != null && CurrentActive.OnPressedDown != null) {
					CurrentActive.OnPressedDown(itemVisual);
				}
			} else if (CurrentActive == interactionRegister) {
				if (!_holdAborted) {
					_holdTime += Time.deltaTime;

					// OnHoldStart fires once, on the first frame past 0.5 s; on every other frame,
					// including during a hold, OnPressedDown repeats.
					if(_holdTime > .5f && !_holdStarted) {
						_holdStarted = true;
						if(CurrentActive.OnHoldStart != null) {
							CurrentActive.OnHoldStart(CurrentActive.lastActiveVisual);
						}
					} else {
						if(CurrentActive.OnPressedDown != null) {
							CurrentActive.OnPressedDown(CurrentActive.lastActiveVisual);
						}
					}

					if(_holdStarted) {
						if (!_dragDetected) {
							if(CurrentActive.OnHold != null) {
								CurrentActive.OnHold(CurrentActive.lastActiveVisual);
							}
						} else {
							_holdStarted = false;
							_holdTime = 0;
							_holdAborted = true;
							_dragDistanceOnHold = 0;

							if(CurrentActive.OnHoldAborted != null) {
								CurrentActive.OnHoldAborted(CurrentActive.lastActiveVisual);
							}
						}
					}
				} 
			} else {

				// When the pointer moves to a different register or off all of them, the old one
				// gets hold end or focus lost with a null visual.
				if (_holdStarted) {
					if(CurrentActive.OnHoldEnd != null) {
						CurrentActive.OnHoldEnd(null);
					}
				} else {
					if(CurrentActive.OnFocusLost != null) {
						CurrentActive.OnFocusLost(null);
					}
				}

				_holdStarted = false;
				_holdTime = 0;
				_dragDistanceOnHold = 0;
				_mouseUpRequired = true;

				CurrentActive = interactionRegister;
			}                      
		}

		if(Input.GetMouseButtonUp(0))
		{ 
			if(CurrentActive != null) {
				if(_holdStarted && !_holdAborted) {
					if(CurrentActive.OnHoldEnd != null) {
						CurrentActive.OnHoldEnd(CurrentActive.lastActiveVisual);
					}
				} else {
					// A tap counts only if no hold was aborted, the pointer is not over UI and the
					// last drag check saw no drag.
					if(!_holdAborted && !isPointerOverUI && CurrentActive.OnPressed != null && !_dragDetected) {
						CurrentActive.OnPressed(CurrentActive.lastActiveVisual);
						if (interactionSignal != null) {
							interactionSignal(new ItemInteractionData {itemRegister = CurrentActive});
						}
					}
				}

				CurrentActive = null;
			}

			// This reset runs on every release, even with no active register, so the next press
			// starts clean.
			_holdStarted = false;
			_holdTime = 0;
			_holdAborted = false;
			_dragDetected = false;
			_mouseUpRequired = false;
			_dragDistanceOnHold = 0;
			_pastDragPosition = Vector3.zero;
		}
	}

	void CheckDrag () {
		// Vector3.zero marks that no sample is stored yet, so the first call only records the
		// position.
		if(_pastDragPosition == Vector3.zero) {
			_pastDragPosition = Utils.GetCursorPos();
		} else {
			var distance = Mathf.Abs(Vector3.Distance(Utils.GetCursorPos(), _pastDragPosition));
			_pastDragPosition = Utils.GetCursorPos();

			// The drag flag follows the latest frame's movement, so a slow frame clears it again.
			if (distance > _dragThreshold) {
				_dragDetected = true;
			} else {
				_dragDetected = false;
			}

			// During a hold small moves add up: with a limit of 15 and 4 pixels per frame, the
			// fourth frame reaches 16 and counts as a drag.
			if (_holdStarted) {
				_dragDistanceOnHold += distance;
				if (_dragDistanceOnHold > _dragDistanceThreshold) {
					_dragDetected = true;
				}
			}
		}

	}

	public void Register (InteractionItemRegister register) {
		if (!interactionItemList.Contains(register)) {
			interactionItemList.Add(register);
		}
	}

	public void UnRegister (GameObject registeredObject) {

	} 

	bool ChecksPointerOverUnityUI() {
		bool result = false;

		// With the standalone module, only touches that are not Canceled or Ended are checked by
		// finger id, so with no active touches the result is false; other modules use the default
		// pointer check.
		if (EventSystem.current.currentInputModule is StandaloneInputModule) 
		{
			for (int touchIndex = 0; touchIndex < Input.touchCount; touchIndex++)
			{
				Touch touch = Input.touches[touchIndex];
				if (touch.phase != TouchPhase.Canceled && touch.phase != TouchPhase.Ended && EventSystem.current.IsPointerOverGameObject(Input.touches[touchIndex].fingerId))
				{
					result = true;
					break;
				}
			}
		}
		else {
			result = EventSystem.current.IsPointerOverGameObject();
		}
		return result;
	}
}

public class ItemInteractionData {
	public InteractionItemRegister itemRegister;
}

public class InteractionItemRegister {

	public System.Action<IItemVisualBase> OnPressed;
	public System.Action<IItemVisualBase> OnHoldStart;
	public System.Action<IItemVisualBase> OnHoldEnd;
	public System.Action<IItemVisualBase> OnHoldAborted;
	public System.Action<IItemVisualBase> OnHold;
	public System.Action<IItemVisualBase> OnFocusLost;
	public System.Action<IItemVisualBase> OnPressedDown;

	public List<Renderer> ClickableSpriteList;
	public string name;
	public IItemVisualBase lastActiveVisual;

	private List<IItemVisualBase> itemList = new List<IItemVisualBase>();

	public MapItemVisualController mainController;

	public void AddItem(IItemVisualBase item)
	{
		if (!itemList.Contains(item)) {
			itemList.Add(item);
		}
	}

	public void AddItems(List<IItemVisualBase> itemList) {
		for (int i = 0; i < itemList.Count; i++) {
			AddItem(itemList[i]);
		}
	}

	public void RemoveItem(IItemVisualBase collider)
	{
		if(itemList.Contains(collider)) {
			itemList.Remove(collider);
		}
	}

	public void RemoveItems(List<IItemVisualBase> itemList) {
		for (int i = 0; i < itemList.Count; i++) {
			RemoveItem(itemList[i]);
		} 
	}

	/// <summary>
	/// Returns the first item that lists this collider, and only while the collider's object is
	/// active in the hierarchy; otherwise null.
	/// </summary>
	public IItemVisualBase GetColliderVisual3D (Collider collider) {
		for (int i = 0; i < itemList.Count; i++) {

			var colliderList = itemList[i].GetVisualColliders3D();
			if (colliderList.Contains(collider) && collider.gameObject.activeInHierarchy == true) {
				return itemList[i];
			}
		}

		return null;
	}
}
