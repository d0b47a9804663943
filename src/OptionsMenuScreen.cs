/*
 * Options menu screen that lets the player cycle difficulty, level select, starting level, and
 * music and SFX volume, and keeps them as XML in a storage container. On construction it loads
 * saved settings into WorldRules if the storage device is connected, starts the menu music, and
 * copies the WorldRules values into static working fields. Update tracks sign-in state, and the
 * State setter rebuilds the five menu entries from those fields whenever that state changes. The
 * select, increment and decrement handlers edit the fields through helper methods and rewrite the
 * labels. Cancelling stops the music, copies the fields back into WorldRules and saves them before
 * the screen exits.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Xml.Serialization;

namespace Billy_The_Kidney_Bean
{
    
    /// <summary>
    /// Displayed in the options menu, allows the player to change various
    /// gameplay / audiovisual options.
    /// </summary>
    class OptionsMenuScreen : MenuScreen
    {
        #region Variables
        /// <summary>
        /// Sign-in states that drive the State property; Empty is the default value of the backing
        /// field, so the first state Update assigns always differs from it and triggers the first
        /// build of the menu entries.
        /// </summary>
        enum OptionsMenuState
        {
            Empty,
            SignedOut,
            SignedInLocal,
            SignedInLive,
        }

        Texture2D titleTexture;
        Texture2D trialTagLineTexture;
        Texture2D fullTagLineTexture;

        Texture2D exitTexture;

        Texture2D chilliTexture;

        /// <summary>
        /// Backing field for State; it starts as Empty because enum fields default to their zero
        /// member.
        /// </summary>
        private OptionsMenuState state;

        /// <summary>
        /// The difficulty value is used directly as an index into this array, so it must stay in 0
        /// to 3.
        /// </summary>
        static string[] difficultyNames = { "Cool", "Normal", "Hot", "Very Hot" };

        /// <summary>
        /// These working copies are static, so they are shared by every instance and keep their
        /// values between screens; the constructor refreshes them from WorldRules after any saved
        /// settings are loaded.
        /// </summary>
        static int difficulty = WorldRules.difficulty;
        static bool useLevelSelect = WorldRules.useLevelSelect;
        static int startingLevel = WorldRules.startingLevel;
        static int highestLevelCompleted = WorldRules.highestLevelCompleted;

        static float musicVolume = WorldRules.musicVolume;
        /// <summary>
        /// Volumes are shown on a 0 to 10 scale that is five times the stored value, truncated; a
        /// stored 1.0 shows as 5 and 0.5 shows as 2.
        /// </summary>
        static int displayMusicVolume = (int)(musicVolume * 5f);
        static int displaySFXVolume = (int)(WorldRules.sfxVolume * 5f);


        #endregion//Variables

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public OptionsMenuScreen()
            : base("Options Menu")
        {
            this.TransitionOnTime = TimeSpan.FromSeconds(WorldRules.menuTransOnTime);
            this.TransitionOffTime = TimeSpan.FromSeconds(WorldRules.menuTransOffTime);

            // Settings are loaded before the WorldRules values are copied below, so the working
            // fields reflect the saved file rather than the previous in-memory values.
            if (PlatformerGame.deviceManager.Device.IsConnected)
            {
                LoadGameSettings(PlatformerGame.deviceManager.Device);
            }

            // The cue is kept in WorldRules so that OnCancel can stop this same instance when the
            // screen is left.
            WorldRules.optionsMenuBGMusic = AudioManager.GetCue("MUM_Music_Menu01");
            WorldRules.optionsMenuBGMusic.Play();

            // Each field is re-read here because the static initializers run only once, while
            // WorldRules may have changed since then.
            difficulty = WorldRules.difficulty;
            useLevelSelect = WorldRules.useLevelSelect;
            startingLevel = WorldRules.startingLevel;
            highestLevelCompleted = WorldRules.highestLevelCompleted;

            musicVolume = WorldRules.musicVolume;

            // Truncation toward zero maps the stored volume onto the display scale, for example
            // 1.4 becomes 7 and 2.0 becomes 10.
            displayMusicVolume = (int)(musicVolume * 5f);
            displaySFXVolume = (int)(WorldRules.sfxVolume * 5f);
        }


        /// <summary>
        /// Fills in the latest values for the options screen menu text strings.
        /// </summary>
        void SetMenuEntryText()
        {
            ;
        }


        /// <summary>
        /// Loads graphics content for this screen.
        /// </summary>
        public override void LoadContent()
        {
            // The trial and full tag line textures are both loaded here; Draw picks one each frame
            // depending on Guide.IsTrialMode.
            titleTexture = ScreenManager.Game.Content.Load<Texture2D>("Titles/OptionsTitle");
            trialTagLineTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures/Headers/TrialMode");
            fullTagLineTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures/Headers/ThankYou4Purchasing");

            exitTexture = ScreenManager.Game.Content.Load<Texture2D>("BEXIT");

            chilliTexture = ScreenManager.Game.Content.Load<Texture2D>("Sprites/Powerup");
            

            // The base menu content is loaded after this screen's own textures.
            base.LoadContent();
        }


        /// <summary>
        /// Gets or sets the sign-in state. Rebuilds the menu entries
        /// whenever the state changes.
        /// </summary>
        OptionsMenuState State
        {
            get 
            {
                return this.state; 
            }
            set
            {
                // Update assigns State every frame, so this early return makes the entries rebuild
                // only when the sign-in state actually changes.
                if (this.state == value)
                {
                    return;
                }

                this.state = value;

                // The entries are rebuilt only when the base menu list exists; the order added
                // below fixes the indexes 0 to 4 that the selection, increment and decrement
                // handlers switch on.
                if ((this.MenuEntries != null))
                {
                        MenuEntries.Clear();
                        // Labels are built from the static working fields, so a rebuild after a
                        // sign-in change keeps any edits the player has already made.
                        MenuEntry difficultyMenuEntry = new MenuEntry("Difficulty: " + difficultyNames[difficulty]);
                        MenuEntry useLevelSelectMenuEntry = new MenuEntry("Use Level Select?: " + (useLevelSelect ? "Yes" : "No"));
                        MenuEntry startingLevelMenuEntry = new MenuEntry("Starting Level: " + startingLevel);
                        MenuEntry musicVolumeMenuEntry = new MenuEntry("Music Volume: " + displayMusicVolume);
                        MenuEntry sfxVolumeMenuEntry = new MenuEntry("SFX Volume: " + displaySFXVolume);

                        MenuEntries.Add(difficultyMenuEntry);
                        MenuEntries.Add(useLevelSelectMenuEntry);
                        MenuEntries.Add(startingLevelMenuEntry);
                        MenuEntries.Add(musicVolumeMenuEntry);
                        MenuEntries.Add(sfxVolumeMenuEntry);
                }
            }
        }


       /// <summary>
       /// Opens a storage container on the given device.
       /// </summary>
       /// <param name="storageDevice">The device to open the container on. (System Storage device)</param>
       /// <param name="saveGameName">The name of the container.</param>
       /// <returns>The opened storage container.</returns>
        private static StorageContainer OpenContainer(StorageDevice storageDevice, string saveGameName)
        {
            // open a storage container
            IAsyncResult result = storageDevice.BeginOpenContainer(saveGameName, null, null);

            // wait for the WaitHandle to become signaled
            result.AsyncWaitHandle.WaitOne();

            // BeginOpenContainer followed by a blocking WaitOne makes this call synchronous, so
            // whoever calls it, including the constructor, waits until the container is open.
            StorageContainer container = storageDevice.EndOpenContainer(result);

            // close the wait handle
            result.AsyncWaitHandle.Close();

            return container;
        }


        /// <summary>
        /// Loads the game settings from System Storage. 
        /// </summary>
        /// <param name="device">The device to retreive the settings from. (System Storage Device)</param>
        private static void LoadGameSettings(StorageDevice device)
        {
            // When no settings file exists, the container is disposed and WorldRules keeps its
            // current values.
            StorageContainer container = OpenContainer(device, WorldRules.containerName);
            string filename = WorldRules.optionsFilename;

            if (!container.FileExists(filename))
            {
                container.Dispose();
                return;
            }

            // open the file
            Stream stream = container.OpenFile(filename, FileMode.Open);

            // Deserializing replaces WorldRules.gameSettings with a new object; its fields are
            // then copied into the individual WorldRules values that the rest of the game reads.
            XmlSerializer serializer = new XmlSerializer(typeof(WorldRules.GameSettingsData));
            WorldRules.gameSettings = (WorldRules.GameSettingsData)serializer.Deserialize(stream);

            // close the file and container
            stream.Close();
            container.Dispose();

            WorldRules.difficulty = WorldRules.gameSettings.difficulty;
            WorldRules.useLevelSelect = WorldRules.gameSettings.useLevelSelect;
            WorldRules.startingLevel = WorldRules.gameSettings.startingLevel;
            WorldRules.highestLevelCompleted = WorldRules.gameSettings.highestLevelCompleted;

            WorldRules.musicVolume = WorldRules.gameSettings.musicVolume;

            WorldRules.sfxVolume = WorldRules.gameSettings.sfxVolume;
        }


        /// <summary>
        /// Saves the game settings to System Storage.
        /// </summary>
        /// <param name="device">The system storage device to save to.</param>
        private static void SaveGameSettings(StorageDevice device)
        {
            // WorldRules.gameSettings must already hold an object, since its fields are written
            // here before it is serialized.
            WorldRules.gameSettings.difficulty = WorldRules.difficulty;
            WorldRules.gameSettings.useLevelSelect = WorldRules.useLevelSelect;
            WorldRules.gameSettings.startingLevel = WorldRules.startingLevel;
            WorldRules.gameSettings.highestLevelCompleted = WorldRules.highestLevelCompleted;
            
            WorldRules.gameSettings.musicVolume = WorldRules.musicVolume;
            WorldRules.gameSettings.sfxVolume = WorldRules.sfxVolume;

            StorageContainer container = OpenContainer(device, WorldRules.containerName);
            string filename = WorldRules.optionsFilename;

            // open the file
            Stream stream = container.OpenFile(filename, FileMode.Create);

            XmlSerializer serializer = new XmlSerializer(typeof(WorldRules.GameSettingsData));
            serializer.Serialize(stream, WorldRules.gameSettings);
            stream.Close();
            container.Dispose();
        }
        #endregion //Initialization

        #region Handle Input
        /// <summary>
        /// When the user cancels the options menu, go back to the main menu screen.
        /// </summary>
        /// <param name="playerIndex">Player index object.</param>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // IsExiting stays set during the transition off, so repeated cancels do not stop the
            // music, save the settings or exit the screen a second time.
            if (!IsExiting)
            {
                WorldRules.optionsMenuBGMusic.Stop(AudioStopOptions.Immediate);

                // The selections are committed and saved before ExitScreen, so later screens read
                // the new WorldRules values.
                OutputSelections();

                this.ExitScreen();
            }
        }


        /// <summary>
        /// Exits the current screen.
        /// </summary>
        protected void GoBack()
        {
            // RemoveScreen drops the screen from the manager and unloads its content at once,
            // without the transition that ExitScreen alone would play.
            ScreenManager.RemoveScreen(this);
            this.ExitScreen();
        }

        /// <summary>
        /// Exit game when clicking exit button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ExitMessageBoxAccepted(object sender, EventArgs e)
        {
            // Event handler with the standard sender and EventArgs signature; accepting closes the
            // whole game.
            ScreenManager.Game.Exit();
        }
        #endregion//Handle Input

        #region Update and Draw


        /// <summary>
        /// Updates the selected menu entries and handles profile/signin changes.
        /// </summary>
        /// <param name="gameTime">Standard game time object</param>
        /// <param name="otherScreenHasFocus"></param>
        /// <param name="coveredByOtherScreen"></param>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The player is always the screens controlling player when in Options
            if (Gamer.SignedInGamers[ControllingPlayer.Value] != null)
            {
                // ControllingPlayer must have a value here, because its Value is used to index the
                // signed-in gamers.
                Gamer.SignedInGamers[ControllingPlayer.Value].Presence.PresenceMode = GamerPresenceMode.SelectingAppSettings;
            }

            // The loop below stops at the first gamer signed in to Live; if none are, the state
            // becomes SignedInLocal, and with no gamers at all it becomes SignedOut.
            bool haveSignedInLivePlayer = false;

            if (Gamer.SignedInGamers.Count > 0)
            {
                foreach (SignedInGamer player in Gamer.SignedInGamers)
                {
                    if (!player.IsSignedInToLive)
                    {
                        continue;
                    }
                    else
                    {
                        haveSignedInLivePlayer = true;
                        break;
                    }
                }

                this.State = (haveSignedInLivePlayer) ? OptionsMenuState.SignedInLive : OptionsMenuState.SignedInLocal;
            }
            else
            {
                this.State = OptionsMenuState.SignedOut;
            }

            // The base update runs after State is set, so any rebuilt entries are in place before
            // the menu processes them.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
        #endregion//Update and Draw


        /// <summary>
        /// Handles a menu selection.
        /// </summary>
        /// <param name="entryIndex">The menu entry number.</param>
        /// <param name="playerIndex">The player index object.</param>
        #region Handle Selection
	    protected override void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            // Selecting an entry steps it forward, the same as the increment handler, so a single
            // button can cycle every option.
            switch (entryIndex)
            {
                case 0:
                    GameTypePlus();
                    MenuEntries[0].Text = "Difficulty: " + difficultyNames[difficulty];
                    break;
				case 1:
                    LevelSelectONOff();
                    MenuEntries[1].Text = "Use Level Select?: " + (useLevelSelect ? "Yes" : "No");
                    break;
                case 2:
                    ChangeStartingLevelPlus();
                    MenuEntries[2].Text = "Starting Level: " + startingLevel;
                    break;
                case 3:
                    ChangeMusicVolumePlus();
                    MenuEntries[3].Text = "Music Volume: " + displayMusicVolume;
                    break;
                case 4:
                    ChangeSFXVolumePlus();
                    MenuEntries[4].Text = "SFX Volume: " + displaySFXVolume;
                    break;
                case 5:
                    OnCancel(playerIndex);
                    break;

            }



            // All five labels are rewritten after the switch whichever case ran, so any field
            // changed as a side effect, such as useLevelSelect changed by a starting level change,
            // is shown at once.
            MenuEntries[0].Text = "Difficulty: " + difficultyNames[difficulty];
            MenuEntries[1].Text = "Use Level Select?: " + (useLevelSelect ? "Yes" : "No");
            MenuEntries[2].Text = "Starting Level: " + startingLevel;
            MenuEntries[3].Text = "Music Volume: " + displayMusicVolume;
            MenuEntries[4].Text = "SFX Volume: " + displaySFXVolume;
        }
    

        protected override void OnIncrementEntry( int entryIndex )
        {
            // Increment handler; each case calls the matching Plus helper, and level select simply
            // toggles in either direction.
            switch (entryIndex)
            {
                case 0:
                    GameTypePlus();
                    MenuEntries[0].Text = "Difficulty: " + difficultyNames[difficulty];
                    break;
				case 1:
                    LevelSelectONOff();
                    MenuEntries[1].Text = "Use Level Select?: " + (useLevelSelect ? "Yes" : "No");
                    break;
                case 2:
                    ChangeStartingLevelPlus();
                    MenuEntries[2].Text = "Starting Level: " + startingLevel;
                    break;
                case 3:
                    ChangeMusicVolumePlus();
                    MenuEntries[3].Text = "Music Volume: " + displayMusicVolume;
                    break;
                case 4:
                    ChangeSFXVolumePlus();
                    MenuEntries[4].Text = "SFX Volume: " + displaySFXVolume;
                    break;
                case 5:
                    break;
            }
            // Labels 0 to 3 are refreshed here; the SFX label is updated only in its own case.
            MenuEntries[0].Text = "Difficulty: " + difficultyNames[difficulty];
            MenuEntries[1].Text = "Use Level Select?: " + (useLevelSelect ? "Yes" : "No");
            MenuEntries[2].Text = "Starting Level: " + startingLevel;
            MenuEntries[3].Text = "Music Volume: " + displayMusicVolume;
        }


        protected override void OnDecrementEntry( int entryIndex )
        {
            // Decrement handler; it mirrors the increment handler but calls the Minus helpers.
            switch (entryIndex)
            {
                case 0:
                    GameTypeMinus();
                    MenuEntries[0].Text = "Difficulty: " + difficultyNames[difficulty];
                    break;
                case 1:
                    LevelSelectONOff();
                    MenuEntries[1].Text = "Use Level Select?: " + (useLevelSelect ? "Yes" : "No");
                    break;
                case 2:
                    ChangeStartingLevelMinus();
                    MenuEntries[2].Text = "Starting Level: " + startingLevel;
                    break;
                case 3:
                    ChangeMusicVolumeMinus();
                    MenuEntries[3].Text = "Music Volume: " + displayMusicVolume;
                    break;
                case 4:
                    ChangeSFXVolumeMinus();
                    MenuEntries[4].Text = "SFX Volume: " + displaySFXVolume;
                    break;
                case 5:
                    break;
            }
            // Refreshes every label after the change, including side effects on the level select
            // and starting level fields.
            MenuEntries[0].Text = "Difficulty: " + difficultyNames[difficulty];
            MenuEntries[1].Text = "Use Level Select?: " + (useLevelSelect ? "Yes" : "No");
            MenuEntries[2].Text = "Starting Level: " + startingLevel;
            MenuEntries[3].Text = "Music Volume: " + displayMusicVolume;
            MenuEntries[4].Text = "SFX Volume: " + displaySFXVolume;
        }
       
        #endregion//Handle Selection

        #region Handle switching between string


        /// <summary>
        /// Handles switching between games with different difficulty levels.
        /// </summary>
        void GameTypePlus()
        {
            // Wraps forward, so Very Hot at index 3 goes back to Cool at index 0.
            difficulty = (difficulty + 1) % difficultyNames.Length;
        }
        void GameTypeMinus()
        {
            // The C# remainder keeps the sign of the dividend, so from 0 this gives -1, and the
            // check below holds the value at 0 instead of wrapping to the top.
            difficulty = (difficulty - 1) % difficultyNames.Length;

            if (difficulty < 0)
            {
                difficulty = 0;
            }
        }


        /// <summary>
        /// Handles level select settings entries.
        /// </summary>
        void LevelSelectONOff()
        {
            // Turning level select on jumps straight to the highest completed level, and turning
            // it off resets the start to level 0.
            useLevelSelect = !useLevelSelect;

            if (useLevelSelect)
            {
                startingLevel = highestLevelCompleted;
            }
            else
            {
                startingLevel = 0;
            }
        }


        /// <summary>
        /// Handles incrementing the starting level.
        /// </summary>
        void ChangeStartingLevelPlus()
        {
            // Changing the starting level turns level select on as a side effect.
            useLevelSelect = true;
            startingLevel++;

            // Trial mode caps the start at level 2, and the next check caps it at the highest
            // completed level; for example, with the highest completed level at 5 and a start of
            // 5, the increment gives 6 and is capped back to 5.
            if (Guide.IsTrialMode)
            {
                if (startingLevel > 2)
                {
                    startingLevel = 2;
                }
            }

            if (startingLevel > highestLevelCompleted)
            {
                startingLevel = highestLevelCompleted;
            }

            // The level is also checked against the compiled content file BTKBLevel_N.xnb under
            // the content root, and the start falls back to 0 if that file is not there.
            if (!File.Exists(ScreenManager.Game.Content.RootDirectory + "/BTKBLevel_" + startingLevel + ".xnb"))
            {
                startingLevel = 0;
            }
        }


        /// <summary>
        /// Handles decrementing the starting level.
        /// </summary>
        void ChangeStartingLevelMinus()
        {
            useLevelSelect = true;
            // No lower bound is applied here; a start that goes below 0 is reset to 0 only if no
            // level file exists for that number.
            startingLevel--;

            if (!File.Exists(ScreenManager.Game.Content.RootDirectory + "/BTKBLevel_" + startingLevel + ".xnb"))
            {
                startingLevel = 0;
            }
        }


        /// <summary>
        /// Handles incrementing the music volume.
        /// </summary>
        void ChangeMusicVolumePlus2()
        {
            // Steps of 0.2 clamped to 0 to 2 match one step on the 0 to 10 display scale; this
            // variant changes the static musicVolume as well as WorldRules.
            musicVolume = MathHelper.Clamp(musicVolume + 0.2f, 0f, 2f);
            WorldRules.musicVolume = musicVolume;
        }


        /// <summary>
        /// Handles decrementing the music volume.
        /// </summary>
        void ChangeMusicVolumeMinus2()
        {
            musicVolume = MathHelper.Clamp(musicVolume - 0.2f, 0f, 2f);

            // A result below 0.2 is snapped to exactly 0.
            if (musicVolume < 0.2f)
            {
                musicVolume = 0f;
            }

            WorldRules.musicVolume = musicVolume;
        }

        void ChangeMusicVolumePlus()
        {
            // Display steps run from 0 to 10, and the stored volume is display / 5, so 7 gives 1.4
            // and 10 gives 2.0.
            displayMusicVolume++;

            if (displayMusicVolume > 10)
            {
                displayMusicVolume = 10;
            }

            // WorldRules is updated on every step, so the new volume takes effect before the menu
            // is closed.
            WorldRules.musicVolume = displayMusicVolume / 5f;
        }


        void ChangeMusicVolumeMinus()
        {
            displayMusicVolume--;

            if (displayMusicVolume < 0)
            {
                displayMusicVolume = 0;
            }

            WorldRules.musicVolume = displayMusicVolume / 5f;
        }



        /// <summary>
        /// Handles incrementing the SFX volume.
        /// </summary>
        void ChangeSFXVolumePlus()
        {
            // Same 0 to 10 display scale and display / 5 mapping as the music volume.
            displaySFXVolume++;

            if (displaySFXVolume > 10)
            {
                displaySFXVolume = 10;
            }

            WorldRules.sfxVolume = displaySFXVolume / 5f;

            // A cue is played after each change so the new SFX level can be heard straight away.
            Cue ringJingle = AudioManager.GetCue("Ring_Jingle");
            ringJingle.Play();
        }
        /// <summary>
        /// Handles decrementing the SFX volume.
        /// </summary>
        void ChangeSFXVolumeMinus()
        {
            // Clamped at 0, so pressing decrement at the bottom leaves the volume at 0 but still
            // plays the cue.
            displaySFXVolume--;

            if (displaySFXVolume < 0)
            {
                displaySFXVolume = 0;
            }

            WorldRules.sfxVolume = displaySFXVolume / 5f;


            Cue ringJingle = AudioManager.GetCue("Ring_Jingle");
            ringJingle.Play();
        }


        /// <summary>
        /// Finds the corrected share for the volume based on the float value.
        /// </summary>
        /// <param name="musicVolume"></param>
        /// <returns></returns>
        int CorrectedVolume(float musicVolume)
        {
            // Same truncating mapping as the constructor, for example 0.5 gives 2 and 2.0 gives
            // 10.
            return (int)(musicVolume * 5f);
        }

        /// <summary>
        /// Handles output of the menu selection.
        /// </summary>
        private void OutputSelections()
        {
            // Copies the working fields back into WorldRules; the volumes are recomputed from the
            // display values so the saved volume always matches what the menu showed.
            WorldRules.difficulty = difficulty;
            WorldRules.useLevelSelect = useLevelSelect;
            WorldRules.startingLevel = startingLevel;
            WorldRules.highestLevelCompleted = highestLevelCompleted;
            WorldRules.musicVolume = displayMusicVolume / 5f;
            WorldRules.sfxVolume = displaySFXVolume / 5f;

            // Saving happens only while the storage device is connected; otherwise the changes
            // live only in WorldRules for this session.
            if (PlatformerGame.deviceManager.Device.IsConnected)
            {
                SaveGameSettings(PlatformerGame.deviceManager.Device);
            }
        }


        #endregion//Handle switching between string

        #region Draw

        /// <summary>
        /// Draws the title, tag line and difficulty indicators, then the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            
            // Make the menu slide into place during transitions, using a
            // power curve to make things look more interesting.
            
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 titlePosition = new Vector2(viewportSize.X / 2, viewportSize.Y * 0.12f);
            
            // Squaring the transition position eases the movement, for example a position of 0.5
            // gives 0.25, so the title texture shifts up 64 pixels and the tag line down 64
            // pixels.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            if (ScreenState == ScreenState.TransitionOn)
                titlePosition.Y += transitionOffset * 256;
            else
                titlePosition.Y += transitionOffset * 512;
            

            #region Set up title lines..

            Texture2D tagTexture;
            
            //if player spent no money

            if (Guide.IsTrialMode)
            {
                tagTexture = trialTagLineTexture;
            }
            else
            {
                tagTexture = fullTagLineTexture;
            }



            // Title and tag line are centred horizontally by subtracting the texture width from
            // the viewport width and halving the result.
            Vector2 titleTexturePosition = new Vector2((viewportSize.X - titleTexture.Width) / 2, viewportSize.Y * WorldRules.menuTitleVerticalPosition);
            Vector2 tagTexturePosition = new Vector2((viewportSize.X - tagTexture.Width) / 2, viewportSize.Y * 0.76f);

            titleTexturePosition.Y -= transitionOffset * 256;
            tagTexturePosition.Y += transitionOffset * 256;
            #endregion //Set up title lines..

            Color tintColor = Color.White;

            this.ScreenManager.SpriteBatch.Begin();

            // Integer division of 255 by 255 gives 1, so every channel equals TransitionAlpha and
            // the textures fade along with the screen transition.
            Color objectColor = new Color(tintColor.R / 255 * TransitionAlpha, tintColor.G / 255 * TransitionAlpha, tintColor.B / 255 * TransitionAlpha, TransitionAlpha);   
            this.ScreenManager.SpriteBatch.Draw(titleTexture, titleTexturePosition, objectColor);
            // The exit button is drawn at a fixed x of 1030 and follows the title's vertical
            // position.
            this.ScreenManager.SpriteBatch.Draw(exitTexture, new Vector2(1030, titleTexturePosition.Y), objectColor);
            this.ScreenManager.SpriteBatch.Draw(tagTexture, tagTexturePosition, objectColor);

            objectColor = Color.White;
            objectColor = new Color(tintColor.R / 255 * TransitionAlpha, tintColor.G / 255 * TransitionAlpha, tintColor.B / 255 * TransitionAlpha, TransitionAlpha);
            
            // Draws difficulty + 1 chilli icons 25 pixels apart, centred near x 870; with
            // difficulty 2, three icons are drawn at x 823, 848 and 873, placed 285 pixels above
            // the tag line so they move with it.
            for( int i = 0; i < difficulty + 1; i++ )
            {
                this.ScreenManager.SpriteBatch.Draw(this.chilliTexture, new Vector2(870 - ((difficulty + 1) * 25 / 2) + (i * 25) - 10, tagTexturePosition.Y - 285), new Color(objectColor.R, objectColor.G, objectColor.B, TransitionAlpha));
            }


            // The sprite batch is ended before base.Draw, which draws the menu entries afterwards.
            this.ScreenManager.SpriteBatch.End();


            // Draw the menu.
            base.Draw(gameTime);
        }
        #endregion//Draw
        
    }//class
}//namespace
