/*
 * Scrolls a RawImage texture vertically by moving its uvRect every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class TileOffsetAnimator_Raw : MonoBehaviour {

	[SerializeField]
	int direction;

	RawImage image;

	[SerializeField]
	float speed;

	[SerializeField]
	int internalDirection;

	Rect initialRect;

	void Update() {
		// Depends on image being set by Initialize; the offset grows by speed per second, so 0.7
		// moves it 0.7 UV units each second.
		float newOffsetY = image.uvRect.y + Time.deltaTime * speed;

		image.uvRect = new Rect( new Vector2( image.uvRect.x, newOffsetY ), image.uvRect.size );
	}

	public void Initialize( int internalDirection, float speed) {
		this.internalDirection = internalDirection;
		this.speed = speed;

		direction = 1;

		image = GetComponent<RawImage>();

		initialRect = image.uvRect;
	}

	public void SetDirection( bool isForward ) {

		direction = isForward ? 1 : -1;

		// Puts the position back to its initial value and sets height = h * internalDirection *
		// direction. With -1 from LinkView and h = 1, forward gives -1 and backward gives 1.
		image.uvRect = new Rect(initialRect.position, new Vector2(initialRect.width, initialRect.height * internalDirection * direction));

	}
}
