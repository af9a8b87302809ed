/*
 * Runs the game: it sets up a 1280x720 window, hands content loading, updating and drawing to the
 * engine's Sys, State and Camera types, and turns the save and load request flags on Sys into
 * storage operations. Each Update drops a pending request in trial mode; otherwise it calls
 * InitiateSave or InitiateLoad once and ignores any exception they throw. Saving and loading go
 * through the asynchronous storage selector. Its callback writes or reads a SaveGameData record as
 * XML in a named container. The chosen device is kept in a field, so later saves can skip the
 * selector.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using Reflector_Engine;
namespace Reflector
{
    public class Game1 : Game
    {
        // Graphics
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        // Signed gamer field, for saving and loading
        static SignedInGamer signedGamer;

        // Storage device, container for saving and loading
        StorageDevice device = null;
        StorageContainer storageContainer = null;
        /// <summary>
        /// Save and load use the same container and file names, so a load finds only what a save
        /// under these names wrote.
        /// </summary>
        string containerName = "Reflector";
        string filename = "Reflector.sav";
        /// <summary>
        /// XmlSerializer writes and reads back the public fields of this record, so a field added
        /// here becomes part of the save file.
        /// </summary>
        public struct SaveGameData
        {
            public byte MaxLevel;
            public float EffectVolume;
            public float SongVolume;
        }
        /// <summary>
        /// LoadFromDevice sets this to whether the save file was present in the container.
        /// </summary>
        bool exists = false;
        /// <summary>
        /// The GamerServicesComponent makes Gamer.SignedInGamers and Guide usable, which Update and
        /// the storage methods query every frame.
        /// </summary>
        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content = new ContentManager(Services);
            Content.RootDirectory = "Content";
            Components.Add(new GamerServicesComponent(this));
        }
        protected override void Initialize()
        {
            // Setup the graphics
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            graphics.IsFullScreen = false;
            // ApplyChanges makes the back-buffer size and windowed mode take effect before the
            // base class initializes.
            graphics.ApplyChanges();
            // Set our base class up
            base.Initialize();
        }
        protected override void LoadContent()
        {
            // Create the spriteBatch
            spriteBatch = new SpriteBatch(GraphicsDevice);

            // Tell the system to load resources
            Sys.LoadContent(Content);
        }
        protected override void UnloadContent()
        {
        }
        /// <summary>
        /// The order matters: sign-in state and the pause flag are refreshed before any save or
        /// load runs and before State.Update sees this frame.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            // Check for exit
            if (Sys.Exit) Exit();

            // Get signed gamer info (is the controlling player signed in?)
            signedGamer = Gamer.SignedInGamers[Input.ControllingPlayer];

            // Pause if game unfocused
            Sys.ForcePause = !IsActive;

            // Saving and loading
            if (Sys.GameSaveRequested) Sys.GameSaveRequested = !Guide.IsTrialMode;
            // A request made in trial mode is cancelled here, so the branches below run only for
            // the full version.
            if (Sys.GameLoadRequested) Sys.GameLoadRequested = !Guide.IsTrialMode;
            if (Sys.GameSaveRequested)
            {
                // The flag is cleared before the attempt, so a failing save is not retried every
                // frame.
                Sys.GameSaveRequested = false;
                try
                {
                    InitiateSave();
                }
                catch { }
            }
            if (Sys.GameLoadRequested)
            {
                Sys.GameLoadRequested = false;
                try
                {
                    InitiateLoad();
                }
                catch { }
            }

            // Ignore fixed time step
            IsFixedTimeStep = false;

            // Update the State System
            State.Update(gameTime);

            // Finish
            base.Update(gameTime);
        }
        /// <summary>
        /// BackToFront sorts sprites by layer depth. PointClamp samples textures without filtering.
        /// The camera's view matrix transforms everything drawn in this batch.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            // Clear the frame
            GraphicsDevice.Clear(new Color(8, 8, 8));

            // Begin the sprite batch
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend,
                SamplerState.PointClamp, null, null, null, Camera.ViewMatrix(GraphicsDevice));

            // Draw the entire state
            State.Draw(spriteBatch);

            // Finish drawing
            spriteBatch.End();

            // Draw other stuff
            base.Draw(gameTime);
        }

        /// <summary>
        /// With no device held, this shows the selector, and SaveToDevice does the write. Once a
        /// connected device is held, later calls write directly on the game thread. Both paths need
        /// the Guide closed, the full version and a signed-in non-guest gamer.
        /// </summary>
        private void InitiateSave()
        {
            if (!Guide.IsVisible && !Guide.IsTrialMode && device == null && signedGamer != null && !signedGamer.IsGuest)
            {
                device = null;
                StorageDevice.BeginShowSelector(Input.ControllingPlayer, this.SaveToDevice, null);
            }
            if (!Guide.IsVisible && !Guide.IsTrialMode && device != null && signedGamer != null && !signedGamer.IsGuest && device.IsConnected)
            {
                SaveGameData data = new SaveGameData();
                data.MaxLevel = Sys.HighestLevel;
                data.EffectVolume = Audio.EffectVolume;
                data.SongVolume = Audio.SongVolume;
                IAsyncResult result = device.BeginOpenContainer(containerName, null, null);
                StorageContainer container = device.EndOpenContainer(result);
                // The old file is deleted before CreateFile, so the saved record replaces it.
                if (container.FileExists(filename))
                {
                    container.DeleteFile(filename);
                }
                Stream stream = container.CreateFile(filename);
                XmlSerializer serializer = new XmlSerializer(typeof(SaveGameData));
                serializer.Serialize(stream, data);
                stream.Close();
                container.Dispose();
            }
        }

        /// <summary>
        /// This runs as the selector callback. It keeps the chosen device in the shared field, so
        /// later InitiateSave calls skip the selector, then writes the same record as the direct
        /// path. Any exception is discarded.
        /// </summary>
        private void SaveToDevice(IAsyncResult result)
        {
            try
            {
                device = StorageDevice.EndShowSelector(result);
                if (device != null && device.IsConnected)
                {
                    SaveGameData data = new SaveGameData();
                    data.MaxLevel = Sys.HighestLevel;
                    data.EffectVolume = Audio.EffectVolume;
                    data.SongVolume = Audio.SongVolume;
                    IAsyncResult containerResult = device.BeginOpenContainer(containerName, null, null);
                    result.AsyncWaitHandle.WaitOne();
                    StorageContainer container = device.EndOpenContainer(containerResult);
                    if (container.FileExists(filename))
                    {
                        container.DeleteFile(filename);
                    }
                    Stream stream = container.CreateFile(filename);
                    XmlSerializer serializer = new XmlSerializer(typeof(SaveGameData));
                    serializer.Serialize(stream, data);
                    stream.Close();
                    container.Dispose();
                    result.AsyncWaitHandle.Close();
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// The device is cleared, so every load shows the selector again, and LoadFromDevice
        /// restores the values.
        /// </summary>
        private void InitiateLoad()
        {
            if (!Guide.IsVisible && !Guide.IsTrialMode && signedGamer != null && !signedGamer.IsGuest)
            {
                device = null;
                StorageDevice.BeginShowSelector(Input.ControllingPlayer, this.LoadFromDevice, null);
            }
        }

        /// <summary>
        /// If the file is missing, the current level and volumes stay as they are. Any exception,
        /// including one from a null device, resets them to level 1 and full volume.
        /// </summary>
        private void LoadFromDevice(IAsyncResult result)
        {
            try
            {
                device = StorageDevice.EndShowSelector(result);
                IAsyncResult containerResult = device.BeginOpenContainer(containerName, null, null);
                result.AsyncWaitHandle.WaitOne();
                StorageContainer container = device.EndOpenContainer(containerResult);
                result.AsyncWaitHandle.Close();
                exists = container.FileExists(filename);
                if (container.FileExists(filename))
                {
                    Stream stream = container.OpenFile(filename, FileMode.Open);
                    XmlSerializer serializer = new XmlSerializer(typeof(SaveGameData));
                    SaveGameData data = (SaveGameData)serializer.Deserialize(stream);
                    stream.Close();
                    Sys.HighestLevel = data.MaxLevel;
                    Audio.EffectVolume = data.EffectVolume;
                    Audio.SongVolume = data.SongVolume;
                }
                container.Dispose();
            }
            catch
            {
                Sys.HighestLevel = 1;
                Audio.EffectVolume = 1f;
                Audio.SongVolume = 1f;
            }
        }
    }
}
