/*
 * Shows outfit presets as a scrolling carousel driven by a float position. Initialize creates one
 * item per preset and sets the left and right extents from the collider width. Each frame, Update
 * moves position by dragging, by lerping to a target, by coasting on velocity or by snapping to an
 * integer. UpdateItems then places each item through the four curves and hides items outside the
 * window. The item nearest the center becomes CurrentItem, whose setter refreshes the UI and
 * raises SelectionChanged.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using static OutfitDatabase;

public class CharacterSlider : MonoBehaviour
{
	private float downPosition;
	private bool isDragging = false;
	
	private bool hasDraggingBegun = false;
	
	private float velocity = 0;
	
	public AnimationCurve ScaleCurve;
	public AnimationCurve RotationCurve;
	public AnimationCurve PositionCurve;
	public AnimationCurve ForwardCurve;
	
	public CharacterSelectionItem visualItemPrefab;
	
	public float cullMargin;
	
	private Vector3 leftPosition;
	private Vector3 rightPosition;
	private Vector3? offset = null;
	
	/// <summary>
	/// Raised when CurrentItem changes and whenever any item raises its own Changed event.
	/// </summary>
	public Action<CharacterSlider> SelectionChanged;
	
	/// <summary>
	/// Converts pixels to position units: 250 px of drag moves one item.
	/// </summary>
	private static float dragMultiplier = 0.004f;
	
	private Vector3 startPosition;
	private List<OutfitDatabase.OutfitPreset> outfits;
	private float delta = 1.0f;
	
	/// <summary>
	/// While set, Update lerps position toward this value and ignores velocity. Pressing and
	/// hitting the list bounds clear it.
	/// </summary>
	private float? target = null;
	private bool cyclic = false;
	List<CharacterSelectionItem> items = new List<CharacterSelectionItem>();
	
	private CharacterSelectionItem currentItem;
	public CharacterSelectionItem CurrentItem
	{
		get
		{
			return currentItem;
		}
		private set
		{
			// UpdateItems assigns CurrentItem every frame, so this early return keeps the event
			// from firing unless the item actually changed.
			if (currentItem == value)
				return;
			
			if (currentItem != null)
			{
				currentItem.UpdateUI(false);
			}
			currentItem = value;
			if (currentItem != null)
			{
				currentItem.UpdateUI(true);
			}
			
			OnSelectionChanged();
		}
	}
	
	private void OnSelectionChanged()
	{
		if (SelectionChanged != null)
			SelectionChanged(this);
	}
	
	void Awake()
	{
		Initialize ();
	}
	
	public void Initialize()
	{
		outfits = new List<OutfitPreset>(Director.OutfitDatabase.outfitPresets);
		
		RefreshItems();
		
		BoxCollider col = GetComponent<BoxCollider>();
		
		// For example, cullMargin 1 and a collider 4 wide give extents at x = -3 and x = +3.
		float margin = cullMargin + col.size.x * 0.5f;
		leftPosition = Vector3.left * margin;
		rightPosition = Vector3.right * margin;
	}
	
	void RefreshItems()
	{
		CreateItems ();
	}
	
	void CreateItems()
	{
		ClearItems ();
		
		foreach (OutfitPreset outfit in outfits)
		{
			CharacterSelectionItem item = (CharacterSelectionItem)Instantiate(visualItemPrefab);
			item.Changed += HandleItemSelectionChanged;
			item.Initialize(outfit);
			item.transform.parent = transform;
			NGUITools.SetLayer(item.gameObject, gameObject.layer);
			items.Add(item);
		}
		
		UpdateItems (position);
	}
	
	void ClearItems()
	{
		foreach (CharacterSelectionItem item in items)
		{
			// Unsubscribing before Destroy pairs with the subscription in CreateItems, so
			// recreated items are not handled twice.
			item.Changed -= HandleItemSelectionChanged;
			Destroy(item.gameObject);
		}
		items.Clear();
	}
	
	void HandleItemSelectionChanged (CharacterSelectionItem item)
	{
		OnSelectionChanged();
	}
	
	public float position;
	public float Position
	{
		get
		{
			return position;
		}
		set
		{
			if (position == value)
				return;
			
			position = value;
		}
	}
	private float WinCenter
	{
		get
		{
			// This is the middle index times delta, and integer division already truncates. For
			// example, 5 or 6 items both give 2.
			return Mathf.FloorToInt((items.Count-1)/2)*delta;
		}
	}
	
	void UpdateItems(float position)
	{
		float count = delta*items.Count;
		float winCenter = WinCenter;
		float twinSpacing = delta*2.25f;
		
		int onCount = 0;
		
		CharacterSelectionItem finalItem = null;
		
		for (int i = 0; i < items.Count; i++)
		{
			CharacterSelectionItem item = items[i];
			// Item i is centered when i*delta - position equals WinCenter. With 5 items, position
			// -2 centers item 0, 0 centers item 2 and 2 centers item 4.
			float distanceFromCenter = i * delta - position;
			
			if (cyclic)
			{
				while (distanceFromCenter < 0)
				{
					distanceFromCenter += count;
				}
				distanceFromCenter %= count;
			}
			
			item.name = i.ToString();
			
			// The window is ±2.25 items wide. With 5 items at position 0, item 3 gives (3-2)/2.25
			// ≈ 0.44, so it is active. Only an item within 0.5625 of the center becomes finalItem,
			// and if none is that close, CurrentItem becomes null.
			float animPosition = (distanceFromCenter - winCenter) / twinSpacing;
			bool active = animPosition > -1 && animPosition < 1;
			if (active)
				onCount++;
			item.gameObject.SetActive(active);
			if (Mathf.Abs(animPosition) < 0.25f)
			{
				finalItem = item;
			}
			
			if (item.gameObject.activeSelf)
			{
				// (v+1)/2 maps a curve value of -1 to leftPosition and 1 to rightPosition, while
				// the forward curve offsets z the same way.
				float pp = (PositionCurve.Evaluate(animPosition)+1.0f) * 0.5f;
				float fp = (ForwardCurve.Evaluate(animPosition)+1.0f) * 0.5f;
				Vector3 itemPosition = Vector3.Lerp(leftPosition, rightPosition, pp);
				itemPosition.z = leftPosition.z + fp;
				item.transform.localPosition = itemPosition;
				item.transform.localScale = new Vector3(1, 1, 1) * ScaleCurve.Evaluate(animPosition);
				
				Quaternion rotation = Quaternion.Euler(0, RotationCurve.Evaluate(animPosition),0);
				
				item.transform.localRotation = rotation;
			}
		}
		
		CurrentItem = finalItem;
	}
	
	void Update()
	{
		if (offset == null)
			offset = leftPosition - startPosition;
		
		if (!isDragging)
		{
			if (target != null)
			{
				// Eases toward target by a factor of 8*deltaTime each frame and never snaps
				// exactly.
				Position = Mathf.Lerp(Position, (float)target, 8 * Time.deltaTime);
			}
			else
			{
				// Under 0.2 the carousel settles on the nearest whole item. Otherwise it coasts,
				// and velocity decays by 0.95 per frame.
				if (Mathf.Abs(velocity) < 0.2f)
				{
					Position = Mathf.Lerp(Position, Mathf.RoundToInt(Position), 8 * Time.deltaTime);
				}
				else
				{
					Position += velocity * Time.deltaTime;
					velocity *= 0.95f;
				}
			}
			
			StayWithinList();
		}
		else
		{
			// A drag counts as begun once position moves more than 0.1 units (25 px) from where
			// the press started. OnReleaseAtPos uses this to tell taps from drags.
			if (!hasDraggingBegun)
				if (Mathf.Abs(downPosition-position) > 0.1f)
				hasDraggingBegun = true;
			
			// Keeps the last three per-frame drag deltas for the fling on release. The reset makes
			// frames without an OnDrag record zero.
			dragValues.Enqueue(lastDragVector);
			while (dragValues.Count > 3)
			{
				dragValues.Dequeue();
			}
			lastDragVector = Vector2.zero;
		}
		
		UpdateItems(position);
	}
	
	private void StayWithinList()
	{
		if (!cyclic)
		{
			// Outside [-WinCenter, Count-WinCenter-1], which is [-2, 2] for 5 items, position
			// moves halfway to the rounded bound each frame, and any target is dropped.
			if (position < - WinCenter)
			{
				position = Mathf.Lerp(position, Mathf.RoundToInt (-WinCenter), 0.5f);
				target = null;
			}
			else if (position > items.Count - WinCenter - 1)
			{
				position = Mathf.Lerp (position, Mathf.RoundToInt(items.Count - WinCenter - 1), 0.5f);
				target = null;
			}
		}
	}
	
	private void OnPress (bool pressed)
	{
		if (pressed)
		{
			downTouchPosition = UICamera.currentTouch.pos;
			downPosition = Position;
			
			dragValues.Clear();
			
			//We're starting drag
			velocity = 0;
			
			target = null;
			hasDraggingBegun = false;
		}
		else
		{
			// The fling speed is the mean queued delta divided by deltaTime, times dragMultiplier,
			// negated. A mean of -30 px at 1/60 s gives 7.2, which falls between 1.5 and 12, so
			// target becomes one step on and velocity is zeroed. Values from 12 up to the clamp of
			// 20 coast freely, and values under 1.5 snap.
			Vector2 meanVector = Vector2.zero;
			int count = dragValues.Count;
			if (count > 0)
			{
				while (dragValues.Count > 0)
					meanVector += dragValues.Dequeue();
				
				meanVector *= (1.0f/count);
				
				velocity = -(meanVector * (1.0f/Time.deltaTime)).x * dragMultiplier;
				
				if (velocity < -20)
					velocity = -20;
				else if (velocity > 20)
					velocity = 20;
				
				if (Mathf.Abs (velocity) > 1.5f)
				{
					if (Mathf.Abs(velocity) < 12)
					{
						float roundedPosition = Mathf.RoundToInt(Position);
						target = velocity < 0 ? roundedPosition - 1 : roundedPosition + 1;
						velocity = 0;
					}
				}
				else
				{
					velocity = 0;
				}
			}
			else
			{
				velocity = 0;
			}
		}
		
		isDragging = pressed;
	}
	
	private Vector2 downTouchPosition;
	
	private Queue<Vector2> dragValues = new Queue<Vector2>();
	private Vector2 lastDragVector;
	
	private void OnDrag(Vector2 vector)
	{
		// Uses the total delta since the press rather than summing per-frame vectors, so position
		// tracks the finger exactly.
		Position = downPosition - UICamera.currentTouch.totalDelta.x * dragMultiplier;
		lastDragVector = vector;
	}
	
	/// <summary>
	/// When no drag began, the ray goes past this slider's own object and sends OnClick to whatever
	/// lies behind it, so taps reach the items.
	/// </summary>
	private void OnReleaseAtPos(Vector2 pos)
	{
		if (!hasDraggingBegun)
		{
			UICamera cam = UICamera.FindCameraForLayer(gameObject.layer);
			Ray ray = (cam.camera).ScreenPointToRay(pos);
			RaycastHit hit;
			if (cam.RaycastPastObject(ray, gameObject, out hit))
			{
				hit.collider.gameObject.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
			}
		}
		hasDraggingBegun = false;
	}
	
	public void SelectItem(OutfitPreset outfit)
	{
		for (int i = 0; i < items.Count; i++)
		{
			CharacterSelectionItem item = items[i];
			item.UpdateUI (item.Outfit == outfit);
			if (item.Outfit == outfit)
			{
				velocity = 0;
				isDragging = false;
				target = null;
				// This is the inverse of the centering rule in UpdateItems, so item i lands in the
				// center.
				Position = i*delta - WinCenter;
				return;
			}
		}
	}
	
	private void Move(int delta)
	{
		// Steps one item from the nearest whole position, so repeated clicks during an ease do not
		// build up fractions.
		target = Mathf.RoundToInt(Position) + delta;
		velocity = 0;
	}
	
	private void LeftClicked(UIEvent e)
	{
		Move (-1);
	}
	
	private void RightClicked(UIEvent e)
	{
		Move (1);
	}
	
	private void UpdateButtonClicked(UIEvent e)
	{
	}
}
