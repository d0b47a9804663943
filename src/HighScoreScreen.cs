/*
 * Shows the shared high score table and, when given a real score, merges that score into the table
 * kept in a storage container, then writes the table back when the player leaves. Update runs a
 * staged sequence keyed to timer progress: past 0.25 an empty zero score is inserted, which
 * reloads the stored table; past 0.5 the player's own score is inserted; past 0.7, for a score of
 * -1, saved settings are loaded instead. Draw reveals the rows one by one, highlights the newly
 * inserted row and plays a sound for it once. Pressing B only sets a flag, and the screen exits
 * once the timer is no longer active, saving the scores if they changed and raising Accepted.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

using System.Xml.Serialization;

namespace Billy_The_Kidney_Bean
{
    /// <summary>
    /// The high score screen. Inserts the player's score into the currently
    /// stored set (if high enough), and shows the current high scores.
    /// </summary>
    public class HighScoreScreen : GameScreen
    {
        #region Fields
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        /// <summary>
        /// Set true once the timer is no longer active, and cleared while it runs; together with
        /// CloseScreen it gates leaving the screen.
        /// </summary>
        bool timeOver = false;

        IAsyncResult result;
        object stateobj;
        bool GameSaveRequested = false;

        /// <summary>
        /// Pending insertion of the player's own score, chosen in the constructor and cleared once
        /// the insertion has run.
        /// </summary>
        bool InsertNow = false;
        /// <summary>
        /// Pending settings load, used only when the screen was opened with a score of -1.
        /// </summary>
        bool LoadSettings = false;
        bool SaveNow = true;
        bool CloseScreen = false;
        /// <summary>
        /// Starts true so that every visit reloads the stored table before anything is drawn or
        /// inserted.
        /// </summary>
        bool InsertDummy = true;
        /// <summary>
        /// Raised by a successful insertion and cleared by Draw right after the cue plays, so the
        /// sound is heard once per new entry.
        /// </summary>
        bool NewHighScoreSound = false;
        /// <summary>
        /// Only a real insertion sets this, so simply viewing the table never writes it back to
        /// storage.
        /// </summary>
        bool ScoresChanged = false;
        bool SettingsChanged = false;

        GamePadState currentState;

        SpriteFont smallFont;

        Texture2D titleTexture0;

        Texture2D questionBoxTexture;
        Texture2D chilliTexture;
        Texture2D exitTexture;
        Texture2D blankTexture;

        Color saveColor = Color.Orange;

        SpriteFont BBFont;
        SpriteFont BBLrgFont;

        Timer timer = new Timer();

        /// <summary>
        /// Table row of the newly inserted score, or -1 when nothing was inserted; Draw compares
        /// each row index against it.
        /// </summary>
        int flashIndex;

        /// <summary>
        /// The player's result as passed to the constructor, held until the timed insertion uses
        /// it.
        /// </summary>
        string myName;
        int myDifficulty;
        int myLevelsCompleted;
        int myScore;

        /// <summary>
        /// Delegate and event for clients to register for "accepted" notifications:
        /// </summary>
        public event EventHandler<EventArgs> Accepted;

        /// <summary>
        /// Delegate and event for clients to register for "cancelled" notifications:
        /// </summary>
        public event EventHandler<EventArgs> Cancelled;
        #endregion

        #region Structs
        public struct HighScoreData
        {
            /// <summary>
            /// Initialize a new HighScoreData instance for a specific number of high
            /// scores.
            /// </summary>
            public HighScoreData(int count)
            {
                PlayerName = new string[count];
                Score = new int[count];
                LevelsCompleted = new int[count];
                GameType = new int[count];
                Count = count;
            }

            public string[] PlayerName;
            public int[] Score;
            public int[] LevelsCompleted;
            public int[] GameType;

            public int Count;
        }

        public struct GameSettingsData
        {
            public int difficulty;
            public bool useLevelSelect;
            public int startingLevel;
            public int highestLevelCompleted;
            public float musicVolume;
            public float sfxVolume;

        }
        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public HighScoreScreen(string myName, int myScore, int myLevelsCompleted, int myDifficulty)
        {
            TransitionOnTime = TimeSpan.FromSeconds(WorldRules.menuTransOnTime);
            TransitionOffTime = TimeSpan.FromSeconds(WorldRules.menuTransOffTime);

            this.myName = myName;
            this.myScore = myScore;
            this.myLevelsCompleted = myLevelsCompleted;
            this.myDifficulty = myDifficulty;


            // A score of -1 means there is no game result to record, so only saved settings are
            // loaded; for example HighScoreScreen(name, -1, 0, 0) never inserts anything.
            if (myScore == -1)
            {
                InsertNow = false;
                LoadSettings = true;
            }
            else
            {
                InsertNow = true;
                LoadSettings = false;
            }
            flashIndex = -1;

            

            // All staged steps below and the row reveal in Draw are measured against this timer's
            // PercentComplete.
            timer.Start(4);
        }


        /// <summary>
        /// Load graphics content for the screen.
        /// </summary>
        public override void LoadContent()
        {
            // Both fonts load the same asset; Draw writes all table text with BBLrgFont.
            BBFont = ScreenManager.Game.Content.Load<SpriteFont>("Fonts/MirLargeFont2");
            BBLrgFont = ScreenManager.Game.Content.Load<SpriteFont>("Fonts/MirLargeFont2");
            blankTexture = ScreenManager.Game.Content.Load<Texture2D>("blank");
            titleTexture0 = ScreenManager.Game.Content.Load<Texture2D>("Titles/HighScoresTitle");
            questionBoxTexture = ScreenManager.Game.Content.Load<Texture2D>("Screens/BillyScene01");
            exitTexture = ScreenManager.Game.Content.Load<Texture2D>("BEXIT");
            chilliTexture = ScreenManager.Game.Content.Load<Texture2D>("Sprites/Powerup");
        }


        /// <summary>
        /// Unload graphics content for the screen.
        /// </summary>
        public override void UnloadContent()
        {
        }


        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the menu.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            PlatformerGame.bloom.Settings = BloomSettings.PresetSettings[5];

            // The shared request flag is set only once, after early timer progress and while the
            // system guide is hidden.
            if (!WorldRules.storageDeviceRequested && !Guide.IsVisible && (timer.PercentComplete > 0.05f))
            {
                WorldRules.storageDeviceRequested = true;
            }

            //if the save box is up and its not...
            //...then we can request to save.
            if (SaveNow && 
                !Guide.IsVisible && !GameSaveRequested)
            {
                GameSaveRequested = true;
                SaveNow = false;
            }

            // With a zero score, no stored entry is beaten unless it is negative, so this step
            // mainly loads the stored table into WorldRules.highScores.
            if (InsertDummy && (timer.PercentComplete > 0.25f))
            {
                InsertHighScore("", 0, 0, 0);
                InsertDummy = false;
                saveColor = Color.OrangeRed;
            }

            // Runs after the reload above, so the player's score is ranked against the stored
            // table rather than whatever was in memory.
            if (InsertNow && (timer.PercentComplete > 0.5f))
            {
                InsertHighScore(myName, myScore, myLevelsCompleted, myDifficulty);
                InsertNow = false;
                saveColor = Color.Red;
            }

            // The flag is cleared whether or not a device is connected, so settings are attempted
            // only once per visit.
            if (LoadSettings && (timer.PercentComplete > 0.7f))
            {
                if (PlatformerGame.deviceManager.Device.IsConnected)
                {
                    LoadGameSettings(PlatformerGame.deviceManager.Device);            
                }
                LoadSettings = false;
                saveColor = Color.White;
            }

            
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // The timer only advances while the system guide is hidden, so the staged steps pause
            // while the guide is shown.
            if (timer.IsActive)
            {
                timeOver = false;
                if (!Guide.IsVisible) timer.Update(gameTime);
            }
            else timeOver = true;

            // Leaving needs both the finished timer and a B press; pressing B early just sets
            // CloseScreen and the exit waits for the timer.
            if ((timeOver) && (CloseScreen))
            {
                // Storage is written only when a real insertion changed the table and the device
                // is still connected.
                if (PlatformerGame.deviceManager.Device.IsConnected && ScoresChanged)
                {
                    SaveHighScores(PlatformerGame.deviceManager.Device);
                }


                // Tell the world that we're done.
                if (Accepted != null)
                    Accepted(this, EventArgs.Empty);
                
                ExitScreen();
            }
        }


        /// <summary>
        /// Handles input for the screen.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Passing null as the player accepts B from any controller, and the B key on the
            // keyboard counts as well.
            PlayerIndex playerIndex;

            if ((input.IsNewButtonPress(Buttons.B, null, out playerIndex))
                || (input.IsNewKeyPress(Keys.B, null, out playerIndex)))
            {
                CloseScreen = true;

            }
        }

        /// <summary>
        /// Draws the screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Color menuColor = Color.White;
            Vector2 titlePosition = new Vector2((viewportSize.X - titleTexture0.Width) / 2, viewportSize.Y * WorldRules.menuTitleVerticalPosition);

            // The title slides up by TransitionPosition squared times 256 pixels; at position 0.5
            // it sits 64 pixels higher, fully off it sits 256 higher.
            titlePosition.Y -= (float)Math.Pow(TransitionPosition, 2) * 256;

            ScreenManager.SpriteBatch.Begin();

            // menuColor.R / 255 is integer division, so for white each channel becomes 1 ×
            // TransitionAlpha, giving a grey that fades with the alpha.
            Color color = new Color(menuColor.R / 255 * TransitionAlpha, menuColor.G / 255 * TransitionAlpha, menuColor.B / 255 * TransitionAlpha, TransitionAlpha);

            ScreenManager.SpriteBatch.Draw(titleTexture0, titlePosition, color);

            // The exit prompt appears only late in the timer, at a fixed x and following the
            // title's sliding y.
            if (timer.PercentComplete > 0.85) ScreenManager.SpriteBatch.Draw(exitTexture, new Vector2(1030, titlePosition.Y), color);

            for (int i = 0; i < WorldRules.highScores.Count; i++)
            {
                //Flash if recently updated...
                bool isMe = (flashIndex == i);

                int xOffset = 0;
                int yOffset = 0;

                // Row i appears once PercentComplete reaches 0.3 + i/30, so row 0 shows at 0.3 and
                // row 3 at 0.4; slots whose name is null are skipped.
                if (WorldRules.highScores.PlayerName[i] != null && i <= (timer.PercentComplete - 0.3) * 30)
                {
                    
                    Vector2 namePosition = new Vector2(400, 225 + i * 45);
                    Vector2 scorePosition = new Vector2(800, 225 + i * 45);
                    Vector2 levelPosition = new Vector2(900, 225 + i * 45);
                    Vector2 difficultyPosition = new Vector2(1000, 225 + i * 45);

                    Color iconColor = WorldRules.BoardColors[8];
                    
                    // The header colour ends as yellow before the alpha is applied below.
                    iconColor = Color.Yellow;

                    iconColor = new Color(iconColor.R, iconColor.G, iconColor.B, TransitionAlpha);

                    // Scales each channel by TransitionAlpha so the headers fade together with the
                    // screen.
                    iconColor = new Color(iconColor.R * TransitionAlpha / 255, iconColor.G * TransitionAlpha / 255, iconColor.B * TransitionAlpha / 255, TransitionAlpha);

                    float textScale = 1.3f;

                    // Long names shrink to fit 280 pixels: a name measuring 250 at scale 1.3 would
                    // be 325 wide, so the scale becomes 280 / 250 = 1.12.
                    if (ScreenManager.BBLrgFont.MeasureString(WorldRules.highScores.PlayerName[i]).X * textScale > 280)
                    {
                        textScale = 280 / (ScreenManager.BBLrgFont.MeasureString(WorldRules.highScores.PlayerName[i]).X);
                    }

                    // The column headers are drawn once, with row 0, in row 0's slot; every entry
                    // is then drawn one slot lower through the (i + 1) offsets.
                    if (i == 0)
                    {
                        namePosition = new Vector2(400, 225 + i * 45);

                        Font.DrawSFScaled(ScreenManager.SpriteBatch, BBLrgFont, (int)namePosition.X + xOffset, (int)namePosition.Y + yOffset, "Player", new Color(iconColor.R, iconColor.G, iconColor.B, TransitionAlpha), 0, 2.6f, 1.4f, 1, 1, isMe, true, 1);

                        scorePosition = new Vector2(800, 225 + i * 45);

                        Font.DrawSFScaled(ScreenManager.SpriteBatch, BBLrgFont, (int)scorePosition.X + xOffset, (int)scorePosition.Y + yOffset, "Score", new Color(iconColor.R, iconColor.G, iconColor.B, TransitionAlpha), 0, 1.8f, 1.4f, 1, 1, isMe, true, 2);

                        levelPosition = new Vector2(900, 225 + i * 45);

                        Font.DrawSFScaled(ScreenManager.SpriteBatch, BBLrgFont, (int)levelPosition.X + xOffset, (int)levelPosition.Y + yOffset, "Lvl", new Color(iconColor.R, iconColor.G, iconColor.B, TransitionAlpha), 0, 1.2f, 1.4f, 1, 1, isMe, true, 1);

                        difficultyPosition = new Vector2(1000, 225 + i * 45);

                        Font.DrawSFScaled(ScreenManager.SpriteBatch, BBLrgFont, (int)difficultyPosition.X + xOffset, (int)difficultyPosition.Y + yOffset, "Game", new Color(iconColor.R, iconColor.G, iconColor.B, TransitionAlpha), 0, 1.2f, 1.4f, 1, 1, isMe, true, 1);
                    }

                    // Each rank gets its own shade: row 0 is (170, 100, 80) and row 3 is (230,
                    // 130, 50).
                    Color scoreColor = new Color(170 + i * 20, 100 + i * 10, 80 - i * 10);
                    scoreColor = new Color(scoreColor.R,
                        scoreColor.G,
                        scoreColor.B,
                        TransitionAlpha);

                    // Scales by alpha in the same way as the headers; at alpha 128 a red of 170
                    // becomes 170 × 128 / 255 = 85.
                    scoreColor = new Color(scoreColor.R * TransitionAlpha / 255, scoreColor.G * TransitionAlpha / 255, scoreColor.B * TransitionAlpha / 255, TransitionAlpha);

                    //Highlight the newly inserted score...
                    if (isMe)
                    {
                        // The newly inserted row is drawn in white instead of its rank shade.
                        Color pulseColor = Color.White;

                        scoreColor = new Color(pulseColor.R,
                        Color.White.G,
                        Color.White.B,
                        TransitionAlpha);


                        if (NewHighScoreSound)
                        {
                            AudioManager.PlayCue("FoundSecret");
                            NewHighScoreSound = false;
                        }


                    }
                    // One slot below the header line, matching the header offset described above.
                    namePosition = new Vector2(400, 225 + (i + 1) * 45);

                    Font.DrawSFScaled(ScreenManager.SpriteBatch, BBLrgFont, (int)namePosition.X + xOffset, (int)namePosition.Y + yOffset, WorldRules.highScores.PlayerName[i], 
                        new Color(scoreColor.R, scoreColor.G, scoreColor.B, TransitionAlpha), 0, textScale, 1.2f, 1, 1, isMe, true, 1);

                    scorePosition = new Vector2(800, 225 + (i + 1) * 45);

                    Font.DrawSFScaled(ScreenManager.SpriteBatch, BBLrgFont, (int)scorePosition.X + xOffset, (int)scorePosition.Y + yOffset, WorldRules.highScores.Score[i].ToString(), 
                        new Color(scoreColor.R, scoreColor.G, scoreColor.B, TransitionAlpha), 0, 1.2f, 1.2f, 1, 1, isMe, true, 2);

                    levelPosition = new Vector2(900, 225 + (i + 1) * 45);

                    Font.DrawSFScaled(ScreenManager.SpriteBatch, BBLrgFont, (int)levelPosition.X + xOffset, (int)levelPosition.Y + yOffset, WorldRules.highScores.LevelsCompleted[i].ToString(), 
                        new Color(scoreColor.R, scoreColor.G, scoreColor.B, TransitionAlpha), 0, 1, 1.2f, 1, 1, isMe, true, 1);

                    difficultyPosition = new Vector2(1000, 225 + (i + 1) * 45);

                    Color chilliColor = Color.White;

                    chilliColor = new Color(chilliColor.R * TransitionAlpha / 255, chilliColor.G * TransitionAlpha / 255, chilliColor.B * TransitionAlpha / 255, TransitionAlpha);

                    // Draws GameType + 1 icons centred near the column; for GameType 2 the offset
                    // is 75 / 2 = 37 in integer maths, giving x values 953, 978 and 1003.
                    for (int j = 0; j < WorldRules.highScores.GameType[i] + 1; j++)
                    {
                        ScreenManager.SpriteBatch.Draw
                            (chilliTexture, new Vector2(difficultyPosition.X - (WorldRules.highScores.GameType[i] + 1) * 25 / 2 + j * 25 - 10,
                                difficultyPosition.Y), new Color(chilliColor.R, chilliColor.G, chilliColor.B, TransitionAlpha));
                    }
                }
            }

            ScreenManager.SpriteBatch.End();
        }

        #endregion

        /// <summary>Opens the named storage container on the given device,
        /// waiting until it is available.</summary>
        private static StorageContainer OpenContainer(StorageDevice storageDevice, string saveGameName)
        {
            // Open a storage container.
            IAsyncResult result =
                storageDevice.BeginOpenContainer(saveGameName, null, null);

            // Wait for the WaitHandle to become signalled.
            result.AsyncWaitHandle.WaitOne();

            // Ending the asynchronous call with the same result object returns the opened
            // container.
            StorageContainer container = storageDevice.EndOpenContainer(result);

            // Close the wait handle.
            result.AsyncWaitHandle.Close();

            return container;
        }

        #region select storage device handling

        /// <summary>
        /// Reloads the stored table first when a device is connected, replacing the in-memory copy,
        /// then places the score above the first entry it strictly beats. Ties rank below existing
        /// entries: inserting 300 into 500, 300, 100 gives 500, 300, 300 and drops the 100.
        /// </summary>
        void InsertHighScore(string myName, int myScore, int myLevelsCompleted, int myDifficulty)
        {
            if (PlatformerGame.deviceManager.Device.IsConnected)
            {
                LoadHighScores(PlatformerGame.deviceManager.Device);
            }

            // find out if what we played wasn't a high score
            int insertIndex = -1;

            // The search stops at the first lower score, which keeps the table sorted from highest
            // to lowest.
            for (int i = 0; i < WorldRules.highScores.Count; i++)
            {
                if (myScore > WorldRules.highScores.Score[i])
                {
                    insertIndex = i;
                    break;
                }
            }
            // When no entry is beaten the table is left as it is, nothing flashes and nothing will
            // be saved.
            if (insertIndex > -1)
            {
                // Shifts every lower entry down one slot, working from the bottom so no entry is
                // overwritten before it is copied; the last entry falls off the table.
                for (int i = WorldRules.highScores.Count - 1; i > insertIndex; i--)
                {
                    WorldRules.highScores.PlayerName[i] = WorldRules.highScores.PlayerName[i - 1];
                    WorldRules.highScores.Score[i] = WorldRules.highScores.Score[i - 1];
                    WorldRules.highScores.LevelsCompleted[i] = WorldRules.highScores.LevelsCompleted[i - 1];
                    WorldRules.highScores.GameType[i] = WorldRules.highScores.GameType[i - 1];
                }
                WorldRules.highScores.PlayerName[insertIndex] = myName;
                WorldRules.highScores.Score[insertIndex] = myScore;
                WorldRules.highScores.LevelsCompleted[insertIndex] = myLevelsCompleted;
                WorldRules.highScores.GameType[insertIndex] = myDifficulty;

                // Marks the row to highlight, the sound to play and the change that must be saved
                // on exit.
                flashIndex = insertIndex;
                NewHighScoreSound = true;
                ScoresChanged = true;
            }
        }

        /// <summary>
        /// FileMode.Create replaces any existing file, so the whole table is rewritten each time.
        /// </summary>
        static void SaveHighScores(StorageDevice device)
        {
            // Open a storage container.
            StorageContainer container = OpenContainer(device, WorldRules.containerName);

            // Add the high scores filename to the file path.
            string filePath = WorldRules.hiscoreFilename;

            // Open the file, creating it if necessary.

            Stream stream = container.OpenFile(filePath, FileMode.Create);

            // The finally block closes the stream and disposes the container even if serialization
            // throws, so the container is always released.
            try
            {
                // Convert the object to XML data and put it in the stream.
                XmlSerializer serializer = new XmlSerializer(typeof(WorldRules.HighScoreData));
                serializer.Serialize(stream, WorldRules.highScores);
            }
            finally
            {
                // Close the file.
                stream.Close();

                // Dispose the container, to commit changes.
                container.Dispose();
            }
        }

        /// <summary>
        /// Loads the stored table into WorldRules.highScores; the container is opened the same way
        /// as for saving.
        /// </summary>
        static void LoadHighScores(StorageDevice device)
        {
            // Open a storage container.
            StorageContainer container = OpenContainer(device, WorldRules.containerName);

            // Add the high scores filename to the file path.
            string filePath = WorldRules.hiscoreFilename;

            // With no saved file, slots 0 to 7 are filled with built-in entries, so the table
            // needs a Count of at least 8; any other slots keep their current values.
            if (!container.FileExists(filePath))
            {
                // If the file doesn't exist, make a fake one...
                WorldRules.highScores.PlayerName[0] = "Nacho Ned";
                WorldRules.highScores.GameType[0] = 2;
                WorldRules.highScores.LevelsCompleted[0] = 11;
                WorldRules.highScores.Score[0] = 20080;

                WorldRules.highScores.PlayerName[1] = "Pinto Pete";
                WorldRules.highScores.GameType[1] = 3;
                WorldRules.highScores.LevelsCompleted[1] = 10;
                WorldRules.highScores.Score[1] = 20000;

                WorldRules.highScores.PlayerName[2] = "ElvishJumpSuit";
                WorldRules.highScores.GameType[2] = 3;
                WorldRules.highScores.LevelsCompleted[2] = 9;
                WorldRules.highScores.Score[2] = 19680;

                WorldRules.highScores.PlayerName[3] = "Chilli Dog";
                WorldRules.highScores.GameType[3] = 0;
                WorldRules.highScores.LevelsCompleted[3] = 8;
                WorldRules.highScores.Score[3] = 16000;

                WorldRules.highScores.PlayerName[4] = "Taco Bill";
                WorldRules.highScores.GameType[4] = 1;
                WorldRules.highScores.LevelsCompleted[4] = 8;
                WorldRules.highScores.Score[4] = 15000;

                WorldRules.highScores.PlayerName[5] = "Guaco The Mole";
                WorldRules.highScores.GameType[5] = 2;
                WorldRules.highScores.LevelsCompleted[5] = 7;
                WorldRules.highScores.Score[5] = 14000;

                WorldRules.highScores.PlayerName[6] = "Salsa Sam";
                WorldRules.highScores.GameType[6] = 1;
                WorldRules.highScores.LevelsCompleted[6] = 6;
                WorldRules.highScores.Score[6] = 10000;

                WorldRules.highScores.PlayerName[7] = "Refried Rita";
                WorldRules.highScores.GameType[7] = 1;
                WorldRules.highScores.LevelsCompleted[7] = 2;
                WorldRules.highScores.Score[7] = 5000;
            }
            else
            {
                // Open the file.
                Stream stream = container.OpenFile(filePath, FileMode.Open);

                // Read the data from the file.
                XmlSerializer serializer = new XmlSerializer(typeof(WorldRules.HighScoreData));
                // A saved file replaces the whole table, including Count and every array, with its
                // deserialized contents.
                WorldRules.highScores = (WorldRules.HighScoreData)serializer.Deserialize(stream);

                // Close the file.
                stream.Close();
            }

            // Dispose the container, to commit changes.
            container.Dispose();
        }

        /// <summary>
        /// Reads saved options and copies each field into the matching WorldRules value.
        /// </summary>
        static void LoadGameSettings(StorageDevice device)
        {
            // Open a storage container.
            StorageContainer container = OpenContainer(device, WorldRules.containerName);

            // Add the options filename to the file path.
            string filePath = WorldRules.optionsFilename;

            // With no options file the current settings are left unchanged and the container is
            // released before returning.
            if (!container.FileExists(filePath))
            {
                // If the file doesn't exist, do nothing...
                container.Dispose();
                return;
            }
            else
            {
                // Open the file.
                Stream stream = container.OpenFile(filePath, FileMode.Open);

                // Read the data from the file.
                XmlSerializer serializer = new XmlSerializer(typeof(WorldRules.GameSettingsData));
                WorldRules.gameSettings = (WorldRules.GameSettingsData)serializer.Deserialize(stream);

                // Close the file.
                stream.Close();
            }

            // Dispose the container, to commit changes.
            container.Dispose();

            //Transfer data to game...
            WorldRules.difficulty = WorldRules.gameSettings.difficulty;
            // These copies run only after a file was read, so WorldRules values change only when
            // saved settings exist.
            WorldRules.useLevelSelect = WorldRules.gameSettings.useLevelSelect;
            WorldRules.startingLevel = WorldRules.gameSettings.startingLevel;
            WorldRules.highestLevelCompleted = WorldRules.gameSettings.highestLevelCompleted;
            WorldRules.musicVolume = WorldRules.gameSettings.musicVolume;
            WorldRules.sfxVolume = WorldRules.gameSettings.sfxVolume;
        }


        #endregion
    }
}
