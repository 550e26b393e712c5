using UnityEngine;

/// <summary>
/// While playing, steps its UI2DSprite through frames at framesPerSecond, forward to the last frame
/// and back to the first.
/// </summary>
[RequireComponent(typeof(UI2DSprite))]
public class NGUISpriteYoyoAnimator : MonoBehaviour
{
	public Sprite[] frames;
	public float framesPerSecond = 10;

	private UI2DSprite _sprite;
	private bool _playing;
	private int _frame;
	private int _step = 1;
	private float _frameTime;

	void Awake()
	{
		_sprite = GetComponent<UI2DSprite>();
	}

	public void Play()
	{
		_playing = true;
	}

	public void Pause()
	{
		_playing = false;
	}

	void Update()
	{
		if (!_playing || frames.Length < 2)
		{
			return;
		}

		_frameTime += Time.deltaTime;
		while (_frameTime >= 1f / framesPerSecond)
		{
			_frameTime -= 1f / framesPerSecond;
			if (_frame + _step < 0 || _frame + _step >= frames.Length)
			{
				_step = -_step;
			}
			_frame += _step;
			_sprite.sprite2D = frames[_frame];
		}
	}
}
