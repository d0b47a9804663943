using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using ProjectMercury;
using ProjectMercury.Particles;
using ProjectMercury.Emitters;
using ProjectMercury.Renderers;
using TiledLib;



namespace Billy_The_Kidney_Bean
{
    /// <summary>
    /// A uniform grid of tiles with collections of gems and enemies.
    /// The level owns the player as well as bullets, enemies and gems.
    /// </summary>
    class Level : IDisposable
    {
        private const int EntityLayer = 2;
        /// <summary>
        /// Rate at which leftover time becomes score after the exit is reached: each whole second
        /// removed from the clock adds 5 points, so 60 seconds left end up as 300 points.
        /// </summary>
        private const int PointsPerSecond = 5;

        // Physical structure of the level.
        private Tile[,] tiles;
        /// <summary>
        /// Three parallax background layers chosen by layerSet in the constructor; Draw renders
        /// them in index order, so index 0 is painted first and sits furthest back.
        /// </summary>
        private Layer[] layers;
        /// <summary>
        /// The tile map loaded as "BTKBLevel_" plus the level index. LoadTiles reads its Collision
        /// and Pickups layers, and Draw toggles the visibility of its named layers to draw it in
        /// two passes.
        /// </summary>
        private Map map;

        /// <summary>
        /// Triggered three times side by side over every gem whose IsSelfDestroyed flag is set, and
        /// once per frame over a gem still marked IsSelfDestruct.
        /// </summary>
        public ParticleEffect levelFieldEffect;
		/// <summary>
		/// Smoke plume fired 60 pixels below each self-destroyed gem every frame.
		/// </summary>
		public ParticleEffect levelSmokeEffect;
        /// <summary>
        /// Fired every frame over power-up and poison gems, and five times over a collected gem
        /// that is poison or carries no positive point value.
        /// </summary>
        public ParticleEffect levelFXEffect;
        /// <summary>
        /// Shows balloon messages. TriggerBalloonMessage swaps the texture of its first entry
        /// before each trigger, and Draw renders it without the camera transform, so its positions
        /// are screen coordinates.
        /// </summary>
        public ParticleEffect messageFXEffect;
        /// <summary>
        /// One effect per decimal digit: entry d is loaded from "DigitRelease" plus d, so
        /// OnGemCollected can spell out any point value by triggering the entry for each digit.
        /// </summary>
        public ParticleEffect[] digitFXEffect;
        /// <summary>
        /// Ten balloon textures, where entry n is the picture for BalloonMessage value n; they are
        /// loaded at the end of the constructor.
        /// </summary>
        private Texture2D[] particleSprite;
		/// <summary>
		/// Shared renderer for every particle effect in the level; its content is loaded once in
		/// LoadParticles, so it must exist before that method runs.
		/// </summary>
		public Renderer levelFXRenderer;

        /// <summary>
        /// The ordinal of each value (TimeExtended is 0, DoorLocked is 9) is used directly as the
        /// index into particleSprite, so adding or reordering values shifts which texture a message
        /// shows.
        /// </summary>
        public enum BalloonMessage
        {
            TimeExtended,
            Danger,
            ExtraLife,
            RecordTime,
            Smart,
            Wow,
            DoorOpen,
            GetMoving,
            ObjectsFound,
            DoorLocked
        }


        /// <summary>
        /// Null until LoadTiles meets the Start property; LoadTiles throws if the map never
        /// supplies one, so after construction it is always set.
        /// </summary>
        public Player Player
        { get { return player; } }
        public int Score
        { get { return score; } }
        public string LevelTitle
        { get { return levelTitle; } }
        /// <summary>
        /// A value from 0 to 6 taken from the map's LayerSet property. It stays 0, the Cavern set,
        /// when the property is missing or holds an unrecognised name.
        /// </summary>
        public int LayerSet
        { get { return layerSet; } }



        // Entities in the level.
        private Player player;
        /// <summary>
        /// Filled by LoadMovableTile. UpdateMovableTiles moves each entry and carries the player
        /// along when the player stands on it.
        /// </summary>
        public List<MovableTile> movableTiles = new List<MovableTile>();
        private List<ParticleFX> sparkles = new List<ParticleFX>();
        /// <summary>
        /// Every collectable made by LoadGemTile: ordinary and coloured gems, fuel rods, time
        /// extensions, self-destruct items, poison, power-ups, bullets and coloured keys. The int
        /// passed to the Gem constructor tells them apart.
        /// </summary>
        private List<Gem> gems = new List<Gem>();
        /// <summary>
        /// Apples live here from load until one hits the player or kills an enemy, which removes it
        /// from the list.
        /// </summary>
        private List<Apple> apples = new List<Apple>();
        /// <summary>
        /// Filled by LoadEnemyTile for monsters, fixed guns and crawlers. Entries are never removed
        /// here; dead enemies stay and are skipped by the IsAlive checks.
        /// </summary>
        public List<Enemy> enemies = new List<Enemy>();
        /// <summary>
        /// Flyers (spaceships and rockets) spawned from Flyer properties; like enemies, they stay
        /// in the list after they are killed.
        /// </summary>
        public List<Flyer> flyers = new List<Flyer>();
        /// <summary>
        /// Doors spawned by LoadDoorTile; they are updated and drawn every frame but take no part
        /// in collisions handled here.
        /// </summary>
        public List<Door> doors = new List<Door>();
        /// <summary>
        /// Decorative animated sprites from PassiveSprite properties; Draw renders them with the
        /// pickups, behind the player.
        /// </summary>
        public List<PassiveSprite> passiveSprites = new List<PassiveSprite>();
        


        // Key locations in the level.        
        private Vector2 start = new Vector2(0, 0);
		/// <summary>
		/// Marker meaning "no exit yet"; Point compares by value, so the checks against it in
		/// LoadExitTile and LoadTiles work on copies.
		/// </summary>
		private static readonly Point InvalidPosition = new Point(-1, -1);
		/// <summary>
		/// Pixel centre of the exit tile. Update finishes the level when the grounded player's
		/// bounding rectangle contains this point.
		/// </summary>
		private Point exit = InvalidPosition;
        // Level game state.
        public float cameraPosition = 0.0f;
        /// <summary>
        /// Together with cameraPosition, this is the camera's top-left corner in world pixels.
        /// ScrollCamera changes both and clamps them to the level's pixel size.
        /// </summary>
        public float cameraPositionYAxis = 0.0f;
        /// <summary>
        /// Score the player must pass for the next extra life. Zero means "not yet computed", and
        /// the first call to Update replaces it.
        /// </summary>
        private int NextLife;
        private int score;
        private string levelTitle;
        private int layerSet;
        /// <summary>
        /// Once true it stays true for this level and switches Update into the time-to-points tally
        /// branch.
        /// </summary>
        private bool reachedExit;
        public bool SelfDestructSet { get; set; }
        /// <summary>
        /// UpdateFlyers clears this and RenderFlyerEffects before updating any flyer, so a value
        /// set during a frame lasts only until the next flyer pass.
        /// </summary>
        public bool UpdatedFlyerEffects { get; set; }
        public bool RenderFlyerEffects { get; set; }
        /// <summary>
        /// UpdateEnemies clears this and RenderAlienEffects at the start of each enemy pass, in the
        /// same way as the flyer flags.
        /// </summary>
        public bool UpdatedAlienEffects { get; set; }
        public bool RenderAlienEffects { get; set; }
        /// <summary>
        /// Clock for the level. Update lowers it and clamps it at zero at the end of each call, and
        /// a value of exactly zero freezes everything except player physics.
        /// </summary>
        private TimeSpan timeRemaining;
        public bool ReachedExit { get { return reachedExit; } }
        /// <summary>
        /// Public setter, so other code can change the clock directly, for example to add time;
        /// Update still clamps any negative value to zero.
        /// </summary>
        public TimeSpan TimeRemaining
        {
            get { return timeRemaining; }
            set { timeRemaining = value; }
        }

        /// <summary>
        /// Created per level, so everything loaded through it can be released together by Dispose
        /// without touching content owned elsewhere.
        /// </summary>
        ContentManager content;
        public ContentManager Content {  get { return content; } }

        SoundEffect exitReachedSound;


        /// <summary>
        /// Fixed seed, so the BlockA variants chosen by LoadVarietyTile come out the same each time
        /// a given level is built.
        /// </summary>
        Random random = new Random(354668);

        /// <summary>
        /// Constructs a new level.
        /// </summary>
        /// <param name="serviceProvider">
        /// The service provider that will be used to construct a ContentManager.
        /// </param>
        /// <param name="path">
        /// The absolute path to the level file to be loaded.
        /// </param>        
        public Level(IServiceProvider serviceProvider, string path, int startingScore, int levelIndex, int currentLives, int currentShotsLeft )
        {
            //set current score as a result of bonuses etc            
            score = startingScore;
            
            //Special Rocket Blast
            SelfDestructSet = false;
            // Create a new content manager to load content used just by this level.
            content = new ContentManager(serviceProvider, "Content");

            // Set the time
			timeRemaining = TimeSpan.FromMinutes(5.0);

			// The level index picks the map asset, so levelIndex 3 loads "BTKBLevel_3"; a missing
			// asset makes Load throw and the level is not built.
			map = Content.Load<Map>("BTKBLevel_" + levelIndex);

            // The renderer takes the game's graphics device service and must exist before
            // LoadParticles, which loads its content.
            levelFXRenderer = new SpriteBatchRenderer { GraphicsDeviceService = PlatformerGame.graphics };
            levelFXEffect = new ParticleEffect();
            levelFieldEffect = new ParticleEffect();
            levelSmokeEffect = new ParticleEffect();
            // Both arrays have exactly ten slots, one per digit for the digit effects and one per
            // BalloonMessage value for the textures.
            digitFXEffect = new ParticleEffect[10];
            particleSprite = new Texture2D[10];
            
            // Determine the time remaining and level title, as well as it's layer set and how to draw it
            levelTitle = null;
            // Properties are read in map order; if a name appears twice, the later value
            // overwrites the earlier one.
            foreach (Property property in map.Properties)
            {
                
                        
                // Each recognised set name maps to the switch case that builds the matching
                // background layers; any other text leaves layerSet unchanged.
                if (property.Name == "LayerSet")
                {
                    if (property.RawValue == "Cavern")
                    { layerSet = 0; }
                    if (property.RawValue == "DesertWhite")
                    { layerSet = 1; }
                    if (property.RawValue == "DesertOrange")
                    { layerSet = 2; }
                    if (property.RawValue == "GreenFields")
                    { layerSet = 3; }
                    if (property.RawValue == "Canyon")
                    { layerSet = 4; }
                    if (property.RawValue == "AlienCavern")
                    { layerSet = 5; }
                    if (property.RawValue == "DesertNight")
                    { layerSet = 6; }

                
                
                


                
                                       
                }

                if (property.Name == "LevelTime")
                {
                    double time;
                    time = Convert.ToDouble(property.RawValue);
                    time -= 0.1 * WorldRules.difficulty * time;
                    timeRemaining = TimeSpan.FromMinutes(time);
                }

                // The title stays null when the map has no LevelTitle property.
                if (property.Name == "LevelTitle")
                {
                    levelTitle = property.RawValue;
                }

            }

            // LoadTiles creates the player and the entity lists, so it has to run before the
            // Player property is used two lines below.
            LoadTiles(levelIndex);
            LoadParticles();
            
            // Lives and shots carried over from the previous level replace whatever the new Player
            // starts with.
            Player.Lives = currentLives;
            Player.ShotsLeft = currentShotsLeft;
            


            // Create Parallax Layers for this level
            layers = new Layer[3];

            // Each case builds three layers from back to front. The numbers and tint go to Layer
            // unchanged; sets 1, 2, 3 and 6 use the same textures and numbers and differ only in
            // sky texture and tint.
            switch (layerSet)
            {

                case (0):
                    // Cavern Layer Set
                    layers[0] = new Layer(Content, "Backgrounds/AlienCavXBG", 0.05f, 0.0f, 0f, Color.White);
                    layers[1] = new Layer(Content, "Backgrounds/AlienCavXBG", 0.1f, 0.0f, 0f, Color.White);
                    layers[2] = new Layer(Content, "Backgrounds/CavFG", 0.2f, 0.0f, 0, Color.White);

                    break;

                case (1):
                    
                    // White Desert Layer Set
                    layers[0] = new Layer(Content, "Backgrounds/ClearSky", 0.1f, 0, 0, Color.White);
                    layers[1] = new Layer(Content, "Backgrounds/DesBG", 0.2f, 0.005f, 80, Color.White);
                    layers[2] = new Layer(Content, "Backgrounds/DesFG", 0.4f, 0.02f, 550, Color.White);

                    

                    break;

                case (2):
                    
                    // Orange Desert Layer Set
                    
                    layers[0] = new Layer(Content, "Backgrounds/CloudySky", 0.1f, 0, 0, Color.Orange);
                    layers[1] = new Layer(Content, "Backgrounds/DesBG", 0.2f, 0.005f, 80, Color.LightGray);
                    layers[2] = new Layer(Content, "Backgrounds/DesFG", 0.4f, 0.02f, 550, Color.Gray);

                   

                    break;

                case (3):

                    // Green Desert Layer Set

                    layers[0] = new Layer(Content, "Backgrounds/CloudySky", 0.1f, 0, 0, Color.White);
                    layers[1] = new Layer(Content, "Backgrounds/DesBG", 0.2f, 0.005f, 80, Color.White);
                    layers[2] = new Layer(Content, "Backgrounds/DesFG", 0.4f, 0.02f, 550, Color.White);

                    

                    break;

                case (4):

                    // Canyon Layer Set

                    layers[0] = new Layer(Content, "Backgrounds/ClearSky", 0.05f, 0, 0, Color.White);
                    layers[1] = new Layer(Content, "Backgrounds/CanBG", 0.1f, 0.015f, 120, Color.White);
                    layers[2] = new Layer(Content, "Backgrounds/CanFG", 0.2f, 0.03f, 590, Color.White);

                    break;

                case (5):

                    // Alien Cavern Layer Set

                    layers[0] = new Layer(Content, "Backgrounds/AlienCavXBG", 0.05f, 0.00f, 0, Color.White);
                    layers[1] = new Layer(Content, "Backgrounds/AlienCavBG", 0.1f, 0.00f, 0, Color.White);
                    layers[2] = new Layer(Content, "Backgrounds/CavFG", 0.2f, 0, 0, Color.White);

                    break;

                case (6):

                    // Grey Desert Layer Set

                    layers[0] = new Layer(Content, "Backgrounds/CloudySky", 0.1f, 0, 0, Color.Gray);
                    layers[1] = new Layer(Content, "Backgrounds/DesBG", 0.2f, 0.005f, 80, Color.Gray);
                    layers[2] = new Layer(Content, "Backgrounds/DesFG", 0.4f, 0.02f, 550, Color.Gray);

                    break;


                default:
                    layers[0] = new Layer(Content, "Backgrounds/ClearSky", 0.05f, 0, 0, Color.White);
                    layers[1] = new Layer(Content, "BackgroundsCanBG", 0.1f, 0.015f, 80, Color.White);
                    layers[2] = new Layer(Content, "Backgrounds/CanFG", 0.2f, 0.03f, 550, Color.White);
                    break;
            }

            // Loads textures named "0" to "9" from Sprites\BalloonMessages, so the file number
            // equals the BalloonMessage value that uses it.
            for (int j = 0; j < 10;j++)
            {
                particleSprite[j] = Content.Load<Texture2D>("Sprites\\BalloonMessages\\" + j );
            }
        }

        /// <summary>
        /// Every effect goes through Load, LoadContent and Initialise in that order before it can
        /// be triggered or updated; the renderer's content is loaded here as well.
        /// </summary>
        private void LoadParticles()
        {
            for (int i = 0; i < 10; i++)
            {
                // Entry i comes from "DigitRelease" plus i, which is why OnGemCollected can index
                // this array with a digit value from 0 to 9.
                digitFXEffect[i] = Content.Load<ParticleEffect>("EffectLibrary\\Digits\\DigitRelease" + i);
                digitFXEffect[i].LoadContent(Content);
                digitFXEffect[i].Initialise();
            }

            messageFXEffect = Content.Load<ParticleEffect>("EffectLibrary\\BalloonRelease");
            messageFXEffect.LoadContent(Content);
            messageFXEffect.Initialise();

            levelFXEffect = Content.Load<ParticleEffect>("EffectLibrary\\CampFire2");
            levelFXEffect.LoadContent(Content);
            levelFXEffect.Initialise();
            levelFXRenderer.LoadContent(Content);
            
            levelFieldEffect = Content.Load<ParticleEffect>("EffectLibrary\\BeamMeUp");
            levelFieldEffect.LoadContent(Content);
            levelFieldEffect.Initialise();

            levelSmokeEffect = Content.Load<ParticleEffect>("EffectLibrary\\BasicSmokePlume");
            levelSmokeEffect.LoadContent(Content);
            levelSmokeEffect.Initialise();
        }

        /// <summary>
        /// Iterates over every tile in the map layers and loads its
        /// appearance and behavior. This method also validates that the
        /// map is well-formed with a player start point, exit, etc.
        /// </summary>
        /// <param name="levelindex">
        /// The index of the level being loaded.
        /// </param>
        private void LoadTiles(int levelindex)
        {
            // The grid takes its size from the map, and Width and Height read this array, so the
            // loops below and every later bounds check depend on this line running first.
            tiles = new Tile[map.Width, map.Height];

            // Pickups spawns entities and Collision decides movement. If either layer is missing
            // or is not a tile layer, the cast yields null and the first access in the loop
            // throws.
            TileLayer Walls = map.GetLayer("Collision") as TileLayer;
            TileLayer Pickups = map.GetLayer("Pickups") as TileLayer;


            // Loop over every tile position
            for (int y = 0; y < Height; ++y)
            {
                // Rows are walked top to bottom and columns left to right. Each cell is built from
                // its Pickups entry first and its Collision entry second.
                for (int x = 0; x < Width; ++x)
                {
                    // to load each tile.
                    char tileType = '.';
                    
                    // The size checks allow the Pickups layer to be smaller than the map; cells
                    // outside it or with no tile spawn nothing.
                    if ((x < Pickups.Width && y < Pickups.Height) && Pickups.Tiles[x, y] != null)
                    {
                        // Every property on the tile is checked, so a tile with several recognised
                        // properties spawns several entities, and the last match decides which
                        // Tile is stored in the cell.
                        foreach (Property property in Pickups.Tiles[x, y].Properties)
                        {
                            // Gem type codes used here: 0 gem, 1 power-up, 2 poison, 3 bullets, 4
                            // red, 5 purple, 6 fuel rod, 7 to 12 keys, 13 time extension, 14
                            // self-destruct. Every one returns a passable tile with no texture.
                            if (property.Name == "Gem")
                            {
                                tileType = 'G';
                                tiles[x, y] = LoadGemTile(x, y, 0);
                            }
                            if (property.Name == "RedGem")
                            {
                                tileType = 'H';
                                tiles[x, y] = LoadGemTile(x, y, 4);
                            }
                            if (property.Name == "PurpleGem")
                            {
                                tileType = 'I';
                                tiles[x, y] = LoadGemTile(x, y, 5);
                            }
                            if (property.Name == "FuelRod")
                            {
                                tileType = 'F';
                                tiles[x, y] = LoadGemTile(x, y, 6);
                            }
                            if (property.Name == "TimeExtend")
                            {
                                tileType = 'T';
                                tiles[x, y] = LoadGemTile(x, y, 13);
                            }
                            if (property.Name == "SelfDestruct")
                            {
                                tileType = 'T';
                                tiles[x, y] = LoadGemTile(x, y, 14);
                            }
                            // LoadStartTile throws if a start was already found, so a map with two
                            // Start properties fails to load.
                            if (property.Name == "Start")
                            {
                                tileType = '1';
                                tiles[x, y] = LoadStartTile(x, y);
                            }
                            if (property.Name == "End")
                            {
                                tileType = 'X';
                                tiles[x, y] = LoadExitTile(x, y);
                            }
                            if (property.Name == "Poison")
                            {
                                tileType = 'Q';
                                tiles[x, y] = LoadGemTile(x, y, 2);
                            }
                            if (property.Name == "Powerup")
                            {
                                tileType = 'P';
                                tiles[x, y] = LoadGemTile(x, y, 1);
                            }
                            if (property.Name == "Bullets")
                            {
                                tileType = 'b';
                                tiles[x, y] = LoadGemTile(x, y, 3);
                            }
                            if (property.Name == "Apple")
                            {
                                tileType = 'K';
                                tiles[x, y] = LoadAppleTile(x, y);
                            }
                            // Only the values "A" and "R" spawn a flyer; any other value is
                            // ignored and the cell stays empty.
                            if (property.Name == "Flyer")
                            {
                                if (property.RawValue == "A")
                                {
                                    tileType = 'S';
                                    tiles[x, y] = LoadFlyerTile(x, y, "SpaceshipA");
                                }
                                if (property.RawValue == "R")
                                {
                                    tileType = 'R';
                                    tiles[x, y] = LoadFlyerTile(x, y, "RocketA");
                                }

                            }
                            // The last argument to LoadEnemyTile is the toughness handed to the
                            // Enemy, so "B" builds MonsterB with 2 and "E" builds MonsterE with 1.
                            if (property.Name == "Monster")
                            {
                                if (property.RawValue == "A")
                                {
                                    tileType = 'A';
                                    tiles[x, y] = LoadEnemyTile(x, y, "MonsterA", 1);
                                }
                                if (property.RawValue == "B")
                                {
                                    tileType = 'B';
                                    tiles[x, y] = LoadEnemyTile(x, y, "MonsterB", 2);
                                }

                                if (property.RawValue == "C")
                                {
                                    tileType = 'C';
                                    tiles[x, y] = LoadEnemyTile(x, y, "MonsterC", 3);
                                }
                                if (property.RawValue == "D")
                                {
                                    tileType = 'D';
                                    tiles[x, y] = LoadEnemyTile(x, y, "MonsterD", 4);
                                }
                                if (property.RawValue == "E")
                                {
                                    tileType = 'E';
                                    tiles[x, y] = LoadEnemyTile(x, y, "MonsterE", 1);
                                }
                                // The fixed gun leaves tileType at '.', so the blank-space step
                                // below replaces the returned tile with a new passable one; the
                                // Enemy it added stays in the list.
                                if (property.RawValue == "X")
                                {
                                    tiles[x, y] = LoadEnemyTile(x, y, "FixedGun", 4);
                                }

                            }
                            // Crawlers use the same Enemy class and list as monsters, with
                            // toughness 0 for the blob and 3 for the bot.
                            if (property.Name == "Crawler")
                            {
                                if (property.RawValue == "Blob")
                                {
                                    tiles[x, y] = LoadEnemyTile(x, y, "CrawlerBlob", 0);
                                }
                                if (property.RawValue == "Bot")
                                {
                                    tiles[x, y] = LoadEnemyTile(x, y, "CrawlerBot", 3);
                                }
                            }
                            // All doors use the DoorA sprites facing left and differ only in tint;
                            // Key properties use the same six colour names.
                            if (property.Name == "Door")
                            {
                                if (property.RawValue == "Silver")
                                {
                                    tiles[x, y] = LoadDoorTile(x, y, "DoorA", FaceDirection.Left, Color.Silver);
                                }

                                if (property.RawValue == "Gold")
                                {
                                    tiles[x, y] = LoadDoorTile(x, y, "DoorA", FaceDirection.Left, Color.Gold);
                                }
                                if (property.RawValue == "Blue")
                                {
                                    tiles[x, y] = LoadDoorTile(x, y, "DoorA", FaceDirection.Left, Color.Blue);
                                }
                                if (property.RawValue == "Red")
                                {
                                    tiles[x, y] = LoadDoorTile(x, y, "DoorA", FaceDirection.Left, Color.Red);
                                }
                                if (property.RawValue == "Green")
                                {
                                    tiles[x, y] = LoadDoorTile(x, y, "DoorA", FaceDirection.Left, Color.Green);
                                }
                                if (property.RawValue == "Purple")
                                {
                                    tiles[x, y] = LoadDoorTile(x, y, "DoorA", FaceDirection.Left, Color.Purple);
                                }
                                
                            }
                            // Keys are gems with codes 7 to 12, in the colour order Silver, Gold,
                            // Blue, Red, Green, Purple.
                            if (property.Name == "Key")
                            {
                                if (property.RawValue == "Silver")
                                {
                                    tiles[x, y] = LoadGemTile(x, y, 7);
                                }

                                if (property.RawValue == "Gold")
                                {
                                    tiles[x, y] = LoadGemTile(x, y, 8);
                                }

                                if (property.RawValue == "Blue")
                                {
                                    tiles[x, y] = LoadGemTile(x, y, 9);
                                }
                                if (property.RawValue == "Red")
                                {
                                    tiles[x, y] = LoadGemTile(x, y, 10);
                                }
                                if (property.RawValue == "Green")
                                {
                                    tiles[x, y] = LoadGemTile(x, y, 11);
                                }
                                if (property.RawValue == "Purple")
                                {
                                    tiles[x, y] = LoadGemTile(x, y, 12);
                                }
                            }

                            // The last argument is the frame time passed to each PassiveSprite,
                            // for example 0.02 for the wall fan and 0.25 for the consoles.
                            if (property.Name == "PassiveSprite")
                            {
                                if (property.RawValue == "Radar")
                                {
                                    tiles[x, y] = LoadPassiveSprite(x, y, "RadarSprite", FaceDirection.Right, Color.White, 0.1f);
                                }
                                if (property.RawValue == "TapeReel")
                                {
                                    tiles[x, y] = LoadPassiveSprite(x, y, "TapeReel", FaceDirection.Left, Color.Yellow, 0.06f);
                                }
                                if (property.RawValue == "Fan")
                                {
                                    tiles[x, y] = LoadPassiveSprite(x, y, "WallFan", FaceDirection.Right, Color.Brown, 0.02f);
                                }
                                if (property.RawValue == "Computer")

                                {
                                    tiles[x, y] = LoadPassiveSprite(x, y, "Console", FaceDirection.Left, Color.LightCyan, 0.25f);
                                }
                                if (property.RawValue == "Computer2")
                                {
                                    tiles[x, y] = LoadPassiveSprite(x, y, "Console2", FaceDirection.Left, Color.LightCyan, 0.25f);
                                }
                                if (property.RawValue == "ComputerDisplay")
                                {
                                    tiles[x, y] = LoadPassiveSprite(x, y, "ComputerDisplay", FaceDirection.Left, Color.White, 0.22f);
                                }
                            }
                                                          

                        }
                    }
                    

                    // The Collision layer is read after Pickups, so on a cell that has both, the
                    // collision tile replaces the pickup's returned tile while the spawned entity
                    // stays in its list.
                    if ((x < Walls.Width && y < Walls.Height) && Walls.Tiles[x, y] != null)
                        {
                            foreach (Property property in Walls.Tiles[x, y].Properties)
                            {
                               
                              
                                // tileType is reset for every property, so only the kind of the
                                // last property on the collision tile decides whether the
                                // blank-space step below runs; a Passable property leaves it at
                                // '.'.
                                tileType = '.';
                               
                                
                                
                                if (property.Name == "Solid")
                                {
                                    tileType = '#';
                                    // Picks one of BlockA0 to BlockA6 at random for each solid
                                    // cell, so walls vary in look but not in collision.
                                    tiles[x, y] = LoadVarietyTile("BlockA", 7, TileCollision.Impassable);
                                }
                                if (property.Name == "Passable")
                                {
                                    tileType = '.';
                                }

                                if (property.Name == "Platform")
                                {
                                    tileType = '-';
                                    tiles[x, y] = LoadTile("Platform", TileCollision.Platform);
                                }
                                if (property.Name == "Ladder")
                                {
                                    tileType = 'L';
                                    // Ladders, bouncy cells, slopes and stoppers carry no texture;
                                    // the map layers drawn in Draw supply their look, and the grid
                                    // holds only the collision kind.
                                    tiles[x, y] = new Tile(null, TileCollision.Ladder);
                                }
                                if (property.Name == "Bouncy")
                                {
                                    tileType = '$';
                                    tiles[x, y] = new Tile(null, TileCollision.Bouncy);
                                }
                                if (property.Name == "SlopedBLTR")
                                {
                                    tileType = '<';
                                    tiles[x, y] = new Tile(null, TileCollision.SlopedBLTR);
                                }
                                if (property.Name == "SlopedTLBR")
                                {
                                    tileType = '>';
                                    tiles[x, y] = new Tile(null, TileCollision.SlopedTLBR);
                                }
                                // The two ints are the tile's direction: (1,0) horizontal, (0,1)
                                // vertical, and (1,-1) or (-1,-1) diagonal. The grid cell itself
                                // becomes passable because the MovableTile carries the collision
                                // kind.
                                if (property.Name == "MovingTile")
                                {
                                    tileType = 'M';
                                    tiles[x, y] = LoadMovableTile(levelindex, x, y, 1, 0, TileCollision.Impassable);
                                }
                                if (property.Name == "MovingPlatform")
                                {
                                    tileType = 'm';
                                    tiles[x, y] = LoadMovableTile(levelindex, x, y, 1, 0, TileCollision.Platform);
                                }

                                if (property.Name == "LiftTile")
                                {
                                    tileType = '!';
                                    tiles[x, y] = LoadMovableTile(levelindex, x, y, 0, 1, TileCollision.Impassable);
                                }

                                if (property.Name == "LiftTilePlatform")
                                {
                                    tileType = '!';
                                    tiles[x, y] = LoadMovableTile(levelindex, x, y, 0, 1, TileCollision.Platform);
                                }

                                if (property.Name == "LiftTileBLTR")
                                {
                                    tileType = '!';
                                    tiles[x, y] = LoadMovableTile(levelindex, x, y, 1, -1, TileCollision.Impassable);
                                }

                                if (property.Name == "LiftTileBRTL")
                                {
                                    tileType = '!';
                                    tiles[x, y] = LoadMovableTile(levelindex, x, y, -1, -1, TileCollision.Impassable);
                                }

                                if (property.Name == "TileStopper")
                                {
                                    tileType = '?';
                                    tiles[x, y] = new Tile(null, TileCollision.TileStopper);
                                }
                            }
                        }

                        // A cell whose last property set no kind, or which had no properties at
                        // all, gets a fresh passable tile; this also overwrites tiles returned for
                        // doors, keys, crawlers and passive sprites, which were passable already.
                        if (tileType == '.')
                        {
                            // Blank space
                            tiles[x, y] = new Tile(null, TileCollision.Passable);
                        }
                }
            }


         

            // Verify that the level has a beginning and an end.
            if (Player == null)
                throw new NotSupportedException("A level must have a starting point.");
            // Start and exit are checked only after the whole grid is built, so a map missing
            // either throws at the end of loading rather than partway through.
            if (exit == InvalidPosition)
                throw new NotSupportedException("A level must have an exit.");

        }

     

        /// <summary>
        /// Places the MovableTile at the pixel centre of cell (x, y) with the given direction
        /// vector. The stored grid tile is passable, so only the MovableTile blocks movement.
        /// </summary>
        private Tile LoadMovableTile(int levelindex, int x, int y, int vX, int vY, TileCollision collision)
        {
            Point MovableTilePos = GetBounds(x, y).Center;
            movableTiles.Add(new MovableTile(this, levelindex, new Vector2(MovableTilePos.X, MovableTilePos.Y), new Vector2(vX, vY), collision));
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Loads "Tiles/" plus the name through the level's ContentManager, which hands back the
        /// same texture for repeated names instead of loading it again.
        /// </summary>
        private Tile LoadTile(string name, TileCollision collision)
        {
            return new Tile(Content.Load<Texture2D>("Tiles/" + name), collision);
        }


        /// <summary>
        /// random.Next(7) returns 0 to 6, so baseName "BlockA" gives an asset from BlockA0 to
        /// BlockA6.
        /// </summary>
        private Tile LoadVarietyTile(string baseName, int variationCount, TileCollision collision)
        {
            int index = random.Next(variationCount);
            return LoadTile(baseName + index, collision);
        }


        /// <summary>
        /// The checked Player is set only here, so this guard is what limits a level to one start.
        /// </summary>
        private Tile LoadStartTile(int x, int y)
        {
            if (Player != null)
                throw new NotSupportedException("A level may only have one starting point.");

            // The start point is saved so StartNewLife can put the player back on this spot after
            // each death.
            start = GetBounds(x, y).GetBottomCenter();
            player = new Player(this, start);

            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Same single-use guard as the start: exit leaves InvalidPosition only once.
        /// </summary>
        private Tile LoadExitTile(int x, int y)
        {
            if (exit != InvalidPosition)
                throw new NotSupportedException("A level may only have one exit.");

            // Only the centre point is kept, so reaching the exit means covering that one pixel
            // while standing on the ground.
            exit = GetBounds(x, y).Center;

            return LoadTile("Exit", TileCollision.Passable);
        }

        /// <summary>
        /// Enemies spawn from the cell's GetBottomCenter point; the grid cell itself stays empty
        /// and passable.
        /// </summary>
        private Tile LoadEnemyTile(int x, int y, string spriteSet, int toughness)
        {
            Vector2 position = GetBounds(x, y).GetBottomCenter();
            enemies.Add(new Enemy(this, position, spriteSet, toughness));

            return new Tile(null, TileCollision.Passable);
        }

        private Tile LoadDoorTile(int x, int y, string spriteSet, FaceDirection direction, Color doorColor)
        {
            Vector2 position = GetBounds(x, y).GetBottomCenter();
            doors.Add(new Door(this, position, spriteSet, direction, doorColor));

            return new Tile(null, TileCollision.Passable);
        }

        private Tile LoadPassiveSprite(int x, int y, string spriteSet, FaceDirection direction, Color spriteColor, float frameTime)
        {
            Vector2 position = GetBounds(x, y).GetBottomCenter();
            passiveSprites.Add(new PassiveSprite(this, position, spriteSet, direction, spriteColor, frameTime));

            return new Tile(null, TileCollision.Passable);
        }

        private Tile LoadFlyerTile(int x, int y, string spriteSet)
        {
            Vector2 position = GetBounds(x, y).GetBottomCenter();

           

            flyers.Add(new Flyer(this, position, spriteSet));

            return new Tile(null, TileCollision.Passable);

        }
        /// <summary>
        /// Apples and gems are placed at the cell centre, turned from a Point into a Vector2.
        /// </summary>
        private Tile LoadAppleTile(int x, int y)
        {
            Point AppleCentre = GetBounds(x, y).Center;
            apples.Add(new Apple(this, new Vector2(AppleCentre.X, AppleCentre.Y)));
            return new Tile(null, TileCollision.Passable);
        }

        private Tile LoadGemTile(int x, int y, int type)
        {
            Point position = GetBounds(x, y).Center;

            gems.Add(new Gem(this, new Vector2(position.X, position.Y), type));

            return new Tile(null, TileCollision.Passable);

        }

        /// <summary>
        /// Unloads the level content.
        /// </summary>
        public void Dispose()
        {
            // Unloads every asset this level's ContentManager loaded, including the map, textures
            // and effects; nothing loaded here should be used after this call.
            Content.Unload();
        }

        /// <summary>
        /// Gets the collision mode of the tile at a particular location.
        /// This method handles tiles outside of the levels boundries by making it
        /// impossible to escape past the left or right edges, while allowing things
        /// to jump beyond the top of the level and fall off the bottom.
        /// </summary>
        public TileCollision GetCollision(int x, int y)
        {
            // Columns outside the map act as walls, so nothing can leave through the sides, while
            // rows above or below count as empty space, so things can jump above the top and fall
            // out of the bottom.
            if (x < 0 || x >= Width)
                return TileCollision.Impassable;

            if (y < 0 || y >= Height)
                return TileCollision.Passable;

            return tiles[x, y].Collision;
        }

        /// <summary>
        /// Turns a pixel position into a cell. Subtracting 1 from Y makes a point on a cell's
        /// bottom edge count as inside that cell: with a 32-pixel tile, Y = 64 gives row (63 / 32)
        /// = 1, while GetTileCollisionBelowPlayer gives row 2.
        /// </summary>
        public TileCollision GetTileCollisionBehindPlayer(Vector2 playerPosition)
        {

            // The cast applies before the integer division, and truncation toward zero maps X
            // values between -Tile.Width and 0 to column 0 rather than -1.
            int x = (int)playerPosition.X / Tile.Width;

            int y = (int)(playerPosition.Y - 1) / Tile.Height;

            if (x < 0 || x >= Width)
                return TileCollision.Impassable;

            if (y < 0 || y >= Height)
                return TileCollision.Passable;

            return tiles[x, y].Collision;

        }

        /// <summary>
        /// Same out-of-range rules as GetCollision, but the feet position itself picks the row, so
        /// a point on a cell's bottom edge reads the cell below it.
        /// </summary>
        public TileCollision GetTileCollisionBelowPlayer(Vector2 playerPosition)
        {
            int x = (int)playerPosition.X / Tile.Width;

            int y = (int)playerPosition.Y / Tile.Height;

            if (x < 0 || x >= Width)
                return TileCollision.Impassable;

            if (y < 0 || y >= Height)
                return TileCollision.Passable;

            return tiles[x, y].Collision;

        }
        /// <summary>
        /// Gets the bounding rectangle of a tile in world space.
        /// </summary>        
        public Rectangle GetBounds(int x, int y)
        {
            // Cell (x, y) covers pixels from (x * Tile.Width, y * Tile.Height); with 40-by-32
            // tiles, cell (2, 3) is the rectangle at (80, 96), 40 wide and 32 high, with centre
            // (100, 112).
            return new Rectangle(x * Tile.Width, y * Tile.Height, Tile.Width, Tile.Height);
        }

        /// <summary>
        /// Width of level measured in tiles.
        /// </summary>
        public int Width
        {
            // Dimension 0 of the grid is columns and dimension 1 is rows, matching the tiles[x, y]
            // indexing used throughout.
            get { return tiles.GetLength(0); }
        }

        /// <summary>
        /// Height of the level measured in tiles.
        /// </summary>
        public int Height
        {
            get { return tiles.GetLength(1); }
        }

        /// <summary>
        /// Updates all objects in the world, performs collision between them,
        /// and handles the time limit with scoring.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // First threshold: a starting score of 1200 at difficulty 2 gives 1200 + 3000 + 1000 =
            // 5200.
            if (NextLife == 0)
            {
               
                    NextLife = Score + 3000 + (500 * WorldRules.difficulty);                
            }

            // The score must go strictly past the threshold. The threshold moves on by 4000 + 500
            // × difficulty even when the player already has 5 lives, so a life missed at the cap
            // is not given later.
            if (Score > NextLife)
            {
                if (Player.Lives < 5)
                {
                    Player.Lives += 1;
                    // The extra-life balloon plays no cue of its own; the jingle below is its
                    // sound.
                    TriggerBalloonMessage((int)BalloonMessage.ExtraLife);
                    //Sound - Mum Jingle!
                    AudioManager.PlayCue("MUM_jingle03");
                }

                NextLife = Score + 4000 + (500 * WorldRules.difficulty);
            }





            // Pause while the player is dead or time is expired.
            if (!Player.IsAlive || TimeRemaining == TimeSpan.Zero)
            {

                // While dead or out of time, only the player's physics runs; the clock, moving
                // tiles, enemies and the exit check all stop.
                Player.ApplyPhysics(gameTime);
            }
            else if (ReachedExit)
            {
                // Animate the time being converted into points.

                // convert from seconds into points
                int seconds = (int)Math.Round(gameTime.ElapsedGameTime.TotalSeconds * 100);
                // Roughly 100 seconds of the clock are drained per real second: at 60 frames per
                // second Round(0.0167 × 100) = 2 seconds per frame, or 10 points. The cap at the
                // rounded-up remainder means 0.5 seconds left drains 1 second, scores 5, and the
                // clamp at the end of Update sets zero.
                seconds = Math.Min(seconds, (int)Math.Ceiling(TimeRemaining.TotalSeconds));


                timeRemaining -= TimeSpan.FromSeconds(seconds);
                score += seconds * PointsPerSecond;
            }
            else
            {
                // The clock can go below zero here; the clamp at the end of Update fixes it after
                // the frame's other work.
                timeRemaining -= gameTime.ElapsedGameTime;



                // Update moving tiles
                UpdateMovableTiles(gameTime);
                // Moving tiles run first so a carried player is already shifted and grounded when
                // its own update runs; the fall and exit checks below then see this frame's
                // position.
                Player.Update(gameTime);
                UpdateDoors(gameTime);
                UpdateApples(gameTime);

                // Falling off the bottom of the level kills the Player.
                Rectangle bounds = Player.BoundingRectangle;
                // Once the top of the player's rectangle is at or below the level's last pixel
                // row, the player dies; from the next frame IsAlive is false and the pause branch
                // runs instead.
                if (bounds.Top >= Height * Tile.Height)
                    OnPlayerKilled(null);

                UpdateFlyers(gameTime);
                UpdateEnemies(gameTime);

                // The Player has reached the exit if they are standing on the ground and
                // his bounding rectangle contains the center of the exit tile.
                if (Player.IsAlive &&
                    Player.IsOnGround &&
                    Player.BoundingRectangle.Contains(exit))
                {
                    // OnExitReached sets reachedExit, so this runs once and every later frame
                    // takes the tally branch.
                    OnExitReached();
                }
            }

            // Animate the particles.
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // The particle effects, gems, bullets and player effects update in every branch, so
            // they keep animating while the player is dead, the clock is at zero or time is being
            // tallied.
            levelSmokeEffect.Update(elapsed);
            levelFieldEffect.Update(elapsed);
            levelFXEffect.Update(elapsed);
            messageFXEffect.Update(elapsed);

            for (int i = 0; i< 10; i++)
            {
                digitFXEffect[i].Update(elapsed);
            }


           

            UpdateGems(gameTime);
            Player.UpdateBullets();
            Player.UpdateEffects(gameTime);


            // Clamp the time remaining at zero.
            if (timeRemaining < TimeSpan.Zero)
                timeRemaining = TimeSpan.Zero;
        }

        /// <summary>
        /// Takes a BalloonMessage ordinal. Each case plays a cue (ExtraLife's sound comes from
        /// Update), swaps in the matching texture and fires the balloon at the fixed screen point
        /// (640, 370). Any other number does nothing.
        /// </summary>
        public void TriggerBalloonMessage(int message)
        {


            switch (message)
            {
                case (int)BalloonMessage.TimeExtended:
                    AudioManager.PlayCue("YesMexicanSounding");
                    // The texture is changed on the effect's first entry before each trigger, so a
                    // later message replaces the picture for particles the renderer has not drawn
                    // yet.
                    messageFXEffect[0].ParticleTexture = particleSprite[0];
                    messageFXEffect.Trigger(new Vector2(640.0f, 370.0f));
                    break;

                case (int)BalloonMessage.Danger:
                    AudioManager.PlayCue("HitBass05");
                    messageFXEffect[0].ParticleTexture = particleSprite[1];
                    messageFXEffect.Trigger(new Vector2(640.0f, 370.0f));
                    break;

                case (int)BalloonMessage.ExtraLife:
                    messageFXEffect[0].ParticleTexture = particleSprite[2];
                    messageFXEffect.Trigger(new Vector2(640.0f, 370.0f));
                     break;

                case (int)BalloonMessage.RecordTime:
                    AudioManager.PlayCue("YesMexicanSounding");
                    messageFXEffect[0].ParticleTexture = particleSprite[3];
                    messageFXEffect.Trigger(new Vector2(640.0f,370.0f));
                    break;

                case (int)BalloonMessage.Smart:
                    AudioManager.PlayCue("YesMexicanSounding");
                    messageFXEffect[0].ParticleTexture = particleSprite[4];
                    messageFXEffect.Trigger(new Vector2(640.0f, 370.0f));
                    break;

                case (int)BalloonMessage.Wow:
                    AudioManager.PlayCue("YesMexicanSounding");
                    messageFXEffect[0].ParticleTexture = particleSprite[5];
                    messageFXEffect.Trigger(new Vector2(640.0f, 370.0f));
                    break;

                case (int)BalloonMessage.DoorOpen:
                    AudioManager.PlayCue("FoundSecret");
                    messageFXEffect[0].ParticleTexture = particleSprite[6];
                    messageFXEffect.Trigger(new Vector2(640.0f, 370.0f));
                    break;

                case (int)BalloonMessage.GetMoving:
                    AudioManager.PlayCue("HitBass05");
                    messageFXEffect[0].ParticleTexture = particleSprite[7];
                    messageFXEffect.Trigger(new Vector2(640.0f, 370.0f));
                    break;

                case (int)BalloonMessage.ObjectsFound:
                    AudioManager.PlayCue("FoundSecret");
                    messageFXEffect[0].ParticleTexture = particleSprite[8];
                    messageFXEffect.Trigger(new Vector2(640.0f, 370.0f));
                    break;
                 
                case (int)BalloonMessage.DoorLocked:
                    AudioManager.PlayCue("DoorLocked");
                    messageFXEffect[0].ParticleTexture = particleSprite[9];
                    messageFXEffect.Trigger(new Vector2(640.0f, 370.0f));
                    break;

                

            }
        }

        private void UpdateMovableTiles(GameTime gameTime)
        {
            // Each tile moves before its PlayerIsOn flag is read, and the player is shifted by the
            // same velocity times moveFactor so it rides along.
            for (int i = 0; i < movableTiles.Count; i++)
            {
                // keep track of tile
                var tile = movableTiles[i];

                // update location
                tile.Update(gameTime);

                // if player is standing on tile, move the player

                if (tile.PlayerIsOn)
                {
                    player.Position += tile.Velocity * tile.moveFactor;
                    // Marking the player as grounded lets the following Player.Update treat the
                    // moving tile as solid footing.
                    player.IsOnGround = true;
                }
            }
        }

        private void UpdateApples(GameTime gameTime)
        {
            // Index loop rather than foreach because apples are removed during the pass; each
            // removal decrements i so the next apple is not skipped.
            for (int i = 0; i < apples.Count; ++i)
            {
                // Animate each apple.
                Apple apple = apples[i];

                apple.Update(gameTime);
                Circle bc = apple.BoundingCircle;

                // Touching an apple kills the player and uses up the apple. Otherwise, entering
                // the apple's trigger rectangle starts it falling.
                if (bc.Intersects(Player.BoundingRectangle))
                {
                    OnPlayerKilled(null);
                    apples.RemoveAt(i--);
                    continue;
                }
                else if (apple.TriggerRectangle.Intersects(Player.BoundingRectangle))
                {
                    OnAppleFalling(apple);
                 }

                // A surviving apple kills the first living enemy its circle overlaps and is
                // removed; the break stops the enemy loop so a removed apple is never tested
                // again. Dead enemies are ignored.
                foreach (Enemy enemy in enemies)
                {
                    if (apple.BoundingCircle.Intersects(enemy.BoundingRectangle))
                    {
                        if (enemy.IsAlive == true)
                        {
                            enemy.IsAlive = false;
                            enemy.OnKilled(null);
                            apples.RemoveAt(i--);
                            break;
                        }
                    }
                }

            }
        }

        private void UpdateGems(GameTime gameTime)
        {
            // Index loop with i-- after each removal, like UpdateApples, so removing a collected
            // gem does not skip the next one.
            for (int i = 0; i < gems.Count; ++i)
            {
                // Animate each gem.
                Gem gem = gems[i];

                if (gem.IsPowerUp || gem.IsPoison)
                {
                    // Fires every frame, not just once, so power-up and poison gems keep giving
                    // off particles while they remain in the list.
                    levelFXEffect.Trigger(gem.Position);
                }

                //Special attack spur fx
                if (gem.IsSelfDestruct == true)
                {
                    levelFieldEffect.Trigger(gem.Position);
                }

                // A self-destroyed gem keeps emitting three field bursts 20 pixels apart and smoke
                // 60 pixels below it every frame it stays in the list.
                if (gem.IsSelfDestroyed == true)
                {
                    levelFieldEffect.Trigger(new Vector2(gem.Position.X, gem.Position.Y));
                    levelFieldEffect.Trigger(new Vector2(gem.Position.X - 20, gem.Position.Y ));
                    levelFieldEffect.Trigger(new Vector2(gem.Position.X + 20, gem.Position.Y));
                    levelSmokeEffect.Trigger(new Vector2(gem.Position.X, gem.Position.Y + 60));
                    
                }
                gem.Update(gameTime);

                // A self-destroyed gem no longer counts as touched. Collection is credited only to
                // a living player, but a touched ordinary gem is removed either way.
                if (gem.BoundingCircle.Intersects(Player.BoundingRectangle) && gem.IsSelfDestroyed == false)
                {
                    if (Player.IsAlive)
                        OnGemCollected(gem, Player);
                    // A self-destruct gem is not removed when touched. It changes to the
                    // self-destroyed state only if the player is powered up at that moment, and
                    // then stays in the list.
                    if ((gem.IsSelfDestruct == false && gem.IsSelfDestroyed == false))
                    {
                        gems.RemoveAt(i--);   
                    }

                    if (gem.IsSelfDestruct && Player.IsPoweredUp)
                    {
                        gem.IsSelfDestruct = false;
                        gem.IsSelfDestroyed = true;
                    }
                }
            }
        }

        private void UpdateSparkles(GameTime gameTime)
        {
            for (int i = 0; i < sparkles.Count; ++i)
            {
                // Animate each sparkle.
                ParticleFX thisSparkle = sparkles[i];

                thisSparkle.Update(gameTime);
                            }
        }

        private void UpdateDoors(GameTime gameTime)
        {
           // Doors only animate here; contact with them is not tested in this class.
           foreach (Door thisDoor in doors)
           {
               thisDoor.Update(gameTime);
           }
        }

        private void UpdatePassiveSprites(GameTime gameTime)
        {
            foreach (PassiveSprite thisSprite in passiveSprites)
            {
                thisSprite.Update(gameTime);
            }
        }

        /// <summary>
        /// Animates each enemy and allow them to stun the Player.
        /// </summary>
        private void UpdateEnemies(GameTime gameTime)
        {
            // Both alien flags are cleared before any enemy updates, so whatever an enemy sets
            // during this pass is fresh for this frame.
            UpdatedAlienEffects = false;
            RenderAlienEffects = false;

            foreach (Enemy enemy in enemies)
            {
                
                
                enemy.Update(gameTime);

                // Touching an enemy stuns the Player
                if (enemy.IsAlive == true)
                {

                    // Only living enemies touching the player matter: a powered-up player kills
                    // the enemy, and otherwise the player is stunned for the enemy's TouchDanger
                    // unless already poisoned or stunned.
                    if (enemy.BoundingRectangle.Intersects(Player.BoundingRectangle))
                    {
                        if (Player.IsPoweredUp)
                        {
                            OnEnemyKilled(enemy, Player);
                        }
                        else if (Player.IsPoisoned == false && Player.IsStunned == false)
                        {
                            OnPlayerStunned(enemy.TouchDanger);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called when an enemy is killed.
        /// </summary>        
        private void OnEnemyKilled(Enemy enemy, Player killedBy)
        {

            // Goes straight to the enemy's own OnKilled with the player passed along; the enemy
            // stays in the list.
            enemy.OnKilled(killedBy);
        }

        /// <summary>
        /// Animates each flyer and allow them to kill the Player.
        /// </summary>
        private void UpdateFlyers(GameTime gameTime)
        {
            // Same per-frame reset as the alien flags in UpdateEnemies.
            UpdatedFlyerEffects = false;
            RenderFlyerEffects = false;
           

            foreach (Flyer flyer in flyers)
            {


                flyer.Update(gameTime);

                // Touching a flyer kills the Player
                if (flyer.IsAlive)
                {

                    // A living flyer that touches the player is always destroyed. The player also
                    // dies unless powered up or poisoned; a poisoned player without power-up
                    // passes through with no effect.
                    if (flyer.BoundingRectangle.Intersects(Player.BoundingRectangle))
                    {
                        if (Player.IsPoweredUp)
                        {
                            OnFlyerKilled(flyer, Player);
                        }
                        else if (Player.IsPoisoned == false)
                        {
                            OnFlyerKilled(flyer, Player);
                            OnPlayerKilled(null);
                        }
                    }
                }
            }
            
        }

        /// <summary>
        /// Called when a flyer is destroyed.
        /// </summary>        
        private void OnFlyerKilled(Flyer flyer, Player killedBy)
        {

            // Hands the kill to the flyer; the flyer remains in the list and is skipped by the
            // IsAlive check afterwards.
            flyer.OnKilled(killedBy);
        }
        private void OnAppleFalling(Apple apple)
        {

            // The apple handles its own fall; UpdateApples calls this every frame the player stays
            // inside the trigger rectangle.
            apple.OnAppleFalling();
        }

        /// <summary>
        /// Called when a gem is collected.
        /// </summary>        
        private void OnGemCollected(Gem gem, Player collectedBy)
        {
            

            // Points are added before any effect fires, so poison or zero-point gems change the
            // score by their own PointValue too.
            score += gem.PointValue;

            if (gem.IsPoison == false && gem.PointValue > 0)
            {
                int charWidth = 20;
                int numToDraw = 0;
                int number = gem.PointValue;
                // Digits are placed right to left and centred on the gem. For 250: digits = 3 and
                // midX = x - 30, so 0 fires at midX + 40, 5 at midX + 20 and 2 at midX, one per
                // loop pass.
                int digits = gem.PointValue.ToString().Length;
                float midX = gem.Position.X + (((float)digits / 2) * (-charWidth));

                for (int i = 1; i <= digits; i++)
                {
                    numToDraw = number % 10;
                    digitFXEffect[numToDraw].Trigger(new Vector2(midX + (charWidth * (digits - i)), gem.Position.Y));
                    number /= 10;
                }             

            }
            else
            {
                // Poison and non-scoring collections show five campfire bursts at the gem's
                // position instead of digits.
                levelFXEffect.Trigger(new Vector2(gem.Position.X, gem.Position.Y));
                levelFXEffect.Trigger(new Vector2(gem.Position.X, gem.Position.Y));
                levelFXEffect.Trigger(new Vector2(gem.Position.X, gem.Position.Y));
                levelFXEffect.Trigger(new Vector2(gem.Position.X, gem.Position.Y));
                levelFXEffect.Trigger(new Vector2(gem.Position.X, gem.Position.Y));

            }

            // The gem reacts only after scoring and effects are done.
            gem.OnCollected(collectedBy);
        }

        /// <summary>
        /// Called when the Player is killed.
        /// </summary>
        /// <param name="killedBy">
        /// The enemy who killed the Player. This is null if the Player was not killed by an
        /// enemy, such as when a Player falls into a hole.
        /// </param>
        private void OnPlayerKilled(Enemy killedBy)
        {
            // Passes null when death did not come from an enemy, as with falling out of the level,
            // a flyer or an apple.
            Player.OnKilled(killedBy);
        }
        /// <summary>
        /// Called when the Player is stunned by an enemy.
        /// </summary>
        /// <param name="Damage">
        /// The damage dealt to the Player.
        /// </param>
        private void OnPlayerStunned(int Damage)
        {
            // Damage is the touching enemy's TouchDanger; the cue plays every time this runs.
            Player.Stunned(Damage);
            //Sound Effect
            AudioManager.PlayCue("HitByEnemy");
        }
        /// <summary>
        /// Called when the Player reaches the level's exit.
        /// </summary>
        private void OnExitReached()
        {
            // Setting reachedExit here is what ends normal play: the next Update drains the clock
            // into points instead of moving entities.
            Player.OnReachedExit();
            AudioManager.PlayCue("EndOfLevelSounds");
            reachedExit = true;
        }

        public void StartNewLife()
        {
            // Takes a life before resetting the player to the saved start point; this method does
            // not check whether any lives are left.
            Player.Lives--;

            Player.Reset(start);
        }
        /// <summary>
        /// Draws the level.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Draw each background layer
            spriteBatch.Begin();
            // Backgrounds are drawn in screen space with their own batch and use the camera values
            // from the previous frame, because ScrollCamera runs only after them.
            for (int i = 0; i <= 2; i++)
            {
                layers[i].Draw(spriteBatch,cameraPosition,cameraPositionYAxis);
            }
            spriteBatch.End();

            // Calculate the visible range of tiles.
            ScrollCamera(spriteBatch.GraphicsDevice.Viewport);

            // Truncating the camera offsets to whole pixels keeps tiles and sprites on pixel
            // boundaries; the same truncated values form the map's view rectangle below.
            var cameraTransform = Matrix.CreateTranslation(-(int)cameraPosition, -(int)cameraPositionYAxis, 0.0f);

            spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, cameraTransform);

            // First map pass: only Behind and BehindDressing are drawn, so these layers sit under
            // pickups, effects and actors.
            map.GetLayer("Pickups").Visible = false; 
            map.GetLayer("BehindDressing").Visible = true; 
            map.GetLayer("InFront").Visible = false;
            map.GetLayer("Collision").Visible = false;
            map.GetLayer("Behind").Visible = true;
            // The rectangle is the camera's view in world pixels, handed to map.Draw with the
            // viewport's width and height.
            map.Draw(spriteBatch, new Rectangle((int)cameraPosition, (int)cameraPositionYAxis, spriteBatch.GraphicsDevice.Viewport.Width, spriteBatch.GraphicsDevice.Viewport.Height));            
            

            foreach (Gem gem in gems)
                gem.Draw(gameTime, spriteBatch);

            foreach (Apple apple in apples)
                apple.Draw(gameTime, spriteBatch);

            foreach (Door thisDoor in doors)
                thisDoor.Draw(gameTime, spriteBatch);

            foreach (PassiveSprite thisSprite in passiveSprites)
                thisSprite.Draw(gameTime, spriteBatch);

            // The batch closes before the particle effects because the renderer draws them outside
            // this batch.
            spriteBatch.End();

            // World effects use the same camera matrix as the batches, so their trigger positions
            // are world coordinates; digit effects draw last, on top of the other effects.
            levelFXRenderer.RenderEffect(levelFXEffect,ref cameraTransform);
            levelFXRenderer.RenderEffect(levelFieldEffect, ref cameraTransform);
            levelFXRenderer.RenderEffect(levelSmokeEffect, ref cameraTransform);
            
            for (int i = 0; i < 10; i++)
            {
                levelFXRenderer.RenderEffect(digitFXEffect[i],ref cameraTransform);
            }

            

            // Second world batch: player, enemies, flyers and moving tiles draw over the effects,
            // then the InFront map layer draws over all of them.
            spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, cameraTransform);

            Player.Draw(gameTime, spriteBatch);

            foreach (Enemy enemy in enemies)
                enemy.Draw(gameTime, spriteBatch);

            foreach (ParticleFX sparkle in sparkles)
                sparkle.Draw(gameTime, spriteBatch);

            foreach (Flyer flyer in flyers)
                flyer.Draw(gameTime, spriteBatch);

            foreach (MovableTile tile in movableTiles)
                tile.Draw(gameTime, spriteBatch);

            map.GetLayer("Pickups").Visible = false;
            map.GetLayer("BehindDressing").Visible = false;
            map.GetLayer("InFront").Visible = true;
            map.GetLayer("Behind").Visible = false;
            map.Draw(spriteBatch, new Rectangle((int)cameraPosition, (int)cameraPositionYAxis, spriteBatch.GraphicsDevice.Viewport.Width, spriteBatch.GraphicsDevice.Viewport.Height));


            spriteBatch.End();

            // No transform is passed, so the balloon appears at a fixed place on screen whatever
            // the camera position.
            levelFXRenderer.RenderEffect(messageFXEffect);
        }

        /// <summary>
        /// Draws each tile in the level.
        /// </summary>
        private void DrawTiles(SpriteBatch spriteBatch)
        {

            // Calculate the visible range of tiles.
            int left = (int)Math.Floor(cameraPosition / Tile.Width);
            int right = left + spriteBatch.GraphicsDevice.Viewport.Width / Tile.Width;
            right = Math.Min(right, Width) + 1;
            if (right > tiles.GetUpperBound(0))
                right = tiles.GetUpperBound(0) + 1;
            // For each tile position
            for (int y = 0; y < Height; ++y)
            {
                for (int x = 0; x < right; ++x)
                {
                    // If there is a visible tile in that position
                    Texture2D texture = tiles[x, y].Texture;
                    if (texture != null)
                    {
                        // Draw it in screen space.
                        Vector2 position = new Vector2(x, y) * Tile.Size;
                        spriteBatch.Draw(texture, position, Color.White);
                    }
                }
            }
        }

        /// <summary>
        /// Scrolls the camera to ensure that the Player is always centered in the screen.
        /// </summary>
        private void ScrollCamera(Viewport viewport)
        {
            // Default camera scrolling
            float buffer = viewport.Width * 0.35f;
            // The player may move freely inside a dead zone. With a 1280-pixel viewport the side
            // margins are 448 pixels, so at camera 0 the zone spans 448 to 832, and a player at x
            // = 900 scrolls the camera 68 pixels right.
            float currentLeftEdge = cameraPosition + buffer;
            float currentRightEdge = cameraPosition + viewport.Width - buffer;
            // The vertical dead zone keeps 30 percent of the height at top and bottom: with a
            // 720-pixel viewport, it spans from camera Y + 216 to camera Y + 504.
            float bufferTop = cameraPositionYAxis + viewport.Height * 0.3f;
            float currentBottomEdge = cameraPositionYAxis + viewport.Height - viewport.Height * 0.3f;
            

            // Calculate how far to scroll when the Player is near the edges of the screen.
            float cameraMovementX = 0.0f;
            if (Player.Position.X < currentLeftEdge)
            {
                cameraMovementX = Player.Position.X - currentLeftEdge;
            }
            else if (Player.Position.X > currentRightEdge)
            {
                cameraMovementX = Player.Position.X - currentRightEdge;
            }

            // Calculate how far to scroll when the Player is near the edges of the screen.
            float cameraMovementY = 0.0f;
            if (Player.Position.Y < bufferTop)
            {
                cameraMovementY = Player.Position.Y - bufferTop;
            }
            else if (Player.Position.Y > currentBottomEdge)
            {
                cameraMovementY = Player.Position.Y - currentBottomEdge;
            }
           
            // Update the camera position, but prevent scrolling off the ends of the level.
                        
            float maxCameraPositionX = Tile.Width * Width - viewport.Width;
            // The largest offsets let the camera reach the level's right and bottom edges without
            // showing space beyond them.
            float maxCameraPositionY = Tile.Height * Height - viewport.Height;

            // Clamping keeps both offsets between zero and the level's size minus the viewport, so
            // the camera stops at the level's edges even if the player goes past them.
            cameraPositionYAxis = MathHelper.Clamp(cameraPositionYAxis + cameraMovementY, 0.0f, maxCameraPositionY);
            cameraPosition = MathHelper.Clamp(cameraPosition + cameraMovementX, 0.0f, maxCameraPositionX);
        }
    }
}
