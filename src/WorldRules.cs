#region Using Statements
using System;
using System.Linq;
using System.Xml.Serialization;

using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
#endregion

namespace Billy_The_Kidney_Bean
{
    #region World Rules
    public class WorldRules
    {
        #region File Constants

        /// <summary>
        /// Starts the storage selector for player one, keeps the handle in the static result field,
        /// and blocks the calling thread until it completes.
        /// </summary>
        public static bool IsStorageDeviceOK()
        {
            result = StorageDevice.BeginShowSelector(PlayerIndex.One, null, null);
            
            while (!result.IsCompleted)
            {
            }
            storageDevice = StorageDevice.EndShowSelector(result);
            return true;
        }

        /// <summary>
        /// File names for saved options and high scores, inside the container named below.
        /// </summary>
        public const string optionsFilename = "BTKBOptions.sav";
        public const string hiscoreFilename = "BTKBHighscores.sav";
        public const string containerName = "BillyTheKidneyBean";

        /// <summary>
        /// Stores the GameSettingsData instance with the settings data.
        /// </summary>
        public static GameSettingsData gameSettings;

        /// <summary>
        /// Stores the high score data for the instance.
        /// </summary>
        public static HighScoreData highScores = new HighScoreData(8);

        /// <summary>
        /// Creates a struct to hold high score data.
        /// </summary>
        public struct HighScoreData
        {
            /// <summary>
            /// High score holder
            /// </summary>
            public string[] PlayerName;
            /// <summary>
            /// High score holder
            /// </summary>
            public int[] Score;
            /// <summary>
            /// High score holder
            /// </summary>
            public int[] LevelsCompleted;
            /// <summary>
            /// High score holder
            /// </summary>
            public int[] GameType;
            /// <summary>
            /// Stores how many high scores there are.
            /// </summary>
            public int Count;


            /// <summary>
            /// Allocates empty arrays for the high score records.
            /// </summary>
            /// <param name="count">
            /// Stores the number of high score records there are.
            /// </param>
            public HighScoreData(int count )
            {
                // The four arrays are parallel: index i in each describes the same high score
                // record. Count equals their length.
                PlayerName = new string[count];
                Score = new int[count];
                LevelsCompleted = new int[count];
                GameType = new int[count];

                Count = count;
            }
        }

       
        /// <summary>
        /// GameSettingsData will be serialized to the player's profile.
        /// Any fields you want to be stored should be placed in this class.
        /// Strings work well, but you cannot use "string?".
        /// </summary>
        public struct GameSettingsData
        {
            /// <summary>
            /// Each field has the same name and type as a static setting in WorldRules: difficulty,
            /// useLevelSelect, startingLevel, highestLevelCompleted, musicVolume and sfxVolume.
            /// </summary>
            public int difficulty;
            public bool useLevelSelect;
            public int startingLevel;
            public int highestLevelCompleted;
            public float musicVolume;
            public float sfxVolume;
        }

        public static int ScoreLimit = 10;
        public static AsteroidDensity AsteroidDensity = AsteroidDensity.Low;
        public static WallStyle WallStyle = WallStyle.Three;
        public static bool MotionBlur = true;
        public static bool NeonEffect = true;

        public static bool storageDeviceRequested = false;
        public static StorageDevice storageDevice;
        public static StorageContainer storageContainer;
        public static IAsyncResult result;
        #endregion

        #region Game Timings

        /// <summary>
        /// Times in seconds for menu transitions.
        /// </summary>
        public static double menuTransOnTime = 0.5;
        public static double menuTransOffTime = 0.3;

        public static float menuTitleVerticalPosition = 0.03f;
        #endregion

        #region Avaliable actions
        /// <summary>
        /// Stored as an int, so it must be compared against GameType values cast to int.
        /// </summary>
        public static int currentGameType = (int)GameType.Hangman;
        public static bool allowNewPlayers;
        #endregion

        #region Gameplay rules
        public static int currentActivePlayer = 0;                              // Currently active player

        public static int currentTileSet = 0;                                   // Specifies the current Tileset
        public static int totalPlayers = 4;                                     // How many players are playing
        public static int totalAlivePlayers = 0;                                // How many players are still alive
        public static bool debug = true;                                        // Allow debug code and HUD to be shown
        public static bool gameWon = false;                                     // Is the game won
        public static bool gameStarted = false;                                 // Has the game started or not
        /// <summary>
        /// Per-player arrays hold four entries indexed 0 to 3, matching totalPlayers and
        /// colorOfPlayer.
        /// </summary>
        public static bool[] activePlayer = new bool[4] {false,false,false,false};
        public static bool[] readyPlayer = new bool[4] {false,false,false,false};
        public static bool[] alivePlayer = new bool[4]{true,true,true,true};
        public static int[] playerTotalMarks = new int[4];                      // Marks of the players
        public static int[] playerTotalScore = new int[4];                      // Runnign total score
        public static int[] playerQuestionScore = new int[4];                   // Score from address the current question
        public static int[] playerScore = new int[4];                           // Score of the player
        public static int[] playerPercent = new int[4];                         // Percentage of the player
        public static int[] playerGrade = new int[4] { 0, 0, 0, 0 };            // 0 - F, 1 - D, 2 - C, 3 - B, 4 - A, 5 - A*
        public static double questionTime = 15.0;                               // Question time per player
        public static double[] playerResponseTime = new double[4];              // Current time avaliable for responses
        public static string[] playerResponse = new string[4] { "", "", "", "" }; // Current response to be checked

        public static string lastCorrectAnswer = "";

        public static bool[] playerResponded = new bool[4];                     // Has that player answered the current question
        /// <summary>
        /// Each player starts with 9 hangman lives.
        /// </summary>
        public static int[] hangmanLife = new int[4] { 9, 9, 9, 9 };            // How many lives left if HANGMAN!
        public static int[] featureIcon = new int[4] { -1, -1, -1, -1 };        // holds the current icon for the icon feature

        public static Color[] colorOfPlayer = new Color[4] {Color.LawnGreen, Color.Red,
            Color.CornflowerBlue, Color.Yellow };                               // What color is each player

        public static Color currentBoardColor = Color.White;                    // What color is the current board opened by the
                                                                                // player with the marker?

        public static readonly Color[] BoardColors =
        {
            Color.Wheat,
            Color.AntiqueWhite,
            Color.Fuchsia,
            Color.Lime,
            Color.LightSeaGreen,
            Color.LightGray,
            Color.Gold,
            Color.Aquamarine,
            Color.Orange,
            Color.LightPink,  
            Color.Lavender,
            Color.OrangeRed,
            Color.Plum,
            Color.Tan,
            Color.YellowGreen,
            Color.Azure,
            Color.Aqua,
            Color.Salmon,
        };
        #endregion

        #region Messages
        public static bool getNewRound = false;
        public static bool getNewQuestion = false;
        public static bool markingTime = false;
        public static QuestionType getNewQuestionType;
        public static bool activeMarking = false;
        public static bool activeQuestion = false;
        public static bool killGameplayScreen = false;
        public static int questionNumber = 0;
        public static int questionOrder = 0;

        public static string gameWonMessage = "";
        public static Color gameWonMessageColor = Color.White;

        public static string matchWonMessage = "";
        public static Color matchWonMessageColor = Color.White;

        /// <summary>
        /// VideoMessageBoxScreen cycles through these lines in order. The last entry wraps back to
        /// the first, so order and count decide the sequence shown.
        /// </summary>
        public static readonly string[] OtherCredits =
        {
            "Lvl 14 Music - (Oppressive Gloom) Kevin MacLeod (incompetech.com)",
            "Thanks to Kevin for sharing his music so generously.",
            "Special thanks to Sam Fielding for his list of improvements.",
            "Many thanks to all the other supporters of the project!"
        };
        #endregion

        #region Splash Screen
        public static bool splashScreen = true;
        #endregion

        #region LevelSelect/Cutscene Data

        public static int difficulty = 1;                       // General state of the game difficulty settings
        public static int startingLevel = 0;                    // Current starting level of the player
        public static int highestLevelCompleted = 0;            // Highest level the player has completed

        public static bool useLevelSelect = true;

        public static float musicVolume = 1.0f;                 // General music volume for the game
        public static float sfxVolume = 1.0f;                   // General sound effects volume for the game

        /// <summary>
        /// Currently serialized tilemap font
        /// </summary>
        public static FontStyle currentTileStyle;

        public static Cue optionsMenuBGMusic;

        #endregion

    }
    #endregion

    #region Enumerations

    /// <summary>
    /// Stored as int in currentGameType, so reordering the members changes what each stored value
    /// means.
    /// </summary>
    public enum GameType
    {
        Pairs,
        Hangman,
        Random,
        Both
    };

    public enum AsteroidDensity
    {
        None,
        Low,
        Medium,
        High
    }

    public enum WallStyle
    {
        None,
        One,
        Two,
        Three
    }

    public enum QuestionType
    {
        EQ,
        MC,
        TF,
        Term,
        Calc,
        Unit
    }

    /// <summary>
    /// LoadingScreen waits for Active before it counts the remaining screens.
    /// </summary>
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden
    }

    public enum StorageDeviceSelectorEventResponse
    {
        /// <summary>
        /// Don't show the StorageDeviceSelector form after fetching it.
        /// </summary>
        None,

        /// <summary>
        /// Prompt the user to choose a StorageDevice form the selection box.
        /// </summary>
        Prompt,

        /// <summary>
        /// Force-choose the StorageDevice without notifying the user.
        /// </summary>
        Force
    };

    #endregion

    #region FontNames

    public enum SFName
    {
        /// <summary>
        /// BBTinyFont is pinned to 0, and the rest follow as 1 and 2.
        /// </summary>
        BBTinyFont = 0, 
        BBFont, 
        BBLrgFont
    };

    /// <summary>
    /// Callers pass these as ints, for example (int)FontStyle.Letterset, which is 0. Reordering the
    /// members changes the values sent.
    /// </summary>
    public enum FontStyle
    {
        Letterset,
        cat_tiles,
        Keypads,
        grade_Tiles,
        Tileset3,
        Tileset4,
        Tileset5,
        Tileset13,
        Tileset14,
        PirateTiles,
        Small,
        Large,
        Hangman,
        ScoreFields,
        Icons,
        Tilebacks,
        Selectors,
        RoundsFont,
        Font01
    }
    #endregion
}
