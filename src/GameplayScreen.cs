/*
 * Runs one play session from load to game over. LoadContent loads fonts, HUD textures, the
 * particle effect and a stored high score, then calls LoadNextLevel, which moves levelIndex
 * forward and either builds the next Level or, when no level asset remains, sets levelIndex to -1
 * and shows the ending. Update advances the level and the particle trail while the screen is
 * active. HandleInput reacts to a fresh continue press by respawning, loading the next level,
 * taking a life, or routing to the high score and main menu screens. DrawHud draws the HUD and
 * also keeps timer state: it locks movement after a start or respawn, fires countdown cues, and
 * pauses or resumes the theme around overlays.
 */
using System;
using System.IO;
using System.Xml.Serialization;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

using ProjectMercury;
using ProjectMercury.Emitters;
using ProjectMercury.Modifiers;
using ProjectMercury.Renderers;

namespace Billy_The_Kidney_Bean
{
    /// <summary>
    /// This screen implements the actual game logic.
    /// </summary>
    class GameplayScreen : GameScreen
    {
        //To save system score to xml file
        public struct SaveGameData
        {
            /// <summary>
            /// The single value that XmlSerializer reads from or writes to a file. It is used both
            /// when the high score is loaded in LoadContent and when it is saved in TestHighScore.
            /// </summary>
            public int Score;
        }

        #region Fields
        /// <summary>
        /// The gamepad half of the continue input. HandleInput treats the keyboard Space key the
        /// same way.
        /// </summary>
        private const Buttons ContinueButton = Buttons.A;
        /// <summary>
        /// The lives given to the first level. Later levels carry over whatever lives the player
        /// has left.
        /// </summary>
        const int StartingLives = 3;

        /// <summary>
        /// This screen's own content manager, created on first LoadContent and emptied by
        /// UnloadContent. The blank and controls textures are loaded from the game's shared content
        /// instead, so UnloadContent leaves them loaded.
        /// </summary>
        ContentManager content;
        SpriteFont gameFont;
        SpriteFont hudFont;

        Song BTKBTheme;

        /// <summary>
        /// At most one of these overlays is picked at the end of DrawHud, from the level's timer,
        /// lives and alive state.
        /// </summary>
        Texture2D winOverlay;
        Texture2D loseOverlay;
        Texture2D diedOverlay;
        Texture2D gameoverOverlay;

        Texture2D glassHUDTexture;
        Texture2D glassHUDTexture2;
        Texture2D heartTexture;
        Texture2D keyTexture;
        Texture2D bulletTexture;
        Texture2D bulletClipTexture;
        Texture2D healthTexture;
        Texture2D blankTexture;

        Texture2D controlsTexture;

        /// <summary>
        /// Starts one below the starting level because LoadNextLevel pre-increments it. For
        /// example, a startingLevel of 1 gives 0 here, and the first load then uses 1. A value of
        /// -1 means every level has been finished.
        /// </summary>
        int levelIndex = WorldRules.startingLevel - 1;
        Level level;
        /// <summary>
        /// Holds the continue state from the previous HandleInput call, so that only the frame on
        /// which the button goes down counts as a press.
        /// </summary>
        bool wasContinuePressed;

        /// <summary>
        /// Whether we've entered this player's score into the list or not
        /// </summary>
        private bool highScoreEntered = false;
        /// <summary>
        /// The signed-in gamertag, or for example "Player One" when no gamer is signed in on the
        /// controlling index. It is passed to the high score screen.
        /// </summary>
        private string playerName;
        /// <summary>
        /// Set in LoadContent from ControllingPlayer. Update uses it to index the signed-in gamers,
        /// and HandleInput uses it to index the input arrays.
        /// </summary>
        public static PlayerIndex activeController;
        /// <summary>
        /// The amount of accumulated time it takes between ticking time on the timer, also needs to be wound forward to skip the current increment
        /// </summary>
        public int storedtotalSeconds;
        /// <summary>
        /// Uses the same zero-means-unset seeding in DrawHud, but times the short movement lock at
        /// level start and after a respawn. HandleInput zeroes it on respawn to start the lock
        /// again.
        /// </summary>
        public int newLevelSeconds;

        /// <summary>
        /// Carries the score across levels. It is read from the finished level before that level is
        /// disposed, and it seeds the score of the new Level.
        /// </summary>
        private int totalScore = 0;
        /// <summary>
        /// Loaded in LoadContent. TestHighScore overwrites it, and the file, only when a larger
        /// score arrives.
        /// </summary>
        private int highScore;

        /// <summary>
        /// Static so that other screens can set it. DrawHud resumes the theme only while it is
        /// false and no overlay is showing.
        /// </summary>
        public static bool PauseMenuActive = false;
        
        /// <summary>
        /// Triggered at the player's position on every active update, which leaves a short trail
        /// behind the player.
        /// </summary>
        private ParticleEffect particleEffect;
        private Renderer particleRenderer;

        /// <summary>
        /// The current level's music cue. It is replaced on every level load and paused or resumed
        /// by HandleInput and DrawHud.
        /// </summary>
        private Cue ThemeMusic;
        private Cue SargeTaunt;
        #endregion

        #region Time Constants
        /// <summary>
        /// The amount of time remaining that causes the timer
        /// to flash.
        /// </summary>
        static readonly TimeSpan WarningTime = TimeSpan.FromSeconds(30);

        /// <summary>
        /// The time remaining when the hud was last drawn.
        /// </summary>
        private TimeSpan previousTimeRemaining;
        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public GameplayScreen()
        {
            // The screen fades in over 1.5 seconds and out over 0.5. Draw applies the fade through
            // TransitionAlpha.
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            totalScore = 0;

            // Static state can survive from an earlier session, so a new session starts with the
            // pause flag cleared.
            PauseMenuActive = false;
            highScoreEntered = false;

            // One emitter keeps at most 40 live particles, each lasting half a second. It releases
            // one particle per trigger with an upward impulse, and the particle fades from 0.9 to
            // 0.1 opacity while shifting from red to yellow.
            this.particleEffect = new ParticleEffect();
            this.particleEffect.Add(new Emitter
            {
                Budget = 40,
                Term = 0.5f, // 0.5 for Sparks effect
                Name = "FirstEmitter",
                BlendMode = EmitterBlendMode.None,
                ReleaseQuantity = 1,
                ReleaseRotation = new VariableFloat { Value = 0f, Variation = 0f },
                ReleaseScale = 40,
                ReleaseSpeed = new VariableFloat { Value = 50, Variation = 0.5f }, //50
                ReleaseImpulse = new Vector2(0f, -340f), //-340
                
                ParticleTextureAssetName = "Sprites/Gem",
                Modifiers = new ModifierCollection // Sparks
                {
                    new OpacityModifier { Initial = 0.9f, Ultimate = 0.1f },
                    new ColourModifier { InitialColour = Color.Red.ToVector3(), UltimateColour = Color.Yellow.ToVector3() }
                }
            });

            // The renderer needs the game's graphics device service before LoadContent is called
            // on it.
            particleRenderer = new SpriteBatchRenderer
            {
                GraphicsDeviceService = PlatformerGame.graphics
            };

            // The effect is initialised here, but its textures only load later in LoadContent
            // through this screen's content manager.
            particleEffect.Initialise();
        }
        #endregion LoadandUnloadContent

        #region Load and Unload Content
        /// <summary>
        /// Opens a storage container synchronously. It starts the asynchronous open, blocks the
        /// calling thread on the wait handle until the device answers, then completes the call. The
        /// caller owns the returned container and must Dispose it to commit writes.
        /// </summary>
        private static StorageContainer OpenContainer(StorageDevice storageDevice, string saveGameName)
        {
            IAsyncResult result = storageDevice.BeginOpenContainer(saveGameName, null, null);
            // This blocks the game loop until the storage operation completes.
            result.AsyncWaitHandle.WaitOne();
            StorageContainer container = storageDevice.EndOpenContainer(result);
            // Close the wait handle.
            result.AsyncWaitHandle.Close();
            return container;
        }

        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            // The manager is created only once, so a second LoadContent on the same screen reuses
            // it.
            if (content == null)
            {
                //changed to includ ethe game services reference:
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }
            gameFont = content.Load<SpriteFont>("gamefont");

            // Reading Value throws if ControllingPlayer is null, so this screen has to be added
            // with a controlling player.
            activeController = ControllingPlayer.Value;

            // The indexer returns null when nobody is signed in on that index, which is what the
            // fallback name covers.
            SignedInGamer player = Gamer.SignedInGamers[ControllingPlayer.Value];
            if (player != null)
                playerName = player.Gamertag;
            else
                playerName = "Player " + ControllingPlayer.Value;



            // The particle assets load through this screen's content manager, so UnloadContent
            // releases them with everything else.
            particleEffect.LoadContent(content);
            particleRenderer.LoadContent(content);


            hudFont = content.Load<SpriteFont>("Fonts/Hud");

            winOverlay = content.Load<Texture2D>("Overlays/well_done");
            loseOverlay = content.Load<Texture2D>("Overlays/you_lose");
            diedOverlay = content.Load<Texture2D>("Overlays/you_died");
            gameoverOverlay = content.Load<Texture2D>("Overlays/gameover");
            
            glassHUDTexture = content.Load<Texture2D>("Sprites/GUI_HudBG");
            glassHUDTexture2 = content.Load<Texture2D>("Sprites/GUI_HudBG2");
            heartTexture = content.Load<Texture2D>("Sprites/GUIHeart");
            keyTexture = content.Load<Texture2D>("Sprites/GUIKey");
            bulletTexture = content.Load<Texture2D>("Sprites/GUIBullet");
            bulletClipTexture = content.Load<Texture2D>("Sprites/GUIBulletClip");
            healthTexture = content.Load<Texture2D>("Sprites/GUIHealth");
            // These two come from the game's shared content manager, not this screen's, so they
            // stay loaded after UnloadContent.
            blankTexture = ScreenManager.Game.Content.Load<Texture2D>("blank");

            controlsTexture = ScreenManager.Game.Content.Load<Texture2D>("BillyControls");

            SargeTaunt = AudioManager.GetCue("SargeEncouragement");

            MediaPlayer.IsRepeating = true;
            MediaPlayer.Volume = 0.10f;

            //Load the high score from hard drive

                string path = string.Format("Content/score.txt", "");

                // A missing file, or any exception while opening or deserializing it, leaves the
                // high score at 0.
                if (File.Exists(path))
                {
                    try
                    {
                        using (FileStream fs = File.Open(path, FileMode.Open))
                        {
                            // The serializer expects a SaveGameData root element that holds a
                            // Score element.
                            XmlSerializer xml = new XmlSerializer(typeof(SaveGameData));
                            SaveGameData data = (SaveGameData)xml.Deserialize(fs);

                            highScore = data.Score;
                        }
                    }
                    catch (Exception)
                    {
                        highScore = 0;
                    }
                }
                else
                    highScore = 0;

            // Builds the first level with the starting lives and no shots. The score starts at 0
            // because no previous level exists yet.
            LoadNextLevel(StartingLives, 0);

            // Loading takes real time. Resetting elapsed time stops that pause from arriving as
            // one large step in the first Update.
            ScreenManager.Game.ResetElapsedTime();
        }

        /// <summary>
        /// Moves to the next level index and checks that its compiled asset exists. It then either
        /// shows the ending or replaces the current level, carrying over the score, the given lives
        /// and the given shots.
        /// </summary>
        private void LoadNextLevel(int currentLives, int currentShotsLeft)
        {
            //reset the second counter when new level
            storedtotalSeconds = 0;
            // Both timing marks go back to zero, so the next DrawHud reseeds them from the new
            // level's timer. That restarts the title fade and the movement lock.
            newLevelSeconds = 0;

            // The index is pre-incremented inside the format call. For example, an index of 3
            // becomes 4 and the path names 4.txt.
            string levelPath = string.Format("Content/Levels/{0}.txt", ++levelIndex);

            //if on trial of the game, they can only use the 3 starting levels
            if (Guide.IsTrialMode)
            {
                // In trial mode the stored index, which is also the one passed to Level, never
                // goes above 2. levelPath was formatted before this clamp.
                if (levelIndex > 2)
                    levelIndex = 2;
            }

            // Existence is checked against the compiled asset BTKBLevel_N.xnb under the content
            // root, not against levelPath. A missing index 0 means there are no levels at all and
            // throws. Any other missing index ends the campaign by setting -1.
            if ( !File.Exists(content.RootDirectory + "/BTKBLevel_" + levelIndex + ".xnb"))
            {
                // no levels????
                if (levelIndex == 0 )
                    throw new Exception("No levels found.");
                else
                    levelIndex = -1;
            }

            if (levelIndex == -1)
            {
                // The ending message is stacked on top, and the method returns without touching
                // the current level, so Draw and the HUD keep working. HandleInput then sees
                // levelIndex -1 and treats the next continue as game over.
                this.ScreenManager.AddScreen(new VideoMessageBoxScreen("Congratulations Soldier...You saved the world!",
                    "EscapePodScene", false, false), this.ControllingPlayer);
                return;
            }

            if (level != null)
            {
                // The score is read from the finishing level before it is disposed. On the first
                // load level is null, so totalScore stays at 0.
                totalScore = level.Score;
                level.Dispose();
            }

            // The previous level's theme stops before the next one starts.
            if (ThemeMusic != null)
            {
                // The old cue is stopped immediately and disposed before a new cue replaces the
                // field.
                ThemeMusic.Stop(AudioStopOptions.Immediate);
                ThemeMusic.Dispose();
            }

            // Level 14 gets a different theme cue, and every other level uses the main theme.
            if(levelIndex == 14)
                ThemeMusic = AudioManager.GetCue("OpressiveGloom_KevinMacleod");
            else
                ThemeMusic = AudioManager.GetCue("BTKB_Theme");

            ThemeMusic.Play();

            // Service provider, level path, carried score, index, lives and shots are all passed
            // in; the previous level was already disposed above.
            level = new Level(ScreenManager.Game.Services, levelPath, totalScore, levelIndex, currentLives, currentShotsLeft);
        }

        
        //Xbox 360 High Score saving
        private void TestHighScore(StorageDevice device, int testscore)
        {
            //test if high score > stored highscore and save to hardrive
            if (highScore < testscore)
            {
                // Only a strictly higher score reaches this point. The in-memory value is updated
                // before the write, so a failed write still leaves the higher value for this
                // session.
                highScore = testscore;
                // FileMode.Create below overwrites any earlier highscores.sav. Any exception while
                // writing is caught and ignored, and the container is disposed either way.
                StorageContainer storageContainer = OpenContainer(device, WorldRules.containerName);
                SaveGameData dataToSave;
                dataToSave.Score = highScore;

                try
                {
                    // The high score file in the storage container.
                    string filename = "highscores.sav";

                    // Open the file, creating it if necessary.
                    Stream stream = storageContainer.OpenFile(filename, FileMode.Create);

                    // Write the data to the file.
                    XmlSerializer serializer = new XmlSerializer(typeof(SaveGameData));

                    serializer.Serialize(stream, dataToSave);

                    // Close the file.
                    stream.Close();
                }
                catch (Exception)
                {
                    //something wrong happened saving the file to dist
                }

                // Dispose the container, to commit changes.
                storageContainer.Dispose();
            }
        }

        /// <summary>
        /// Unload all graphics content for the game
        /// </summary>
        public override void UnloadContent()
        {
            // Only this screen's content manager is unloaded. Assets loaded through the game's
            // shared content stay loaded.
            content.Unload();
        }
        #endregion

        private void ReloadCurrentLevel(int currentLives, int currentShotsLeft)
        {
            // Steps the index back one so that LoadNextLevel's pre-increment lands on the same
            // level again. For example, 4 becomes 3 and is then loaded as 4. The level restarts
            // with the given lives and zero shots.
            --levelIndex;
            LoadNextLevel(currentLives, 0);
        }

        #region Update and Draw

        /// <summary>
        /// Updates the state of the game. This method checks the GameScreen.IsActive
        /// property, so the game will stop updating when the pause menu is active,
        /// or if you tab away to a different application.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // IsActive is false while another screen, such as the pause menu, has focus, so the
            // level and particles freeze.
            if (IsActive)
            {
                level.Update(gameTime);

                // The signed-in gamer's presence is refreshed every active frame with the current
                // score. The null check covers a controller with no signed-in gamer.
                if (Gamer.SignedInGamers[activeController] != null)
                {
                    Gamer.SignedInGamers[activeController].Presence.PresenceMode = GamerPresenceMode.Losing;
                    Gamer.SignedInGamers[activeController].Presence.PresenceValue = level.Score;
                }

                // Triggering every frame keeps releasing particles, and the emitter's budget of 40
                // caps how many are alive.
                particleEffect.Trigger(new Vector2(level.Player.Position.X, level.Player.Position.Y));
                // Elapsed time is converted to seconds as a float for the particle update.
                float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
                particleEffect.Update(elapsedTime);
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Copies the current settings from WorldRules into gameSettings, then serializes the whole
        /// object to the options file, overwriting it. Nothing here catches exceptions, so a failed
        /// open or write reaches the caller.
        /// </summary>
        private static void SaveGameSettings(StorageDevice device)
        {

            // pass the save data to static class
            WorldRules.gameSettings.difficulty = WorldRules.difficulty;
            WorldRules.gameSettings.useLevelSelect = WorldRules.useLevelSelect;
            WorldRules.gameSettings.startingLevel = WorldRules.startingLevel;
            WorldRules.gameSettings.highestLevelCompleted = WorldRules.highestLevelCompleted;
            WorldRules.gameSettings.musicVolume = WorldRules.musicVolume;

            // Get the path of the save game.
            string filename = WorldRules.optionsFilename;

            // This call blocks until the container opens. Disposing the container at the end
            // commits the file.
            StorageContainer storageContainer = OpenContainer(device, WorldRules.containerName);

            Stream stream = storageContainer.OpenFile(filename, FileMode.Create);
            XmlSerializer serializer = new XmlSerializer(typeof(WorldRules.GameSettingsData));
            serializer.Serialize(stream, WorldRules.gameSettings);

            // Close the file.
            stream.Close();
            storageContainer.Dispose();
        }
        
        /// <summary>
        /// Settings are written only while the storage device is connected. Otherwise the call does
        /// nothing and the progress is kept only in memory.
        /// </summary>
        private void OutputSelections()
        {
            if (PlatformerGame.deviceManager.Device.IsConnected)
            {
                SaveGameSettings(PlatformerGame.deviceManager.Device);
            }

        }

        /// <summary>
        /// Lets the game respond to player input. Unlike the Update method,
        /// this will only be called when the gameplay screen is active.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // The input arrays are indexed by player, so the PlayerIndex value is cast to an index
            // from 0 to 3.
            KeyboardState keyboardState = input.CurrentKeyboardStates[(int)activeController];
            GamePadState gamePadState = input.CurrentGamePadStates[(int)activeController];
            // Counts as a disconnect when the current pad reports not connected while InputState
            // says it was connected before. That opens the pause menu like a pause press does.
            bool disconnected = !gamePadState.IsConnected &&
                    input.GamePadWasConnected[(int)activeController];

            // The pause branch plays the select sound, stacks the pause menu and pauses the theme.
            // It skips the continue logic and leaves wasContinuePressed unchanged for that frame.
            if (input.IsPauseGame(ControllingPlayer) || disconnected)
            {
                AudioManager.PlayCue("Menu_Press__Select");
                ScreenManager.AddScreen(new PauseMenuScreen(), ControllingPlayer);
                if (!ThemeMusic.IsPaused)
                    ThemeMusic.Pause();
            }
            else
            {
                //some code here to check for player continue button
                bool continuePressed = keyboardState.IsKeyDown(Keys.Space) ||
                                       gamePadState.IsButtonDown(ContinueButton);

                // Perform the appropriate action to advance the game and
                // to get the player back to playing.

                if (!wasContinuePressed && continuePressed ||
                    //override to check score screens have been displayed
                    highScoreEntered)
                {
                    // Game over is reached when no lives remain or when the campaign is finished,
                    // which is marked by -1.
                    if (level.Player.Lives < 1 || levelIndex == -1)
                    {
                        //has the player set a high score?
                        if (PlatformerGame.deviceManager.Device.IsConnected)
                        {
                            //only enter in the score if it hasn't been entered
                            if (!highScoreEntered)
                            {
                                // The level reported to the high score screen. When the campaign
                                // is finished and the index is -1, highestLevelCompleted is
                                // reported instead.
                                int levelPreTrial = levelIndex;

                                if (levelPreTrial < 0)
                                    levelPreTrial = WorldRules.highestLevelCompleted;

                                ScreenManager.AddScreen(new HighScoreScreen(playerName, level.Score, levelPreTrial, WorldRules.difficulty), ControllingPlayer);


                                // Setting this flag stops the high score screen from being added
                                // twice.
                                highScoreEntered = true;
                            }
                        }

                        // The exit to the main menu waits while three or more screens are stacked.
                        // Because highScoreEntered keeps this branch running each frame, the check
                        // repeats until the count drops.
                        int screenCount = ScreenManager.GetScreens().Length;

                        //Sometimes the menu will come up 2 or 3 times, this can crash the game
                        //so I have included a check
                        if (screenCount < 3)
                        {
                            ExitScreen();
                            // The main menu is added with a null controlling player, so it is not
                            // tied to one controller.
                            this.ScreenManager.AddScreen(new MainMenuScreen(), null);
                        }
                    }
                    else if (!level.Player.IsAlive)
                    {
                        // Respawn path. It plays the encouragement cue, zeroes newLevelSeconds so
                        // DrawHud locks movement again for about two seconds, and starts a new
                        // life in the same level.
                        AudioManager.PlayCue("SargeEncouragement");

                        //reset the second counter when new level, doing this so we can overlay three seconds of one new life the screen to show a upward transition
                        newLevelSeconds = 0;

                        level.StartNewLife();
                    }
                    else if (level.TimeRemaining == TimeSpan.Zero)
                    {
                        // The timer has run out. Reaching the exit records progress, saves
                        // settings and loads the next level with the current lives and shots.
                        if (level.ReachedExit)
                        {
                            // highestLevelCompleted is only ever raised here, never lowered.
                            if (WorldRules.highestLevelCompleted < levelIndex)
                                // If beat the level store it in world rules and then the serializer handles all of this
                                WorldRules.highestLevelCompleted = levelIndex;


                            OutputSelections();
                            LoadNextLevel(level.Player.Lives, level.Player.ShotsLeft);
                        }
                        else
                        {
                            // The timer ran out away from the exit, which costs a life. If lives
                            // remain, adding one second takes TimeRemaining off zero, so the lose
                            // overlay clears and play goes on in the same level with collected
                            // items kept. At zero lives, the next continue press takes the
                            // game-over branch.
                            --level.Player.Lives;
                            if (level.Player.Lives > 0)
                            {
                                //Just wind forward a second if the player needs to run again. This implementation allows the player to retain items they have collected during the level!
                                TimeSpan t = TimeSpan.FromSeconds(1);
                                level.TimeRemaining += t;
                            }
                        }

                        // The player's timers are reset after either outcome of a timeout.
                        level.Player.ResetTimers();
                    }
                }
                // The current state is stored for the next frame's edge test.
                wasContinuePressed = continuePressed;
            }
        }

        /// <summary>
        /// Draws the gameplay screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // This game has a blue background. Why? Because!
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target,
                                               Color.CornflowerBlue, 0, 0);

            // The level draws its own content first, and DrawHud then opens its own Begin/End pair
            // to draw over it.
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            level.Draw(gameTime, spriteBatch);

            DrawHud();

            base.Draw(gameTime);
            // During a transition the back buffer is darkened by the inverse of TransitionAlpha.
            // At alpha 255 the fade amount is 0, so nothing is darkened.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }
        #endregion

        //Used by the hud to draw a shadow tag of a string
        private void DrawShadowedString(SpriteFont font, string value, Vector2 position, Color color)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // A black copy offset by one pixel is drawn first, so the coloured text on top appears
            // to cast a shadow.
            spriteBatch.DrawString(font, value, position + new Vector2(1.0f, 1.0f), Color.Black);
            spriteBatch.DrawString(font, value, position, color);
        }

        /// <summary>
        /// Draws all hud elements
        /// </summary>
        private void DrawHud()
        {
            // Besides drawing, this method drives game state each frame: it flashes the player,
            // fires balloon and countdown cues, controls the movement lock, and pauses or resumes
            // the theme. It expects level.Draw to have run first in the same frame.
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();

            // The HUD is centred within the title-safe area, the part of the screen that is
            // guaranteed to be visible.
            Rectangle viewport = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea;

            Vector2 glassPosition = new Vector2(20,20);
            Vector2 center = new Vector2(viewport.X + viewport.Width / 2.0f,
                                         viewport.Y + viewport.Height / 2.0f);

            // Formats time as minutes and seconds. For example, 95 seconds gives "01:35". Only the
            // Minutes component is shown, so any whole hours would not appear.
            string timeString = level.TimeRemaining.Minutes.ToString("00") + ":" + level.TimeRemaining.Seconds.ToString("00");

            // Flash the timer when time is running out
            Color timeColor;
            // The timer is yellow above 30 seconds, once the exit is reached, or in the first 250
            // ms of each 500 ms. For example, 12,100 ms gives a remainder of 100 and shows yellow,
            // while 12,300 gives 300 and shows red, so the timer blinks twice a second.
            if (level.TimeRemaining > WarningTime ||
                level.ReachedExit ||
                (int)level.TimeRemaining.TotalMilliseconds % 500 < 250)
                timeColor = Color.Yellow;
            else
                timeColor = Color.Red;

            // Flash the player while he can't move
            if (!level.Player.MovementEnabled)
            {
                // While movement is locked, FlashBilly toggles every 100 ms of the timer.
                if ((int)level.TimeRemaining.TotalMilliseconds % 200 < 100)
                    level.Player.FlashBilly = true;
                else
                    level.Player.FlashBilly = false;
            }

            // Each cue fires on the one frame whose time remaining crosses its mark, so it still
            // fires when frames skip time and fires only once.
            if (level.TimeRemaining < WarningTime && previousTimeRemaining >= WarningTime)
                level.TriggerBalloonMessage((int)Level.BalloonMessage.GetMoving);

            // The danger balloon fires once, on the frame the timer crosses 5 seconds.
            if (level.TimeRemaining < TimeSpan.FromSeconds(5) && previousTimeRemaining >= TimeSpan.FromSeconds(5))
                level.TriggerBalloonMessage((int)Level.BalloonMessage.Danger);

            // Countdown announcements while the self destruct is set
            if (level.SelfDestructSet)
            {
                // Each announcement fires once, as the timer crosses 180, 120, 60, 30, 15, 5 and 2
                // seconds. They are only checked while the self destruct is set, so a mark crossed
                // before that is never announced.
                if (level.TimeRemaining < TimeSpan.FromSeconds(180) && previousTimeRemaining >= TimeSpan.FromSeconds(180))
                    AudioManager.PlayCue("Warning3Minutes");

                if (level.TimeRemaining < TimeSpan.FromSeconds(120) && previousTimeRemaining >= TimeSpan.FromSeconds(120))
                    AudioManager.PlayCue("Warning2Minutes");

                if (level.TimeRemaining < TimeSpan.FromSeconds(60) && previousTimeRemaining >= TimeSpan.FromSeconds(60))
                    AudioManager.PlayCue("Warning1Minute");

                if (level.TimeRemaining < TimeSpan.FromSeconds(30) && previousTimeRemaining >= TimeSpan.FromSeconds(30))
                    AudioManager.PlayCue("Warning30Seconds");

                if (level.TimeRemaining < TimeSpan.FromSeconds(15) && previousTimeRemaining >= TimeSpan.FromSeconds(15))
                    AudioManager.PlayCue("Warning15Seconds");

                if (level.TimeRemaining < TimeSpan.FromSeconds(5) && previousTimeRemaining >= TimeSpan.FromSeconds(5))
                    AudioManager.PlayCue("CountDownGoodbyeBilly");

                if (level.TimeRemaining < TimeSpan.FromSeconds(2) && previousTimeRemaining >= TimeSpan.FromSeconds(2))
                    AudioManager.PlayCue("CountDownItsBeenFun");
            }
            // This must follow every crossing check above, because each check compares the current
            // frame against this stored value.
            previousTimeRemaining = level.TimeRemaining;

            #region HUD CODE
            // One scale and one opacity are shared by every HUD element below.
            float hudScale = 1.2f;
            float hudOpacity = 0.4f;

            //Time panel at the top centre of the screen
            Vector2 timePosition = new Vector2(viewport.X + viewport.Width / 2,
                (int)glassPosition.Y + 10);

            // The time panel is centred horizontally at y = 20 - 50 = -30, so its top edge sits
            // above the screen.
            spriteBatch.Draw(glassHUDTexture2,
                new Vector2(timePosition.X - glassHUDTexture2.Width / 2,
                    (int)glassPosition.Y - 50),
                Color.White * hudOpacity);

            Font.DrawSFScaled(ScreenManager.SpriteBatch, ScreenManager.BBFont,
                (int)timePosition.X, (int)timePosition.Y,
                "TIME:", Color.Yellow * hudOpacity,
                0, hudScale, hudScale, 1, 1, false, true, 2);

            Font.DrawSFScaled(ScreenManager.SpriteBatch, ScreenManager.BBFont,
                (int)timePosition.X, (int)timePosition.Y,
                timeString, timeColor * hudOpacity,
                0, hudScale, hudScale, 1, 1, false, true, 0);

            //Player panel at the top left of the screen
            spriteBatch.Draw(glassHUDTexture,
                new Vector2((int)glassPosition.X - 20, (int)glassPosition.Y - 20),
                Color.White * hudOpacity);

            // With the glass origin at (20, 20), the score text starts near (65, 42).
            Font.DrawSFScaled(ScreenManager.SpriteBatch, ScreenManager.BBFont,
                (int)glassPosition.X + 45, (int)(glassPosition.Y + 22),
                "SCORE:" + level.Score.ToString(), Color.Yellow * hudOpacity,
                0, hudScale * 0.65f, hudScale * 0.75f, 1, 1, false, true, 0);

            //Draw the Gui Heart Icons
            for (int i = 0; i < level.Player.Lives; ++i)
            {
                // Draws one heart per remaining life, 29 pixels apart starting at x = 100. For
                // example, three lives give hearts at x = 100, 129 and 158, all at y = 70.
                spriteBatch.Draw(heartTexture,
                    new Vector2((int)glassPosition.X + 80 + 29 * i,
                        (int)glassPosition.Y + 50),
                    Color.White * hudOpacity);
            }
            
            // Black means the player holds no key. Any other colour draws the key icon tinted with
            // that colour.
            if (level.Player.KeyColor != Color.Black)
            {
                spriteBatch.Draw(keyTexture,
                    new Vector2((int)glassPosition.X + 50,
                        (int)glassPosition.Y + 90),
                    level.Player.KeyColor * hudOpacity);
            }

            //as a fraction of its 0 texture or empt texture
            int bulletDisplayLength = 36;
            // The fill height is BulletDamage × 36 ÷ MaxBulletDamage, computed in float and then
            // truncated. For example, damage 5 of a maximum of 10 gives 18 pixels.
            int bulletSpriteCurrent = (int)((float)level.Player.BulletDamage *  //current Bullet Power
                                    bulletDisplayLength
                                    / level.Player.MaxBulletDamage); //max Bullet Power

            // A full 36 × 36 green square sits at (68, 77). The red rectangle drawn after it
            // starts at the same top-left corner with the computed height, so red fills the square
            // from the top down.
            ScreenManager.SpriteBatch.Draw(blankTexture,
                                           new Rectangle(
                                           (int)glassPosition.X + 48,
                                           (int)glassPosition.Y + 57,
                                           bulletDisplayLength, bulletDisplayLength),
                                           Color.Green * hudOpacity);

            ScreenManager.SpriteBatch.Draw(blankTexture,
                                           new Rectangle(
                                           (int)glassPosition.X + 48,
                                           (int)glassPosition.Y + 57,
                                           bulletDisplayLength, bulletSpriteCurrent),
                                           Color.Red * hudOpacity);


            //flash the thing every second second
            if (bulletSpriteCurrent > (bulletDisplayLength / 2) &&
                (level.TimeRemaining.TotalMilliseconds % 500) < 250)
            {
                // When the fill is above half, meaning more than 18 pixels, the icon alternates
                // black and white every 250 ms. Otherwise it stays white. Doubling the opacity
                // gives 0.8.
                spriteBatch.Draw(healthTexture,
                    new Vector2((int)glassPosition.X + 46,
                        (int)glassPosition.Y + 55),
                    Color.Black * hudOpacity * 2.0f);
            }
            else
            {
                spriteBatch.Draw(healthTexture,
                    new Vector2((int)glassPosition.X + 46,
                        (int)glassPosition.Y + 55),
                    Color.White * hudOpacity * 2.0f);
            }

            // Bullets in the current clip. The formula maps 1–6 shots to 1–6 icons, 7 to 1, 12 to
            // 6 and 13 to 1. With 0 shots, C#'s remainder gives -1 % 6 = -1, so no icons are
            // drawn.
            for (int j = 0; j < (level.Player.ShotsLeft - 1) % 6 + 1; ++j)
            {
                spriteBatch.Draw(bulletTexture,
                    new Vector2((int)glassPosition.X + 120 + 15 * j,
                        (int)glassPosition.Y + 90),
                    Color.White * hudOpacity);
            }

            // The clip icon sits beside a count of full clips, ShotsLeft ÷ 6 in integer division.
            // For example, 13 shots show 2 clips plus 1 loose bullet.
            spriteBatch.Draw(bulletClipTexture,
                new Vector2((int)glassPosition.X + 80,
                    (int)glassPosition.Y + 80),
                Color.White * hudOpacity);

            //number of full clips left
            Font.DrawSFScaled(ScreenManager.SpriteBatch, ScreenManager.BBFont,
                (int)glassPosition.X + 110, (int)(glassPosition.Y + 85),
                (level.Player.ShotsLeft / 6).ToString(), Color.LightCyan * hudOpacity,
                0, hudScale, hudScale / 1.5f, 3, 1, false, true, 1);
            #endregion

            // Seeds the fade mark from the whole seconds remaining. The mark is zeroed at each
            // level load.
            if (storedtotalSeconds == 0)
            {
                storedtotalSeconds = (int)level.TimeRemaining.TotalSeconds;
            }

            if (storedtotalSeconds < (int)level.TimeRemaining.TotalSeconds)
            {
                // If the timer climbs above the mark, the mark jumps to the new value plus 6. That
                // already makes the difference 6, so the title and controls stay hidden.
                storedtotalSeconds = (int)level.TimeRemaining.TotalSeconds + 6;
            }

            //allow three seconds over amount of buffer counter for screen overlay of scene
            //required for smooth transitions of screens from health out to background screen to test new life!
            //the time has changed
            if (newLevelSeconds == 0)
            {
                // Seeds the movement-lock mark. If fewer than one whole second remains, the seed
                // is 0 again, so this reseeds on every frame and movement stays locked.
                newLevelSeconds = (int)level.TimeRemaining.TotalSeconds;
            }

            if (newLevelSeconds < (int)level.TimeRemaining.TotalSeconds)
            {
                // When the timer climbs above the mark, the difference resets to 1, so one more
                // whole second must pass before movement unlocks.
                newLevelSeconds = (int)level.TimeRemaining.TotalSeconds + 1;
            }

            float opacity = 0.90f;
            float controlsOpacity = 0.7f;
            // Compares whole seconds. For example, a level seeded at 120 hides the title once the
            // timer reads 114, and hides the controls image (the check below, above 4) at 115.
            if ((storedtotalSeconds - (int)level.TimeRemaining.TotalSeconds) > 5)
                opacity = 0;
            // Integer differences make this mean two or more whole seconds. A mark of 120 unlocks
            // movement at 118, which is about one to two real seconds depending on the fraction at
            // seeding.
            if ((newLevelSeconds - (int)level.TimeRemaining.TotalSeconds) > 1.5)
                level.Player.MovementEnabled = true;
            else
                level.Player.MovementEnabled = false;

            if ((storedtotalSeconds - (int)level.TimeRemaining.TotalSeconds) > 4)
                controlsOpacity = 0;

            // The controls image appears only on levels 0 to 2, centred horizontally at y = 150.
            // It fades with controlsOpacity, while its reminder text follows the title opacity.
            if (levelIndex < 3 && levelIndex > -1)
            {
                Vector2 controlsLocation = new Vector2(viewport.X + viewport.Width / 2 - controlsTexture.Width / 2,
                    150);

                spriteBatch.Draw(controlsTexture,
                    controlsLocation,
                    Color.White * controlsOpacity);

                Font.DrawSFScaled(ScreenManager.SpriteBatch, ScreenManager.BBFont,
                    (int)controlsLocation.X + controlsTexture.Width / 2,
                    (int)controlsLocation.Y + controlsTexture.Height - 50,
                    "Pause the game (Start Button) to see the controls again!",
                    Color.Orange * opacity,
                    0, hudScale * 1f, hudScale * 1.2f, 3, 3, false, true, 1);
            }



            // The level title is drawn as "Lvl: N - title" at y = 100 while levelIndex is not -1.
            // In trial mode, level 2 also gets a red last-level notice lower on the screen.
            if (!Guide.IsTrialMode)
            {
                if (level.LevelTitle != null && levelIndex > -1)
                {
                    Font.DrawSFScaled(ScreenManager.SpriteBatch, ScreenManager.BBFont,
                        viewport.X + viewport.Width / 2, 100,
                        "Lvl: " + levelIndex + " - " +
                        level.LevelTitle.ToString(),
                        Color.Yellow * opacity,
                        0, hudScale * 1.4f, hudScale * 2f, 3, 5, false, true, 1);
                }
            }
            else
            {
                if (level.LevelTitle != null && levelIndex > -1)
                {
                    if (levelIndex == 2)
                    {
                        Font.DrawSFScaled(ScreenManager.SpriteBatch, ScreenManager.BBFont,
                            viewport.X + viewport.Width / 2, 100,
                            "Lvl: " + levelIndex + " - " +
                            level.LevelTitle.ToString(),
                            Color.Yellow * opacity,
                            0, hudScale * 1.4f, hudScale * 2f, 3, 5, false, true, 1);

                        Font.DrawSFScaled(ScreenManager.SpriteBatch, ScreenManager.BBFont,
                            viewport.X + viewport.Width / 2, 300,
                            "Last Level In Trial Game - A Purchase Screen Will Appear Shortly!",
                            Color.Red * opacity,
                            0, hudScale * 0.8f, hudScale * 1.2f, 3, 5, false, true, 1);
                    }
                    else
                    {
                        Font.DrawSFScaled(ScreenManager.SpriteBatch, ScreenManager.BBFont,
                            viewport.X + viewport.Width / 2, 100,
                            "Lvl: " + levelIndex + " - " +
                            level.LevelTitle.ToString(),
                            Color.Yellow * opacity,
                            0, hudScale * 1.4f, hudScale * 2f, 3, 5, false, true, 1);
                    }
                }
            }

            // Overlay precedence: when time is up, the overlay is win or lose, replaced by game
            // over if no lives remain. Otherwise no lives means game over, and being dead means
            // died. For example, reaching the exit at zero time with 0 lives shows game over.
            Texture2D txtr_Overlay = null;

            if (level.TimeRemaining == TimeSpan.Zero)
            {
                if (level.ReachedExit)
                {
                    txtr_Overlay = winOverlay;
                }
                else
                {
                    txtr_Overlay = loseOverlay;

                    // When time runs out away from the exit with the gun still shown, the player
                    // is told that time has ended.
                    if (level.Player.ShowGun)
                        level.Player.TimeEnded();
                }

                if (level.Player.Lives < 1)
                {
                    txtr_Overlay = gameoverOverlay;
                }
            }
            else if (level.Player.Lives < 1)
            {
                txtr_Overlay = gameoverOverlay;
            }
            else if (!level.Player.IsAlive)
            {
                txtr_Overlay = diedOverlay;
            }

            //showing a pop up screen
            if (txtr_Overlay != null)
            {
                // While any overlay shows, this runs every frame: the theme is paused, the
                // player's timers are reset, and bloom is switched to preset 6. The overlay is
                // centred in the title-safe area.
                if (!ThemeMusic.IsPaused)
                    ThemeMusic.Pause();

                level.Player.ResetTimers();

                PlatformerGame.bloom.Settings = BloomSettings.PresetSettings[6];
                Vector2 overlaySize = new Vector2(txtr_Overlay.Width, txtr_Overlay.Height);

                spriteBatch.Draw(txtr_Overlay,
                    center - overlaySize / 2,
                    Color.White);
            }
            else if (!PauseMenuActive)
            {
                // With no overlay and no pause menu, Resume is called every frame, which restarts
                // the theme after an overlay or the pause menu closes.
                ThemeMusic.Resume();
            }

            spriteBatch.End();
        }
    }
}
