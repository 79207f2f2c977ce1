/*
 * Drives a draggable UI button whose icon sprite scales up while pressed, follows the touch point
 * while dragged, and tweens back to its rest position when the drag ends. Press and drag handlers
 * are meant to be called in the order OnPressItem, OnDragItemStart, OnDragItemUpdate,
 * OnDragItemEnd, and the drag handlers do nothing while AllowDragItem is false. The icon sprite is
 * either assigned or found lazily among child sprites. Assigning ItemData sets the icon's sprite
 * name from the data's style. The two data classes simply pair a name with a sprite name.
 */
using UnityEngine;

public class GameUIDragButton : MonoBehaviour {
	
	public UISprite iconSprite;
	private GameUIDragButtonData mButtonData = null;
	
	private Camera mUICamera = null;
	
	// Icon drag
	private Vector3 mIconOriginPosition;
	/// <summary>
	/// Set by OnDragItemStart and cleared by OnDragItemEnd or StopDrag; OnDragItemUpdate moves the
	/// icon only while this is true.
	/// </summary>
	private bool mIsDraging = false;
	private bool mDragIsBreaked = false;
	
	// Item control
	private bool mAllowDrag = true;
	
	public Vector3 normalScale = Vector3.one;
	public Vector3 selectedScale = Vector3.one * 1.2f;
	
	public bool   pixelSnap = true;
	
	void Start()
	{
		Init ();
	}
	
	void Update()
	{
	}
	
	protected virtual void Init()
	{
		if (mUICamera == null) {
			// Searches this object and its ancestors only if ObjectCamera did not assign a camera
			// before Start ran.
			mUICamera = gameObject.GetComponentInParent<Camera> ();
		}
		
		// Captured once at Start, so the icon must already be at its rest position then;
		// ResetDragIconPosition and StopDrag both return it to this point.
		mIconOriginPosition = IconSprite.transform.localPosition;
	}
	
	public virtual void OnPressItem(GameObject go, bool isPressed)
	{
		IconSprite.transform.localScale = isPressed ? selectedScale : normalScale;
	}
	
	public virtual void OnDragItemStart(GameObject go)
	{
		if (! mAllowDrag) {
			return;
		}
		
		mIsDraging = true;
		mDragIsBreaked = false;
	}
	
	public virtual void OnDragItemUpdate(GameObject go, Vector2 delta)
	{
		if (! mAllowDrag) {
			return;
		}
		
		if (! mIsDraging) {
			return;
		}
		
		// The Vector2 touch position of the current event becomes a Vector3 with z of 0 before
		// mapping through mUICamera.
		Vector3 screenPosition = UICamera.currentTouch.pos;
		IconSprite.transform.position = mUICamera.ScreenToWorldPoint (screenPosition);
	}
	
	public virtual void OnDragItemEnd(GameObject go)
	{
		if (! mAllowDrag) {
			return;
		}
		
		mIsDraging = false;
		mDragIsBreaked = false;
		
		ResetDragIconPosition ();
	}
	
	protected virtual void InitTarget()
	{
		UISprite[] uiSprites = gameObject.GetComponentsInChildren<UISprite> ();
		foreach (UISprite sprite in uiSprites) {
			string lowerName = sprite.name.ToLower ();
			// Keeps the first sprite whose name contains "icon" in any case, such as "ItemIcon";
			// the search also includes a sprite on this object itself.
			if (iconSprite == null &&
				(lowerName.Contains ("icon"))) {
				iconSprite = sprite;
			}
		}
	}
	
	public UISprite IconSprite{
		get { 
			// Searches only while no sprite is set, so later reads reuse the match; the result
			// stays null if no name matches.
			if (iconSprite == null) {
				InitTarget();
			}
			
			return iconSprite; 
		}
	}
	
	public UIAtlas ItemUiAtlas{
		get { return IconSprite.atlas; }
		set {
			if (IconSprite != null && IconSprite.atlas != value) {
				IconSprite.atlas = value;
			}
		}
	}
	
	public GameUIDragButtonData ItemData{
		get { return mButtonData; }
		set { 
			mButtonData = value;
			
			// The value must not be null, because its style data is read at once.
			GameUIDragButtonStyleData styleData = mButtonData.UIStyleData;
			IconSprite.spriteName =  styleData.itemSpriteName;
			
			if (pixelSnap) {
				IconSprite.MakePixelPerfect();
			}
		}
	}
	
	public Camera ObjectCamera{
		set { mUICamera = value; }
	}
	
	public bool  AllowDragItem{
		get { return mAllowDrag; }
		set { mAllowDrag = value; }
	}
	
	public bool  IsDragingItem{
		get { return mIsDraging; }
	}
	
	public bool  DragIsBreaked{
		get { return mDragIsBreaked;}
		set { 
			mDragIsBreaked = value;
			
			// Setting true ends the drag at once and snaps the icon back without a tween; setting
			// false only clears the flag.
			if (mDragIsBreaked) {
				StopDrag ();
			}
		}
	}
	
	public void UpdateDragIconPosition(Vector3 pLocalPosition)
	{
		IconSprite.transform.localPosition = pLocalPosition;
	}
	
	public void ResetDragIconPosition()
	{
		// Tweens over 0.3 seconds in the parent's local space, back to the position captured in
		// Init.
		iTween.MoveTo (IconSprite.gameObject, iTween.Hash ("position", mIconOriginPosition, "islocal", true, "time",0.3f));
	}
	
	private void StopDrag()
	{
		// When dragging is disallowed this leaves the state untouched, so DragIsBreaked can be
		// true while IsDragingItem is still true.
		if (! mAllowDrag) {
			return;
		}
		
		mIsDraging = false;
		
		UpdateDragIconPosition (mIconOriginPosition);
	}
	
}

public class GameUIDragButtonData{
	
	public string Name {get; private set;}
	public GameUIDragButtonStyleData UIStyleData {get; private set;}
	
	public GameUIDragButtonData(string pName, GameUIDragButtonStyleData pStyleData)
	{
		Name = pName;
		UIStyleData = pStyleData;
	}
}

public class GameUIDragButtonStyleData{
	
	public string itemSpriteName;
	public GameUIDragButtonStyleData(string pItemSpriteName)
	{
		itemSpriteName = pItemSpriteName;
	}
}
