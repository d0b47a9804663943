#region Using Statements
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Billy_The_Kidney_Bean
{
    /// <summary>
    /// A popup message box screen that plays a video above the message,
    /// used to display "are you sure?" confirmation messages.
    /// </summary>
    class VideoMessageBoxScreen : GameScreen
    {
        #region Fields
        String message;
        int frameCounter;
        String filename;

        Texture2D gradientTexture;
        Texture2D AOKTexture;
        Texture2D BGTexture;
        Texture2D FrameTexture;

        Video video;
        VideoPlayer vidPlayer;
        Texture2D videoTexture;

        bool IsExiting;
        bool IsLooping;
        bool HasStartedPlaying;
        #endregion

        #region Events

        public event EventHandler<PlayerIndexEventArgs> Accepted;
        public event EventHandler<PlayerIndexEventArgs> Cancelled;

        #endregion

        #region Initialization


        /// <summary>
        /// Constructor automatically includes the standard "A=ok, B=cancel"
        /// usage text prompt.
        /// </summary>
        public VideoMessageBoxScreen(string message, string filename, bool loopingOn)
            : this(message, filename, true, loopingOn)
        {
        }


        /// <summary>
        /// Constructor lets the caller specify whether to include the standard
        /// "A=ok, B=cancel" usage text prompt.
        /// </summary>
        public VideoMessageBoxScreen(string message, string _filename,
                                     bool includeUsageText, bool loopingOn)
        {
            frameCounter = 0;

            IsExiting = false;
            IsLooping = loopingOn;
            HasStartedPlaying = false;

            if (includeUsageText)
            {
                // This suffix is lost once the credit rotation replaces the message.
                this.message = message + "\nA button - YES\nB button, - NO";
            }
            else
            {
                this.message = message;
            }

            this.filename = _filename;

            IsPopup = true;

            // Fades in over 3.5 seconds but out over 0.5, so the clip appears slowly and closes
            // quickly.
            TransitionOnTime = TimeSpan.FromSeconds(3.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// Loads graphics content for this screen. This uses the shared ContentManager
        /// provided by the Game class, so the content will remain loaded forever.
        /// Whenever a subsequent MessageBoxScreen tries to load this same content,
        /// it will just get back another reference to the already loaded data.
        /// </summary>
        public override void LoadContent()
        {

            ContentManager content = ScreenManager.Game.Content;

            BGTexture = content.Load<Texture2D>("Screens/BillyScene01");
            gradientTexture = content.Load<Texture2D>("gradient");
            AOKTexture = content.Load<Texture2D>("AOKBNOWAY");
            FrameTexture = content.Load<Texture2D>("Screens/VideoFrame");

            // The same filename is compared against "LatestWMV" in HandleInput.
            video = content.Load<Video>("Videos/" + filename);
            vidPlayer = new VideoPlayer();

        }

        /// <summary>
        /// Releases the video player when the box is removed.
        /// </summary>
        public override void UnloadContent()
        {
            vidPlayer.Dispose();
        }


        #endregion

        #region Handle Input


        /// <summary>
        /// Responds to user input, accepting or cancelling the message box.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Only the clip loaded as "LatestWMV" cycles credit lines. The counter counts
            // HandleInput calls, so the text changes after about 200 calls and replaces the usage
            // text too.
            if (filename == "LatestWMV")
            {
                frameCounter++;
                if (frameCounter > 200)
                {
                    message = RotateMessgeString(WorldRules.OtherCredits);
                }

            }

            PlayerIndex playerIndex;

            // We pass in our ControllingPlayer, which may either be null (to
            // accept input from any player) or a specific index. If we pass a null
            // controlling player, the InputState helper returns to us which player
            // actually provided the input. We pass that through to our Accepted and
            // Cancelled events, so they can tell which player triggered them.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                // Raise the accepted event, then exit the message box.
                if (Accepted != null)
                    Accepted(this, new PlayerIndexEventArgs(playerIndex));

                // IsExiting is set before Stop so that Draw, which restarts a stopped player when
                // not exiting, does not play the clip again.
                IsExiting = true;
                vidPlayer.Stop();

                // The screen only closes once the player reports Stopped.
                if (vidPlayer.State == MediaState.Stopped)
                {
                    ExitScreen();
                }
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                // Raise the cancelled event, then exit the message box.
                if (Cancelled != null)
                    Cancelled(this, new PlayerIndexEventArgs(playerIndex));
                IsExiting = true;
                vidPlayer.Stop();

                if (vidPlayer.State == MediaState.Stopped)
                {
                    ExitScreen();
                }
            }
        }

        /// <summary>
        /// Returns the entry after the current message, or the first entry when the current message
        /// is not matched. The loop checks indexes 0 to Length-2, so with four entries a message
        /// equal to entry 3 is not matched and wraps to entry 0. An empty array throws on the
        /// index.
        /// </summary>
        public string RotateMessgeString(string[] messageArray)
        {
            // Set frame counter to 0
            frameCounter = 0;

            bool found = false;
            int location = 0;

            // See if the array contains the given string
            for (int i = 0; i < messageArray.Length - 1; i++)
            {
                if (message == messageArray[i])
                {
                    location = i;
                    found = true;
                }
            }

            // Move the next string in the array
            if ((location++ > messageArray.Length) || !found)
            {
                return messageArray[0];
            }
            else
            {
                return messageArray[location];
            }

        }


        #endregion

        #region Draw


        /// <summary>
        /// Draws the message box.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            PlatformerGame.bloom.Settings = BloomSettings.PresetSettings[0];

            // RGB and alpha all equal TransitionAlpha, so the colour fades as a whole. For
            // example, 128 gives (128,128,128,128).
            Color moveAlpha = new Color(
                (int)(255.0f * TransitionAlpha / 255f),
                (int)(255.0f * TransitionAlpha / 255f),
                (int)(255.0f * TransitionAlpha / 255f),
                TransitionAlpha);

            // A looping clip is replayed whenever it is found stopped. A non-looping clip plays
            // once, because HasStartedPlaying stays true after it ends.
            if ((vidPlayer.State == MediaState.Stopped) && (!IsExiting))
            {
                vidPlayer.IsLooped = IsLooping;

                if (IsLooping)
                {
                    vidPlayer.Play(video);
                    HasStartedPlaying = true;
                }

                if (!HasStartedPlaying)
                {
                    vidPlayer.Play(video);
                    HasStartedPlaying = true;
                }
            }

            // Darken down any other screens that were drawn beneath the popup.
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // Dims the screens beneath to two thirds of the transition alpha. For example, 255
            // gives 170.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);


            // Get the video texture if it's playing
            if (vidPlayer.State != MediaState.Stopped)
            {
                // Once playback stops, videoTexture keeps the last texture fetched.
                videoTexture = vidPlayer.GetTexture();
            }

            // Compute the position of the frame the video will be in
            Rectangle frameRect = new Rectangle(320, 50, 640, 480);

            // Compute the textBlock centered on the screen
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 textSize = ScreenManager.BBFont.MeasureString(message.ToString());
            Vector2 textBlockPosition = (viewportSize - textSize) / 2f;
            // Centred horizontally, but fixed at 530 pixels vertically. The pad drawn behind the
            // text adds 32 pixels on the left and right and 16 pixels on the top and bottom.
            textBlockPosition.Y = 530.0f;

            // Compute a rectangle slightly larger than the message text
            Rectangle backgroundRectangle = new Rectangle((int)textBlockPosition.X - 32,
                                                          (int)textBlockPosition.Y-16,
                                                          (int)textSize.X + 64,
                                                          (int)textSize.Y + 32);

            // Draw the background area
            spriteBatch.Begin();
            // The background ignores the transition alpha, so it shows at full strength from the
            // first frame.
            spriteBatch.Draw(BGTexture, Vector2.Zero, Color.DarkGray);


            // Draw the video if it is present
            if (videoTexture != null)
            {
                // videoTexture stays null until the first frame is fetched.
                spriteBatch.Draw(videoTexture, frameRect,
                    moveAlpha * 0.9f);

            }

            // Draw frame thingy
            spriteBatch.Draw(FrameTexture,
                new Vector2(
                    frameRect.X - 30,
                    frameRect.Y - 15), moveAlpha);

            // Draw the message pad
            spriteBatch.Draw(gradientTexture, backgroundRectangle,
                                     moveAlpha);

            // Draw the controls
            spriteBatch.Draw(AOKTexture,
                            new Vector2(0,
                                (backgroundRectangle.Y + backgroundRectangle.Height) - 30),
                                moveAlpha);

            Font.DrawSFScaled(
                ScreenManager.SpriteBatch,
                ScreenManager.BBFont,
                (int)textBlockPosition.X,
                (int)textBlockPosition.Y,
                message,
                moveAlpha,
                (int)FontStyle.Letterset, 1f, 1f, 1, 1, false, true, 0);

            spriteBatch.End();
        }


        #endregion
    }
}
