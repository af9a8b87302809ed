using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Reflector_Engine
{
    /// <summary>
    /// Keeps this and the last frame's keyboard and gamepad state of the controlling player.
    /// </summary>
    public static class Input
    {
        public static PlayerIndex ControllingPlayer = PlayerIndex.One;

        private static KeyboardState keyboard, lastKeyboard;
        private static GamePadState gamePad, lastGamePad;

        public static void Update()
        {
            lastKeyboard = keyboard; keyboard = Keyboard.GetState();
            lastGamePad = gamePad; gamePad = GamePad.GetState(ControllingPlayer);
        }

        /// <summary>
        /// True on the frame the key or the button has just gone down.
        /// </summary>
        public static bool Pressed(Keys key, Buttons button)
        {
            return (keyboard.IsKeyDown(key) && lastKeyboard.IsKeyUp(key)) || (gamePad.IsButtonDown(button) && lastGamePad.IsButtonUp(button));
        }
    }
}
