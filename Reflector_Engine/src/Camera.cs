using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Reflector_Engine
{
    /// <summary>
    /// Class to facilitate the movement of a camera around the game
    /// </summary>
    public static class Camera
    {
        // Private variables
        static Vector2 position;
        static Rectangle worldRectangle;
        static Vector2 viewPortSize;
        static int originalWidth;
        static int originalHeight;

        static float currentZoom;

        // Public properties
        public static Vector2 Position
        {
            get
            {
                return position;
            }
            set
            {
                // Only in editor mode is the position clamped so the view stays inside the world
                // rectangle; in play mode any value is kept. Clamping uses the current viewport
                // size, so zoom before moving or the old size limits the range.
                position = Map.EditorMode == true ? new Vector2(MathHelper.Clamp(value.X, worldRectangle.X, worldRectangle.Width - ViewPortWidth),
                    MathHelper.Clamp(value.Y, worldRectangle.Y, worldRectangle.Height - ViewPortHeight)) : value;
            }
        }

        public static Rectangle WorldRectangle
        {
            get
            {
                return worldRectangle;
            }
            set
            {
                worldRectangle = value;
            }
        }

        public static int ViewPortWidth
        {
            get
            {
                return (int)viewPortSize.X;
            }
            set
            {
                viewPortSize.X = value;
            }
        }

        public static int ViewPortHeight
        {
            get
            {
                return (int)viewPortSize.Y;
            }
            set
            {
                viewPortSize.Y = value;
            }
        }

        public static Rectangle ViewPort
        {
            get
            {
                // Position is truncated to integers, so visibility tests work on whole pixels.
                return new Rectangle((int)Position.X, (int)Position.Y, ViewPortWidth, ViewPortHeight);
            }
        }

        public static int OriginalWidth
        {
            get
            {
                return originalWidth;
            }
            set
            {
                originalWidth = value;
            }
        }

        public static int OriginalHeight
        {
            get
            {
                return originalHeight;
            }
            set
            {
                originalHeight = value;
            }
        }

        public static float CurrentZoom
        {
            get
            {
                return currentZoom;
            }
            set
            {
                // Every zoom assignment is limited to 25% to 200%, which also keeps the divisions
                // in Zoom and LookAt away from zero.
                currentZoom = MathHelper.Clamp(value, 0.25f, 2.0f);
            }
        }

        public static float ZoomPercentage
        {
            get
            {
                return currentZoom * 100;
            }
        }

        /// <summary>
        /// Initializes the camera class
        /// </summary>
        /// <param name="width">The game window pixel width</param>
        /// <param name="height">The game window pixel height</param>
        public static void Initialize(int width, int height)
        {
            Camera.currentZoom = 1.0f;
            Camera.originalWidth = width;
            Camera.originalHeight = height;
            Camera.position = Vector2.Zero;
            // The viewport starts at the full window size, matching a zoom of 1.0.
            Camera.viewPortSize = new Vector2(originalWidth, originalHeight);

        }

        /// <summary>
        /// Initializes the camera class using hard coded values
        /// </summary>
        public static void Initialize()
        {
            // Falls back to a 1280x720 window when no size is given.
            Camera.Initialize(1280, 720);
        }
        public static void ResetWorldRectangle()
        {
            // The viewport covers the window size divided by the current zoom, as Zoom sets it.
            viewPortSize = new Vector2((float)Math.Ceiling(originalWidth / currentZoom), (float)Math.Ceiling(originalHeight / currentZoom));
            // The world rectangle always starts at the origin and takes the map's pixel size,
            // which is what editor clamping uses as its bounds.
            Camera.WorldRectangle = new Rectangle(0,0, Map.PixelWidth, Map.PixelHeight);
        }

        /// <summary>
        /// Zooms the camera to match a specified percentage
        /// </summary>
        /// <param name="percentage">The resulting percentage to zoom in or out by</param>
        public static void Zoom(float percentage)
        {
            // Callers pass a percentage such as 150; it is turned into a factor of 1.5 here and
            // then clamped by CurrentZoom to 0.25 to 2.0.
            percentage /= 100;
            Camera.CurrentZoom = percentage;
            // The viewport covers the window size divided by zoom: at 50% a 1280 wide window shows
            // 2560 world pixels, at 200% it shows 640. Ceiling keeps a fractional edge from being
            // cut off.
            ViewPortWidth = (int)Math.Ceiling(Camera.OriginalWidth / Camera.CurrentZoom);
            ViewPortHeight = (int)Math.Ceiling(Camera.OriginalHeight / Camera.CurrentZoom);
        }

        /// <summary>
        /// Moves the camera's position to the desired position
        /// </summary>
        /// <param name="offset">The offset we wish to move the camera by</param>
        public static void Move(Vector2 offset)
        {
            // Going through the property means moves are clamped in editor mode too.
            Camera.Position += offset;
        }

        /// <summary>
        /// Checks if a certain object is visible by the camera
        /// </summary>
        /// <param name="bounds">Bounds of the object we are trying to see if is visible or not</param>
        /// <returns>True if the object is visible</returns>
        public static bool ObjectIsVisible(Rectangle bounds)
        {
            return Camera.ViewPort.Intersects(bounds);
        }

        /// <summary>
        /// Checks if a certain object is visible by the camera with a horizontal and vertical offset, to truely make sure it checks objects off screen
        /// </summary>
        /// <param name="bounds">The bounds of the object we are trying to determine if is off screen or not</param>
        /// <param name="horizontal">Allows for a horizontal offset</param>
        /// <param name="vertical">Allows for a vertical offset</param>
        public static bool ObjectIsVisible(Rectangle bounds, int horizontal, int vertical)
        {
            // Inflate grows the rectangle by the offset on each side, so objects within that
            // margin outside the view still count as visible.
            bounds.Inflate(horizontal, vertical);
            return ObjectIsVisible(bounds);
        }
        /// <summary>
        /// Converts a world position to screen position
        /// </summary>
        /// <param name="worldLocation">The world location</param>
        /// <returns>The resulting screen location</returns>
        public static Vector2 WorldToScreen(Vector2 worldLocation)
        {
            // Only the position is subtracted; zoom is not applied here and comes from the view
            // matrix instead.
            return worldLocation - position;
        }

        /// <summary>
        /// Converst a world rectangle to a screen rectangle
        /// </summary>
        /// <param name="worldRectangle">The world rectangle to convert</param>
        /// <returns>The resulting screen rectangle</returns>
        public static Rectangle WorldToScreen(Rectangle worldRectangle)
        {
            // Position is truncated to whole pixels, so a fractional camera position can differ by
            // one pixel from the Vector2 version.
            return new Rectangle(worldRectangle.Left - (int)position.X, worldRectangle.Top - (int)position.Y, worldRectangle.Width, worldRectangle.Height);
        }

        /// <summary>
        /// Converts a screen location to a world location
        /// </summary>
        /// <param name="screenlocation">The screen location to convert</param>
        /// <returns>The resulting world location (What we use for the rest of the game)</returns>
        public static Vector2 ScreenToWorld(Vector2 screenlocation)
        {
            return screenlocation + position;
        }

        /// <summary>
        /// Converts a screen rectangle to a world rectangle
        /// </summary>
        /// <param name="screenRectangle">The screen rectangle to convert</param>
        /// <returns>The resulting world rectangle (What we use for the rest of the game)</returns>
        public static Rectangle ScreenToWorld(Rectangle screenRectangle)
        {
            return new Rectangle(screenRectangle.Left + (int)position.X, screenRectangle.Top + (int)position.Y, screenRectangle.Width, screenRectangle.Height);
        }

        /// <summary>
        /// A camera command that moves the camera to look at a certain position located in th game world
        /// </summary>
        /// <param name="position">A position in the world we wish to look at</param>
        public static void LookAt(Vector2 position)
        {
            // Subtracting half the zoomed window size centres the given point; at 200% on 1280x720
            // that is (320, 180). The result still goes through the Position clamp.
            Camera.Position = position - new Vector2(originalWidth / 2 / currentZoom, originalHeight / 2 / currentZoom);
        }

        /// <summary>
        /// Creates our view matrix used for the entire camera system
        /// </summary>
        /// <param name="device">The graphicsd evice from the game</param>
        /// <returns>The view matrix for the camera</returns>
        public static Matrix ViewMatrix(GraphicsDevice device)
        {
            // The scale is the back buffer to original size ratio times zoom, rounded up to one
            // decimal place. For example 1920 / 1280 * 1.0 = 1.5 stays 1.5, while 1.23 becomes
            // 1.3.
            float x = device.PresentationParameters.BackBufferWidth / (float)OriginalWidth * Camera.CurrentZoom * 10;
            float y = device.PresentationParameters.BackBufferHeight / (float)OriginalHeight * Camera.CurrentZoom * 10;

            x = (float)Math.Ceiling(x);
            x /= 10;

            y = (float)Math.Ceiling(y);
            y /= 10;

            // The Z scale is zero, so depth is flattened; the matrix holds only scaling, while the
            // camera offset is applied separately through WorldToScreen.
            return Matrix.CreateScale(new Vector3(x, y, 0));
        }
    }
}
