/*
 * Horizontal slider whose thumb moves between LeftBound and RightBound and maps linearly to a
 * value between Min and Max. Each frame, Update moves the thumb from the gamepad stick, the
 * Horizontal axis, held arrow clicks or a thumb drag. Every move is followed by SetValue, which
 * recomputes the value and raises ValueChanged. Setting Value places the thumb and raises the
 * event the same way.
 */
using UnityEngine;

public class Slider : MonoBehaviour
{
	public Camera MenuCamera;

	public tk2dSprite LeftArrow;

	public tk2dSprite RightArrow;

	public tk2dSlicedSprite Bar;

	public tk2dSprite Thumb;

	public Transform LeftBound;

	public Transform RightBound;

	public Transform ThumbTransform;

	public Color ArrowNormalColor;

	public Color ArrowHoverColor;

	public Color ThumbNormalColor;

	public Color ThumbHoverColor;

	public float Min = 0.5f;

	public float Max = 1.5f;

	public float speed = 1f;

	private float value;

	public event Slider.ValueChangedDelegate ValueChanged;

	public float Value
	{
		get
		{
			return this.value;
		}
		set
		{
			// With Min 0.5 and Max 1.5, a value of 1 gives a fraction of 0.5 and puts the thumb
			// halfway between the bounds.
			float fraction = Mathf.Abs(value - this.Min) / Mathf.Abs(this.Max - this.Min);
			this.ThumbTransform.position = new Vector3(this.LeftBound.position.x + fraction * (this.RightBound.position.x - this.LeftBound.position.x), this.ThumbTransform.position.y, this.ThumbTransform.position.z);
			this.SetValue();
		}
	}

	private float prevTime;

	private void Start()
	{
		this.prevTime = -1f;
	}

	private void Update()
	{
		// A negative prevTime marks the first frame, which gets a delta of zero;
		// realtimeSinceStartup keeps movement going when the time scale is zero.
		if (this.prevTime < 0f)
		{
			this.prevTime = Time.realtimeSinceStartup;
		}
		float deltaTime = Time.realtimeSinceStartup - this.prevTime;
		this.prevTime = Time.realtimeSinceStartup;
		if (input_manager.PreferredControlMode == DMInputControlMode.GamePad)
		{
			Vector2 move = new Vector2(input_manager.GamePad.Move.x, input_manager.GamePad.Move.y);
			float x = move.x;
			// Past the 0.1 dead zone only the stick's sign is used, so speed does not depend on
			// how far it is pushed.
			if (Mathf.Abs(x) > 0.1f)
			{
				this.MoveThumb(x, deltaTime);
				this.SetValue();
			}
		}
		if (input_manager.PreferredControlMode == DMInputControlMode.KBMouse)
		{
			float axisRaw = cInput.GetAxisRaw("Horizontal");
			if (Mathf.Abs(axisRaw) > 0.1f)
			{
				this.MoveThumb(axisRaw, deltaTime);
				this.SetValue();
			}
			// A drag started on the thumb adds each frame's mouse x delta until the left button is
			// released, even after the pointer leaves the thumb.
			if (this.movingThumbWithMouse)
			{
				if (Input.GetMouseButtonUp(0))
				{
					this.movingThumbWithMouse = false;
				}
				else
				{
					Vector3 vector = Mouse.GetMousePosition() - this.prevMouse;
					if (Mathf.Abs(vector.x) > 0.1f)
					{
						this.MoveThumb(vector.x);
						this.SetValue();
					}
				}
			}
			Ray ray = this.MenuCamera.ScreenPointToRay(Mouse.GetMousePosition());
			// Colors and cursor are reset every frame, and only what the raycast hits is
			// highlighted again.
			this.LeftArrow.color = this.ArrowNormalColor;
			this.RightArrow.color = this.ArrowNormalColor;
			this.Thumb.color = this.ThumbNormalColor;
			Mouse.Cursor = MouseCursors.AimOpen;
			RaycastHit raycastHit;
			if (Physics.Raycast(ray, out raycastHit, float.PositiveInfinity, 536870912))
			{
				bool mouseButton = Input.GetMouseButton(0);
				if (raycastHit.collider.gameObject == this.LeftArrow.gameObject)
				{
					this.LeftArrow.color = this.ArrowHoverColor;
					Mouse.Cursor = MouseCursors.InteractOn;
					if (mouseButton)
					{
						this.MoveThumb(-1f, deltaTime);
						this.SetValue();
					}
				}
				if (raycastHit.collider.gameObject == this.RightArrow.gameObject)
				{
					this.RightArrow.color = this.ArrowHoverColor;
					Mouse.Cursor = MouseCursors.InteractOn;
					if (mouseButton)
					{
						this.MoveThumb(1f, deltaTime);
						this.SetValue();
					}
				}
				if (raycastHit.collider.gameObject == this.Thumb.gameObject)
				{
					this.Thumb.color = this.ThumbHoverColor;
					Mouse.Cursor = MouseCursors.InteractOn;
					// A press on the thumb starts the drag and applies any movement since the last
					// frame right away.
					if (mouseButton && !this.movingThumbWithMouse)
					{
						this.movingThumbWithMouse = true;
						Vector3 mouseDelta = Mouse.GetMousePosition() - this.prevMouse;
						if (Mathf.Abs(mouseDelta.x) > 0.1f)
						{
							this.MoveThumb(mouseDelta.x);
							this.SetValue();
						}
					}
				}
			}
		}
		// Recorded every frame in any mode, so a drag measures movement from the previous frame.
		this.prevMouse = Mouse.GetMousePosition();
	}

	private void MoveThumb(float dir)
	{
		float thumbX = this.ThumbTransform.position.x + dir;
		this.ThumbTransform.position = new Vector3(Mathf.Clamp(thumbX, this.LeftBound.position.x, this.RightBound.position.x), this.ThumbTransform.position.y, this.ThumbTransform.position.z);
	}

	private void MoveThumb(float dir, float deltaTime)
	{
		// Moves speed world units per second; 1 unit at 60 frames per second is about 0.017 per
		// frame, clamped to the bounds.
		float thumbX = this.ThumbTransform.position.x + Mathf.Sign(dir) * this.speed * deltaTime;
		this.ThumbTransform.position = new Vector3(Mathf.Clamp(thumbX, this.LeftBound.position.x, this.RightBound.position.x), this.ThumbTransform.position.y, this.ThumbTransform.position.z);
	}

	private void SetValue()
	{
		float fraction = Mathf.Abs(this.ThumbTransform.position.x - this.LeftBound.position.x) / Mathf.Abs(this.RightBound.position.x - this.LeftBound.position.x);
		this.value = this.Min + fraction * (this.Max - this.Min);
		if (this.ValueChanged != null)
		{
			this.ValueChanged(this.value);
		}
	}

	private Vector3 prevMouse;

	private bool movingThumbWithMouse;

	public delegate void ValueChangedDelegate(float value);
}
