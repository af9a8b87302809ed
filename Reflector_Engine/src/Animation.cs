/*
 * Plays a strip of frames from one row of a sprite sheet: columns FrameX through FrameX +
 * FrameCount - 1 on row FrameY, with FrameRectangle turning the current column into a source
 * rectangle. Play picks the starting frame and activates the strip. Update, called each tick, sums
 * Sys.Timer and steps one frame whenever the sum reaches FrameLength. At the end of the strip it
 * wraps, stops or reverses, depending on LoopAnimation and back-and-forth. Sync copies another
 * animation's frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Reflector_Engine
{
	public class Animation
	{
		private Texture2D texture;

		#region Fields
		private bool active;
		private bool loopAnimation;
		private bool finishedPlaying;
		/// <summary>
		/// Set by Play(true) on a strip without its own back-and-forth, so a backwards play reuses
		/// the reversing logic; BackAndForth reports it together with backAndForth.
		/// </summary>
		private bool artificialBackAndForth = false;

		private bool backAndForth;
		private bool loopBack;

		private byte frameX;
		private byte frameY;

		private float frameTimer;
		private float frameDelay;

		/// <summary>
		/// Absolute column on the sheet, not an offset from frameX, so a strip starting at column 2
		/// shows column 2 as its first frame.
		/// </summary>
		private int currentFrame;
		private int frameCount;

		private int frameWidth;
		private int frameHeight;

		private string nextAnimation;
		#endregion

		#region Properties
		public bool Active
		{
			get { return active; }
			set { active = value; }
		}

		public int FrameWidth
		{
			get { return frameWidth; }
			set { frameWidth = value; }
		}

		public int FrameHeight
		{
			get { return frameHeight; }
			set { frameHeight = value; }
		}

		public int ScaleWidth
		{
			get { return FrameWidth * 2; }
		}

		public int ScaleHeight
		{
			get { return FrameHeight * 2; }
		}

		public byte FrameX
		{
			get { return frameX; }
			set { frameX = value; }
		}

		public byte FrameY
		{
			get { return frameY; }
			set { frameY = value; }
		}

		public int CurrentFrame
		{
			get { return currentFrame; }
			set { currentFrame = value; }
		}

		public Texture2D Texture
		{
			get { return texture; }
			set { texture = value; }
		}

		public string NextAnimation
		{
			get { return nextAnimation; }
			set { nextAnimation = value; }
		}

		public bool LoopAnimation
		{
			get { return loopAnimation; }
			set { loopAnimation = value; }
		}

		public bool FinishedPlaying
		{
			get { return finishedPlaying; }
		}

		public int FrameCount
		{
			get { return frameCount; }
			set { frameCount = value; }
		}

		public float FrameLength
		{
			get { return frameDelay; }
			set { frameDelay = value; }
		}

		public Rectangle FrameRectangle
		{
			// Example: with 16 by 16 frames, currentFrame 3 and frameY 2, this is (48, 32, 16,
			// 16).
			get { return new Rectangle(currentFrame * frameWidth, frameY * frameHeight, frameWidth, frameHeight); }
		}

		public bool BackAndForth
		{
			get { return backAndForth || artificialBackAndForth; }
		}

		public bool LoopBack
		{
			get { return loopBack; }
			set { loopBack = value; }
		}
		#endregion

		#region Constructors
		public Animation(Texture2D texture, int frameWidth, int frameHeight, byte frameX, byte frameY, byte frameCount, bool backAndForth)
		{
			this.texture = texture;
			this.frameWidth = frameWidth;
			this.frameHeight = frameHeight;
			this.frameX = frameX;
			this.frameY = frameY;
			this.frameCount = frameCount;

			frameTimer = 0.0f;
			frameDelay = 0.05f;

			loopAnimation = true;
			finishedPlaying = false;

			this.backAndForth = backAndForth;
		}

		public Animation(Texture2D texture, int frameWidth, int frameHeight, byte frameX, byte frameY, byte frameCount)
			: this(texture, frameWidth, frameHeight, frameX, frameY, frameCount, false)
		{ }

		public Rectangle Frame(int frame)
		{
			return new Rectangle(frame * frameWidth, frameY * frameHeight, frameWidth, frameHeight);
		}
		#endregion

		public void Sync(Animation animation)
		{
			currentFrame = animation.currentFrame;
		}

		public void Play(bool backwards)
		{
			// A loop back left over from an earlier backwards play does not carry into this play.
			if (artificialBackAndForth) loopBack = false;
			artificialBackAndForth = false;
			if (!backwards)
				currentFrame = LoopBack ? FrameX + FrameCount - 1 : FrameX;
			else
				if (!backAndForth)
				{
					// Going backwards starts at the last frame with loopBack set, so Update counts
					// down to FrameX. The back-and-forth check at FrameX then turns it forward or,
					// when not looping, ends it.
					currentFrame = FrameX + FrameCount - 1;
					artificialBackAndForth = true;
					loopBack = true;
				}
			finishedPlaying = false;
			active = true;
		}

		public void Play()
		{
			Play(false);
		}

		public void Update(GameTime gameTime)
		{
			// Time keeps adding up while inactive, and resetting to zero below drops any amount
			// beyond frameDelay.
			frameTimer += Sys.Timer;

			if (frameTimer >= frameDelay)
			{
				if (active)
				{
					currentFrame += loopBack ? -1 : 1;
					if (currentFrame >= FrameX + FrameCount)
					{
						if (loopAnimation)
						{
							if (!BackAndForth)
								currentFrame = frameX;
							else
								if (!loopBack)
								{
									// Example with frameX 2 and frameCount 3: frames go 2, 3, 4,
									// then the step to 5 is pulled back to 4, so the looped order
									// is 2, 3, 4, 4, 3, 2, 3 and so on.
									loopBack = true;
									currentFrame--;
								}
						}
						else
							if (!BackAndForth)
							{
								finishedPlaying = true;
								active = false;
								currentFrame = FrameX + FrameCount - 1;
							}
							else
							{
								loopBack = true;
								currentFrame--;
							}
					}
					else
						if (BackAndForth && (loopBack && currentFrame == FrameX))
						{
							loopBack = false;
							if (!loopAnimation)
							{
								finishedPlaying = true;
								active = false;
							}
						}
				}

				frameTimer = 0f;
			}
			// Runs even right after a one-shot finishes in this same call, so a stopped animation
			// shows FrameX rather than the last frame set above.
			if (!active)
				currentFrame = frameX;
		}
	}
}
