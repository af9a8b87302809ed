/*
 * A reflector holds a tile and one of four rotations, with a looping animation and a one-shot
 * flash animation for each rotation, both keyed by Rotation. TurnLeft and TurnRight step the
 * rotation around a four-step cycle. Impact starts the flash for the current rotation and plays a
 * sound. Update advances, and Draw renders, only the pair of animations belonging to the current
 * rotation, with the flash drawn over the base frame in the same tile rectangle.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Reflector_Engine
{
    public  class Reflector : GameObject
    {
        private Rotation rotation;
        /// <summary>
        /// The rotations map to rows 0 to 3 in the Reflector texture, in the order DiagonalLeft,
        /// Vertical, DiagonalRight and Horizontal.
        /// </summary>
        private Dictionary<Rotation, Animation> animations;
        /// <summary>
        /// These use the same arguments as the base set except the fourth, which is 4 instead of 0.
        /// </summary>
        private Dictionary<Rotation, Animation> flashAnimations;

        public Rotation Rotation { get { return rotation; } }

        public Reflector(Point tile)
        {
            this.tile = tile;

            // Every reflector starts as DiagonalRight.
            rotation = Rotation.DiagonalRight;

            animations = new Dictionary<Rotation, Animation>();
            animations.Add(Rotation.DiagonalLeft, new Animation(Sys.Game["Reflector"], 16, 16, 0, 0, 4, true));
            animations.Add(Rotation.Vertical, new Animation(Sys.Game["Reflector"], 16, 16, 0, 1, 4, true));
            animations.Add(Rotation.DiagonalRight, new Animation(Sys.Game["Reflector"], 16, 16, 0, 2, 4, true));
            animations.Add(Rotation.Horizontal, new Animation(Sys.Game["Reflector"], 16, 16, 0, 3, 4, true));

            // All base animations loop at 0.1 seconds per frame and start playing at once, so each
            // one keeps its own frame position when the rotation changes.
            foreach (Animation animation in animations.Values)
            {
                animation.FrameLength = 0.1f;
                animation.LoopAnimation = true;
                animation.Play();
            }

            flashAnimations = new Dictionary<Rotation, Animation>();
            flashAnimations.Add(Rotation.DiagonalLeft, new Animation(Sys.Game["Reflector"], 16, 16, 4, 0, 4, true));
            flashAnimations.Add(Rotation.Vertical, new Animation(Sys.Game["Reflector"], 16, 16, 4, 1, 4, true));
            flashAnimations.Add(Rotation.DiagonalRight, new Animation(Sys.Game["Reflector"], 16, 16, 4, 2, 4, true));
            flashAnimations.Add(Rotation.Horizontal, new Animation(Sys.Game["Reflector"], 16, 16, 4, 3, 4, true));

            // The flash animations run at twice the speed, 0.05 seconds per frame, and play once.
            // They are not started here; only Impact plays them.
            foreach (Animation animation in flashAnimations.Values)
            {
                animation.FrameLength = 0.05f;
                animation.LoopAnimation = false;
            }
        }

        /// <summary>
        /// Steps back through the cycle. From DiagonalRight, repeated calls give Vertical, then
        /// DiagonalLeft, then Horizontal, then DiagonalRight again. An unlisted value is left
        /// unchanged.
        /// </summary>
        public void TurnLeft()
        {
            switch (rotation)
            {
                case Rotation.DiagonalLeft:
                    rotation = Rotation.Horizontal;
                    break;
                case Rotation.Vertical:
                    rotation = Rotation.DiagonalLeft;
                    break;
                case Rotation.DiagonalRight:
                    rotation = Rotation.Vertical;
                    break;
                case Rotation.Horizontal:
                    rotation = Rotation.DiagonalRight;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// This is the reverse of TurnLeft, so one TurnLeft followed by one TurnRight restores the
        /// rotation.
        /// </summary>
        public void TurnRight()
        {
            switch (rotation)
            {
                case Rotation.DiagonalLeft:
                    rotation = Rotation.Vertical;
                    break;
                case Rotation.Vertical:
                    rotation = Rotation.DiagonalRight;
                    break;
                case Rotation.DiagonalRight:
                    rotation = Rotation.Horizontal;
                    break;
                case Rotation.Horizontal:
                    rotation = Rotation.DiagonalLeft;
                    break;
                default:
                    break;
            }
        }

        public void Impact()
        {
            // Only the flash for the current rotation is played. If the reflector turns mid-flash,
            // Draw switches to the new rotation's flash, and the one already started is no longer
            // shown.
            flashAnimations[rotation].Play();

            Audio.PlayReflector();
        }

        public void Update(GameTime gameTime)
        {
            // The animations for the other rotations are not updated, so they stay frozen until
            // their rotation is selected again.
            animations[rotation].Update(gameTime);
            flashAnimations[rotation].Update(gameTime);
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            // Both layers share layer depth 0.8875, below the barrier's 0.95, and the same tile
            // rectangle.
            spriteBatch.Draw(animations[rotation].Texture, Camera.WorldToScreen(new Rectangle(tile.X * Map.TileWidth, tile.Y * Map.TileHeight, Map.TileWidth, Map.TileHeight)), animations[rotation].FrameRectangle, Color.White, 0.8875f);
            spriteBatch.Draw(flashAnimations[rotation].Texture, Camera.WorldToScreen(new Rectangle(tile.X * Map.TileWidth, tile.Y * Map.TileHeight, Map.TileWidth, Map.TileHeight)), flashAnimations[rotation].FrameRectangle, Color.White, 0.8875f);
        }
    }
}
