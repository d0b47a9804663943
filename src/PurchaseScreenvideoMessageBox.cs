/*
 * Shows a popup that plays a video in a frame over a fixed background and, in trial mode, offers a
 * Marketplace purchase. HandleInput and Draw share state: showError and frameCounter pick which
 * message Draw shows after a failed purchase, and IsExiting keeps Draw from restarting the video
 * once cancel is pressed. LoadContent must run before either method, since it creates the
 * VideoPlayer both use; UnloadContent disposes it. Draw starts playback itself, so the video
 * begins on the first frame drawn.
 */
#region Using Statements
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Billy_The_Kidney_Bean
    {
    class PurchaseScreenvideoMessageBox : GameScreen
    {
        #region Fields
        string message;
        string filename;
        Texture2D gradientTexture;
        

        Texture2D AOKTexture;
        Texture2D BGTexture;
        Texture2D xPurchaseTexture;
        Texture2D bBackTexture;
        Texture2D FrameTexture;
        /// <summary>
        /// Counts HandleInput calls while showError is set; Draw switches from the no-rights
        /// message to the hint at 250, and HandleInput clears the error after 500.
        /// </summary>
        int frameCounter = 0;
        bool showError = false;
        
        Video video;
        VideoPlayer vidPlayer;
        Texture2D videoTexture;

        /// <summary>
        /// Set when cancel is pressed so Draw does not start the video again while the screen is
        /// leaving.
        /// </summary>
        bool IsExiting = false;
        bool IsLooping;
        /// <summary>
        /// Lets a non-looping video play once: after it is true, Draw restarts a stopped player
        /// only when IsLooping is set.
        /// </summary>
        bool HasStartedPlaying;


        public event EventHandler<PlayerIndexEventArgs> Accepted;

        public event EventHandler<PlayerIndexEventArgs> Cancelled;
        #endregion

        #region Initialization


        /// <summary>
        /// Constructor automatically includes the standard "A=ok, B=cancel"
        /// usage text prompt.
        /// </summary>
        public PurchaseScreenvideoMessageBox(string message, string filename, bool loopingOn)
            : this(message, filename, true, loopingOn)
        {
        }


        /// <summary>
        /// Constructor lets the caller specify whether to include the standard
        /// "A=ok, B=cancel" usage text prompt.
        /// </summary>
        public PurchaseScreenvideoMessageBox(string message, string filename, bool includeUsageText, bool loopingOn)
        {
            IsLooping = loopingOn;
            HasStartedPlaying = false;
            if (includeUsageText)
            {
                // The caller's text gets the A/B prompt appended here, but Draw reassigns message
                // on every frame from the trial and error state.
                this.message = message + "\nA button - YES\n" + "B button, - NO";
            }
            else
            {
                this.message = message;
            }
            this.filename = filename;
            
            IsPopup = true;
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
            xPurchaseTexture = content.Load<Texture2D>("XPurchase");
            bBackTexture = content.Load<Texture2D>("BEXIT");
            FrameTexture = content.Load<Texture2D>("Screens/VideoFrame");
            
            // The asset path is the caller's filename under Videos/, loaded through the shared
            // game ContentManager.
            video = content.Load<Video>("Videos/" + filename);
            // Each screen instance creates its own player and disposes it in UnloadContent.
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

            // Error timing advances per input poll, not per draw: the counter climbs to 501, then
            // resets together with showError.
            if (showError)
                {
                    frameCounter++;
                    if (frameCounter > 500)
                    {
                        frameCounter = 0;
                        showError = false;
                    }
                }

            PlayerIndex playerIndex;
            // We purchase the content only if (a) the current user
            // is signed in to a gamer profile (b) they're signed in
            // to the Xbox Live service and (c) they have permission 
            // to purchase premium content.
            SignedInGamer gamer;
            // Purchase is offered only in trial mode; outside it the purchase input falls through
            // to the cancel check.
            if (input.IsMenuPurchase(ControllingPlayer, out playerIndex)
            && Guide.IsTrialMode)
                {

                    gamer = Gamer.SignedInGamers[playerIndex];
                    // All four conditions must hold; the null check covers an index with nobody
                    // signed in, and an open Guide also blocks the purchase.
                    bool canPurchase = gamer != null &&
                                gamer.IsSignedInToLive &&
                                gamer.Privileges.AllowPurchaseContent && !Guide.IsVisible;
                    if (canPurchase)
                        {
                            // Show the Marketplace UI.
                            Guide.ShowMarketplace(playerIndex);
                        }
                    else
                        {
                            // frameCounter is not reset here, so a repeat failure while the error
                            // is showing continues the current cycle.
                            showError = true;
                        }

                }
                else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
                    {

                    // The event is raised before the video stops and the screen exits, so handlers
                    // run while this screen is still active.
                    if (Cancelled != null)
                        {


                            Cancelled(this, new PlayerIndexEventArgs(playerIndex));
                        }
                    IsExiting = true;
                    // ExitScreen is called only if the player reports Stopped straight after Stop;
                    // IsExiting is set either way, so the video will not restart.
                    vidPlayer.Stop();
                    if (vidPlayer.State == MediaState.Stopped)
                        {
                            ExitScreen();
                        }
                    }
                    }

                    #endregion

                    #region Draw


        /// <summary>
        /// Draws the message box.
        /// </summary>
        public override void Draw(GameTime gameTime)
            {
            // force bloom setting to preset 0
            PlatformerGame.bloom.Settings = BloomSettings.PresetSettings[0];


            // Integer math makes each channel equal TransitionAlpha, e.g. 255 * 128 / 255 = 128,
            // giving a fade from black matched to alpha.
            Color color = new Color(255 * TransitionAlpha / 255, 
                            255 * TransitionAlpha / 255, 
                            255 * TransitionAlpha / 255, TransitionAlpha);

            // A looping video is replayed whenever it is found stopped; a non-looping one is
            // started only the first time, so after it finishes it stays stopped.
            if ((vidPlayer.State == MediaState.Stopped) && (IsExiting == false))
                {
                    vidPlayer.IsLooped = IsLooping;

                    if (IsLooping == true)
                        {
                            vidPlayer.Play(video);
                            HasStartedPlaying = true;
                        }
                    if ( HasStartedPlaying == false)
                        {
                            vidPlayer.Play(video);
                            HasStartedPlaying = true;
                        }



                }

            // In trial mode the error text shows for counter values below 250, the hint from 250
            // on, and the support line when there is no error; after purchase the thanks line
            // shows.
            if (Guide.IsTrialMode)
                {
                    if (showError)
                        {
                            if (frameCounter < 250)
                                {
                                    message = "Sorry ... current player does not have purchase rights for XBOX Marketplace";
                                }
                            else
                                {
                                    message = "HINT - You can use ANY controller at the main menu to reselect this screen";
                                }
                        }
                    else
                        {
                            message = "Support Indie Game Development (80MSP = Roughly 1 US Dollar)";
                        }
                }
            else
                {
                    message = "Thanks for Purchasing!  Now go and save the world...";
                }


            // Darken down any other screens that were drawn beneath the popup.
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;


            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);
            if (vidPlayer.State != MediaState.Stopped)
                {
                    // The texture is refreshed only while the player is not stopped; after that
                    // the last captured frame keeps being drawn.
                    videoTexture = vidPlayer.GetTexture();
                }

            // (1280 - 640) / 2 = 320 centers a 640x480 video on a 1280-wide screen, spanning y 50
            // to 530, where the text line begins.
            Rectangle videoRectangle = new Rectangle((1280 - 640) / 2, 50, 640, 480);

            // Center the message text in the viewport.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 textSize = ScreenManager.BBFont.MeasureString(message.ToString());
            // For text 400 wide on a 1280 viewport, X = 440; Y is then pinned to 530, so the
            // background rectangle runs from x 408 to 872 and from y 514.
            Vector2 textPosition = (viewportSize - textSize) / 2;
            textPosition.Y = 530;






            // The background includes a border somewhat larger than the text itself.
            Rectangle backgroundRectangle = new Rectangle((int)textPosition.X - 32,
                                    (int)textPosition.Y - 16,
                                    (int)textSize.X + 64,
                                    (int)textSize.Y + 32);



            // Draw the background rectangle.
            spriteBatch.Begin();
            spriteBatch.Draw(BGTexture, Vector2.Zero, Color.DarkGray);


            if (videoTexture != null)
                {

                    spriteBatch.Draw(videoTexture, videoRectangle, color * 0.9f);
                }

            // The frame sits 30 pixels left of and 15 above the video, at (290, 35).
            spriteBatch.Draw(FrameTexture, new Vector2(videoRectangle.X - 30, videoRectangle.Y - 15), color);

            spriteBatch.Draw(gradientTexture, backgroundRectangle, color);



            if (Guide.IsTrialMode)
                {
                    // Both prompts sit 30 pixels above the bottom of the text background, at x 400
                    // and x 700.
                    spriteBatch.Draw(xPurchaseTexture, new Vector2(400, backgroundRectangle.Y + backgroundRectangle.Height - 30), color);
                    spriteBatch.Draw(bBackTexture, new Vector2(700, backgroundRectangle.Y + backgroundRectangle.Height - 30), color);
                }
            else
                {
                    // After purchase only the back prompt remains, moved up to (1000, 50).
                    spriteBatch.Draw(bBackTexture, new Vector2(1000, 50), color);
                }

            Font.DrawSFScaled(this.ScreenManager.SpriteBatch, this.ScreenManager.BBFont, (int)textPosition.X, (int)textPosition.Y, message, color, 0, 1.0f, 1.0f, 1, 1, false, true, 0);


            spriteBatch.End();

            }


        #endregion
    }
}
