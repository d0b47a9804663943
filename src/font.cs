/*
 * Draws text in two ways: from tile-sheet textures picked by a FontStyle, and from SpriteFonts
 * picked directly or through SFName. LoadContent must run before any draw call, because it fills
 * fontTextures in the same order as fontInfo and loads the three SpriteFonts. UpdateStatic, fed
 * the game time each frame, sets the shared static phase values that the bobble and flash options
 * read. Tile methods find each character's position in a FontInfo's Characters string, turn that
 * position into a source rectangle on the sheet, and advance by a fixed cell width. SpriteFont
 * methods measure each character instead. The wrapped variants split text on spaces, treat "$n" as
 * a forced line break and draw each finished line through a single-line method.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Billy_The_Kidney_Bean
{
    public static class Font
    {
        /// <summary>
        /// Indexed by (int)fontStyle everywhere, so the entry at position n describes the FontStyle
        /// whose integer value is n, and it must stay in step with fontTextures. The constants used
        /// here are compile-time values, so referring to them before their declarations is fine.
        /// </summary>
        private static FontInfo[] fontInfo = new FontInfo[]
        {
            new FontInfo("Textures/Tiles/lettertiles",      "ABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890", 0,100,100,100),        // letters and numbers
            new FontInfo("Textures/Tiles/cat_tiles",        QTYPES, 0,100,100,100),
            new FontInfo("Textures/Tiles/keypads",          "123456789", 0,100,100,100),
            new FontInfo("Textures/Tiles/grade_tiles",      GRADES, 0,100,100,100),
            new FontInfo("Textures/Tiles/tileset3",         TILECHARACTERS, 0,100,100,100),
            new FontInfo("Textures/Tiles/tileset4",         TILECHARACTERS, 0,100,100,100),
            new FontInfo("Textures/Tiles/tileset5",         TILECHARACTERS, 0,100,100,100),
            new FontInfo("Textures/Tiles/tileset13",        TILECHARACTERS, 0,100,100,100),
            new FontInfo("Textures/Tiles/tileset14",        TILECHARACTERS, 0,100,100,100),
            new FontInfo("Textures/Tiles/pirate_tiles",     TILECHARACTERS, 0,100,100,100),

            new FontInfo("Textures/numbers_small",          "1234567890,",10,32,18,32),                   // digits
            new FontInfo("Textures/numbers3",               "1234567890,",18,64,34,64),                   // digits
            new FontInfo("Textures/hangmanGrey",            "0123456789",0,100,100,100),
            new FontInfo("Textures/GameElementsGrey",       "0123",0,250,250,250),
            new FontInfo("Textures/icons1",                 "0123456789",1,64,64,64),

            new FontInfo("Textures/Tiles/tilebacks",        "ABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890",0,100,100,100),
            new FontInfo("Textures/Tiles/selectorsGrey",    "012345",0,100,100,100),
            new FontInfo("Textures/rounds3",                "ABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890!?:,",0,100,100,100),
            new FontInfo("Textures/font01",                 "ABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890!?,.()'%&-+=abcdefghijklmnopqrstuvwxyz/¹²³",0,32,32,32),
        };

        public const string TILECHARACTERS = "ABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890";
        public const string QTYPES = "012345678TFKC";
        public const string GRADES = "012345678ABXY";

        /// <summary>
        /// Parallel to fontInfo and sized from it; static initializers run in textual order, so
        /// fontInfo already exists here. Entries stay null until LoadContent fills them.
        /// </summary>
        private static Texture2D[] fontTextures = new Texture2D[fontInfo.Length];

        /// <summary>
        /// Set by UpdateStatic to sin(6t)+1, so it swings between 0 and 2 about once every 1.05
        /// seconds; the flash options turn it into an alpha value.
        /// </summary>
        static float pulseFactor  = 0.0f;
        static float displacement = 0.0f;
        /// <summary>
        /// Set by UpdateStatic to -t*8/(2π), a phase that falls steadily with game time; at t = 2 s
        /// it is about -2.55. Bobbling feeds it into Math.Sin.
        /// </summary>
        static double timeclock = 0;
        public static List<string> Lines = new List<string>();

        /// <summary>
        /// Loaded by LoadContent and reached from outside only through the SFName-based wrappers.
        /// </summary>
        static SpriteFont BBTinyFont;
        static SpriteFont BBFont;
        static SpriteFont BBLrgFont;

        /// <summary>
        /// Describes one tile sheet. Characters lists the glyphs in sheet order. CharacterSpacing
        /// is the stride in pixels from one cell to the next along a row. StartOffset is added to
        /// every source X. CharacterWidth and CharacterHeight give the source cell size, and also
        /// the horizontal advance and the row height used when wrapping.
        /// </summary>
        private struct FontInfo
        {
            public string Filename;
            public string Characters;
            public int StartOffset;
            public int CharacterSpacing;
            public int CharacterWidth;
            public int CharacterHeight;

            public FontInfo(string fileName, string characters, int startOffset, int characterSpacing, int characterWidth, int characterHeight)
            {
                Filename = fileName;       
                Characters = characters;
                StartOffset = startOffset;
                CharacterSpacing = characterSpacing;
                CharacterWidth = characterWidth;
                CharacterHeight = characterHeight;
            }
        }

        /// <summary>
        /// Loads every SpriteFont and every tile texture; the draw methods assume this has
        /// completed.
        /// </summary>
        public static void LoadContent(ContentManager contentManager)
        {
            if (contentManager == null)
            {
                throw new ArgumentNullException("contentManager");
            }

            // load True Type Fonts
            BBFont = contentManager.Load<SpriteFont>("Fonts/MirLargeFont2");
            BBLrgFont = contentManager.Load<SpriteFont>("Fonts/MirLargeFont2");
            BBTinyFont = contentManager.Load<SpriteFont>("Fonts/KootenaySmallFont");
            // Incremented in step with the foreach, so texture i is always the sheet named by
            // fontInfo[i].
            int i = 0;
            foreach (FontInfo info in fontInfo)
            {
                fontTextures[i++] = contentManager.Load<Texture2D>(info.Filename);
            }
        }

        /// <summary>
        /// The number is drawn as its decimal text in white. A negative number yields a leading
        /// '-', which is drawn only if the style's Characters contain it; otherwise it is skipped
        /// but still takes a full cell.
        /// </summary>
        public static void Draw(SpriteBatch spriteBatch, FontStyle fontStyle, int x, int y, int number)
        {
            Draw(spriteBatch, fontStyle, x, y, number.ToString(), Color.White);
        }

        /// <summary>
        /// With a null time the previous phase values are kept, so animated text freezes instead of
        /// failing.
        /// </summary>
        public static void UpdateStatic(GameTime time)
        {
            if (time != null)
            {
                TimeSpan tspan;
                tspan = time.TotalGameTime;
                displacement = ((float)(Math.Sin(tspan.TotalSeconds)) + 1.0f) * (float)Math.PI;
                tspan = time.TotalGameTime;
                timeclock = tspan.TotalSeconds * 8.0 / Math.PI / 2.0 * -1.0;
                pulseFactor = ((float)Math.Sin(time.TotalGameTime.TotalSeconds * 6.0) + 1.0f);
            }
        }

        public static void Draw(SpriteBatch spriteBatch, FontStyle fontStyle, int x, int y, string digits)
        {
            Draw(spriteBatch, fontStyle, x, y, digits, Color.White);
        }

        public static void Draw(SpriteBatch spriteBatch, FontStyle fontStyle, Vector2 position, int number, Color color)
        {
            Draw(spriteBatch, fontStyle, (int)(position.X), (int)(position.Y), number.ToString(), color);
        }

        /// <summary>
        /// Draws unscaled tiles left to right from (x, y) with no animation. The source rectangle
        /// comes from the character's linear pixel offset, index * CharacterSpacing: the remainder
        /// modulo the sheet width gives the column X, and the quotient gives the row, multiplied by
        /// CharacterHeight. For example, '5' in numbers3 has index 4 and offset 256; on a
        /// 256-px-wide sheet that is column 0 of row 1, giving source X 18 and Y 64.
        /// </summary>
        public static void Draw(SpriteBatch spriteBatch, FontStyle fontStyle, int x, int y, string digits, Color color)
        {
            float xPos = x;
            FontInfo info = fontInfo[(int)fontStyle];
            for (int i = 0; i < digits.Length; ++i)
            {
                int index = info.Characters.IndexOf(digits[i]);
                if (digits[i] != ' ' && index >= 0)
                {
                    spriteBatch.Draw(fontTextures[(int)fontStyle], new Vector2(xPos, y),
                        new Rectangle(((index * info.CharacterSpacing) % fontTextures[(int)fontStyle].Width) + info.StartOffset,
                            info.CharacterHeight * ((index * info.CharacterSpacing) / fontTextures[(int)fontStyle].Width),
                            info.CharacterWidth, info.CharacterHeight), color);
                }
                // Commas and colons advance half a cell, e.g. 17 px instead of 34 for numbers3.
                // Spaces, and characters missing from the table, are not drawn but still advance
                // a full cell.
                xPos += (digits[i] == ',' || digits[i] == ':' ? info.CharacterWidth / 2 : info.CharacterWidth);
            }
        }
        /// <summary>
        /// Same lookup and advance as the plain overload, plus spacing extra pixels after every
        /// character, half-width ones included. Bobble lifts each glyph by sin(timeclock*speed +
        /// i)*amplitude, so neighbouring glyphs differ by one radian of phase and the string
        /// ripples. Flash keeps the RGB but sets alpha to pulseFactor/2*150+105, which ranges from
        /// 105 to 255; for example, a pulseFactor of 1 gives an alpha of 180.
        /// </summary>
        public static void Draw(SpriteBatch spriteBatch, FontStyle fontStyle, int x, int y, string digits, Color color, int spacing, int speed, int amplitude, bool flash, bool bobble)
        {
            float xPos = x;
            float yPos = y;

            FontInfo info = fontInfo[(int)fontStyle];
            for (int i = 0; i < digits.Length; ++i)
            {
                int index = info.Characters.IndexOf(digits[i]);
                if (digits[i] != ' ' && index >= 0)
                {
                    if (bobble)
                    {
                        float offset = (float)Math.Sin(timeclock * speed + i) * amplitude;
                        yPos = y + offset;
                    }
                    Color drawColor = color;
                    if (flash)
                        drawColor = new Color(color.R, color.G, color.B, (byte)(((pulseFactor / 2.0f) * 150) + 105));

                    spriteBatch.Draw(fontTextures[(int)fontStyle], new Vector2(xPos, yPos),
                        new Rectangle(((index * info.CharacterSpacing) % fontTextures[(int)fontStyle].Width) + info.StartOffset,
                            info.CharacterHeight * ((index * info.CharacterSpacing) / fontTextures[(int)fontStyle].Width),
                            info.CharacterWidth, info.CharacterHeight),
                        drawColor, 0, new Vector2(0, 0), 1, SpriteEffects.None, 0);
                }
                // A comma or colon advances CharacterWidth/2 + spacing; every other character,
                // including spaces and unmatched ones, advances CharacterWidth + spacing.
                xPos += (digits[i] == ',' || digits[i] == ':' ? info.CharacterWidth / 2 + spacing : info.CharacterWidth + spacing);
            }
        }
           /// <summary>
           /// Here spacing is a percentage of the cell width, and the whole advance is scaled. With
           /// a width of 100, spacing 10 and scale 0.5, each cell is (100+10)*0.5 = 55 px, and ','
           /// ':' 'I' '1' take 55/1.9 ≈ 28.9 px. justify shifts the start left by that many half
           /// widths: 0 puts the left edge at x, 1 centres the text on x and 2 puts the right edge
           /// at x. Unlike the other overloads, flash replaces the colour with white at the pulsing
           /// alpha.
           /// </summary>
           public static void DrawScaled(SpriteBatch spriteBatch, FontStyle fontStyle, int x, int y, string digits, Color color, int spacing, float scale, int speed, int amplitude, bool flash, bool bobble, int justify)
        {
            FontInfo info = fontInfo[(int)fontStyle];

            float baseCharWidth = (info.CharacterWidth + info.CharacterWidth * (spacing / 100.0f)) * scale;

            float totalWidth = 0;
            for (int i = 0; i < digits.Length; ++i)
            {
                // The total includes spaces and characters missing from the table, because they
                // advance the pen below even though nothing is drawn for them.
                totalWidth += (digits[i] == ',' || digits[i] == ':' || digits[i] == 'I' || digits[i] == '1' ? (baseCharWidth / 1.9f) : baseCharWidth);
            }
            
            float xPos = x-totalWidth/2.0f*justify;
            float yPos = y;
            for (int i = 0; i < digits.Length; ++i)
            {
                int index = info.Characters.IndexOf(digits[i]);
                if (digits[i] != ' ' && index >= 0)
                {
                    if (bobble)
                    {
                        float offset = (float)Math.Sin(timeclock * speed + i) * amplitude;
                        yPos = y + offset;
                    }
                    Color drawColor = color;
                    if (flash)
                        drawColor = new Color(255, 255, 255, (int)(byte)(((pulseFactor / 2.0f) * 150) + 105));

                    spriteBatch.Draw(fontTextures[(int)fontStyle], new Vector2(xPos, yPos),
                        new Rectangle(((index * info.CharacterSpacing) % fontTextures[(int)fontStyle].Width) + info.StartOffset,
                            info.CharacterHeight * ((index * info.CharacterSpacing) / fontTextures[(int)fontStyle].Width),
                            info.CharacterWidth, info.CharacterHeight),
                        drawColor, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                }
                xPos += (digits[i] == ',' || digits[i] == ':' || digits[i] == 'I' || digits[i] == '1' ? (baseCharWidth / 1.9f) : baseCharWidth);
            }
        }

        /// <summary>
        /// Resolves SFName to one of the loaded SpriteFonts and forwards every argument. Any other
        /// value draws nothing.
        /// </summary>
        public static void DrawSFScaled2 (SpriteBatch spriteBatch, SFName fontName, int x, int y, string digits, Color color, int spacing, float xScale, float yScale, int speed, int amplitude, bool flash, bool bobble, int justify)
        {
            switch (fontName)
            {
                case SFName.BBTinyFont:
                    DrawSFScaled(spriteBatch, BBTinyFont, x, y, digits, color, spacing, xScale, yScale, speed, amplitude, flash, bobble, justify);
                    break;
                case SFName.BBFont:
                    DrawSFScaled(spriteBatch, BBFont, x, y, digits, color, spacing, xScale, yScale, speed, amplitude, flash, bobble, justify);
                    break;
                case SFName.BBLrgFont:
                    DrawSFScaled(spriteBatch, BBLrgFont, x, y, digits, color, spacing, xScale, yScale, speed, amplitude, flash, bobble, justify);
                    break;
                default:
                    return;
            }
        }
        /// <summary>
        /// Draws a SpriteFont string one character at a time so that each glyph can bobble and
        /// flash on its own. Each advance is that character's measured width times xScale, so pairs
        /// are laid out without kerning. Spaces are measured and advance the pen but are not drawn.
        /// justify works as in DrawScaled, and flash keeps the given RGB.
        /// </summary>
        public static void DrawSFScaled(SpriteBatch spriteBatch, SpriteFont font, int x, int y, string digits, Color color, int spacing, float xScale, float yScale, int speed, int amplitude, bool flash, bool bobble, int justify)
        {
            float charWidth = 0;
            Vector2 scaleVector = new Vector2(xScale, yScale);
            float totalWidth = 0;
            for (int i = 0; i < digits.Length; ++i)
            {
                // The first pass only totals the widths for justification. The second pass
                // measures each character again to place it.
                charWidth = font.MeasureString(digits[i].ToString()).X*xScale;
                totalWidth += charWidth;
            }
           
            float xPos = x - totalWidth / 2.0f * justify;
            float yPos = y;
            for (int i = 0; i < digits.Length; ++i)
            {
                charWidth = font.MeasureString(digits[i].ToString()).X*xScale;
                if (digits[i] != ' ')
                {
                    if (bobble)
                    {
                        float offset = (float)Math.Sin(timeclock * speed + i) * amplitude;
                        yPos = y + offset;
                    }
                    Color drawColor = color;
                    if (flash)
                        drawColor = new Color(color.R,color.G,color.B,(byte) (((pulseFactor / 2.0f) * 150) + 105));

                    Vector2 v = new Vector2(xPos, yPos);   
                    spriteBatch.DrawString(font, digits[i].ToString(), v, drawColor, 0,
                        Vector2.Zero, scaleVector, SpriteEffects.None, 0);
                        
                }
                xPos += charWidth;
            }
        }

        /// <summary>
        /// Same SFName dispatch as DrawSFScaled2; unknown names draw nothing.
        /// </summary>
        public static void DrawSFWrapped2 (SpriteBatch spriteBatch, SFName fontName, int boxwidth, int x, int y, string text, Color color, int spacing, float xScale, float yScale, int speed, int amplitude, bool flash, bool bobble)
        {
            switch (fontName)
            {
                case SFName.BBTinyFont:
                    DrawSFWrapped(spriteBatch, BBTinyFont, boxwidth, x, y, text, color, spacing, xScale, yScale, speed, amplitude, flash, bobble);
                    break;
                case SFName.BBFont:
                    DrawSFWrapped(spriteBatch, BBFont, boxwidth, x, y, text, color, spacing, xScale, yScale, speed, amplitude, flash, bobble);
                    break;
                case SFName.BBLrgFont:
                    DrawSFWrapped(spriteBatch, BBLrgFont, boxwidth, x, y, text, color, spacing, xScale, yScale, speed, amplitude, flash, bobble);
                    break;
                default:
                    return;
            }

        }

        /// <summary>
        /// Greedily packs space-separated words into lines no wider than boxwidth and draws each
        /// line left-aligned at x. The line pitch is the height of a measured space times yScale.
        /// Consecutive spaces produce empty words, which are skipped. A token starting with "$" is
        /// never drawn: "$n" ends the line, and any other "$" token is dropped.
        /// </summary>
        public static void DrawSFWrapped(SpriteBatch spriteBatch, SpriteFont font, int boxwidth, int x, int y, string text, Color color, int spacing, float xScale, float yScale, int speed, int amplitude, bool flash, bool bobble)
        {
            int lineHeight = y;
            string[] words = text.Split(' ');
            string currentLine = "";

            foreach (string word in words)
            {
                if (word.StartsWith("$"))       // command
                {
                    switch (word)
                    {
                        // Flushes even an empty line, so "$n $n" leaves a blank row.
                        case "$n":
                            DrawSFScaled(spriteBatch, font, x, lineHeight, currentLine, color, spacing, xScale, yScale, speed, amplitude, flash, bobble,0);
                            lineHeight = lineHeight + (int)(font.MeasureString(" ").Y * yScale);
                            currentLine = "";
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    if (word.Length > 0)
                    {
                        // A word joins an empty line, or one whose scaled width plus spacing then
                        // stays strictly below boxwidth. A word wider than the box is never split;
                        // it starts its own line and overhangs.
                        if (currentLine == "" || (font.MeasureString(currentLine + " " + word).X)*xScale + spacing < boxwidth)
                        {
                            if (currentLine == "")
                            {
                                currentLine += word;
                            }
                            else
                            {
                                currentLine = currentLine + " " + word;
                            }
                        }
                        else
                        {
                            // The word did not fit, so the finished line is drawn, the pen moves
                            // down one pitch and the word starts the next line.
                            DrawSFScaled(spriteBatch, font, x, lineHeight, currentLine, color, spacing, xScale, yScale, speed, amplitude, flash, bobble,0);
                            lineHeight = lineHeight + (int)(font.MeasureString(" ").Y * yScale);
                            currentLine = word;
                        }
                    }
                }
            }
            // Draws the last partial line, which no break has flushed.
            if (currentLine != "")
            {
                DrawSFScaled(spriteBatch, font, x, lineHeight, currentLine, color, spacing, xScale, yScale, speed, amplitude, flash, bobble,0);
                lineHeight = lineHeight + (int)(font.MeasureString(" ").Y * yScale);
            }
        }

        /// <summary>
        /// Same as DrawScaled except that every character, narrow ones included, advances the full
        /// scaled cell. The total width used for justification is therefore length * baseCharWidth,
        /// and flash keeps the given RGB.
        /// </summary>
        public static void DrawScaledUncorrected(SpriteBatch spriteBatch, FontStyle fontStyle, int x, int y, string digits, Color color, int spacing, float scale, int speed, int amplitude, bool flash, bool bobble, int justify)
        {
            FontInfo info = fontInfo[(int)fontStyle];

            float baseCharWidth = (info.CharacterWidth + info.CharacterWidth * (spacing / 100.0f)) * scale;

            float totalWidth = 0;
            for (int i = 0; i < digits.Length; ++i)
            {
                totalWidth += baseCharWidth;
            }

            float xPos = x - totalWidth / 2.0f * justify;
            float yPos = y;
            for (int i = 0; i < digits.Length; ++i)
            {
                int index = info.Characters.IndexOf(digits[i]);
                if (digits[i] != ' ' && index >= 0)
                {
                    if (bobble)
                    {
                        float offset = (float)Math.Sin(timeclock * speed + i) * amplitude;
                        yPos = y + offset;
                    }
                    Color drawColor = color;
                    if (flash)
                        drawColor = new Color(color.R, color.G, color.B, (byte)(((pulseFactor / 2.0f) * 150) + 105));

                    spriteBatch.Draw(fontTextures[(int)fontStyle], new Vector2(xPos, yPos),
                        new Rectangle(((index * info.CharacterSpacing) % fontTextures[(int)fontStyle].Width) + info.StartOffset,
                            info.CharacterHeight * ((index * info.CharacterSpacing) / fontTextures[(int)fontStyle].Width),
                            info.CharacterWidth, info.CharacterHeight),
                        drawColor, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                }
                xPos += baseCharWidth;
            }
        }
        /// <summary>
        /// Word-wraps tile text by counting characters instead of measuring pixels. charsInBox is
        /// the whole number of cells that fit; for example, a boxwidth of 640 with 32-px cells and
        /// spacing 8 gives 640/40 = 16. Lines go through the animated Draw overload, left-aligned
        /// at x, and each later line sits CharacterHeight lower, with spacing playing no part
        /// vertically. When a word overflows, the count restarts at the word's length without the
        /// extra separator slot.
        /// </summary>
        public static void DrawWrapped(SpriteBatch spriteBatch, FontStyle fontStyle, int boxwidth, int x, int y, string text, Color color, int spacing, int speed, int amplitude, bool flash, bool bobble)
        {
            FontInfo info = fontInfo[(int)fontStyle];

            // Integer division: if boxwidth is smaller than one cell, this is 0, and every word
            // after a line's first starts a new line.
            int charsInBox = boxwidth / (info.CharacterWidth + spacing);

            int lineHeight = y;
            string[] words = text.Split(' ');
            int charCount = 0;
            string currentLine = "";

            foreach (string word in words)
            {
                if (word.StartsWith("$"))      // a command
                {
                    switch (word)
                    {
                        // Draws the current line even if it is empty, then resets both the text
                        // and the count so the next word starts a fresh line.
                        case "$n":
                            Draw(spriteBatch, fontStyle, x, lineHeight, currentLine, color, spacing, speed, amplitude, flash, bobble);
                            lineHeight += info.CharacterHeight;
                            currentLine = "";
                            charCount = 0;
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    if (word.Length > 0)
                    {
                        // Each word costs its length plus one for the separating space, and the
                        // total must stay strictly below charsInBox; a line's first word always
                        // joins it. With 6 slots, "CAT" makes 4, then "DOG" would make 8, so DOG
                        // starts a new line.
                        if (currentLine == "" || (charCount + word.Length + 1) < charsInBox)
                        {
                            if (currentLine == "")
                            {
                                currentLine += word;
                            }
                            else
                            {
                                currentLine = currentLine + " " + word;
                            }
                            charCount += word.Length + 1;
                        }
                        else
                        {
                            Draw(spriteBatch, fontStyle, x, lineHeight, currentLine, color, spacing, speed, amplitude, flash, bobble);
                            lineHeight += info.CharacterHeight;
                            currentLine = word;
                            charCount = word.Length;
                        }
                    }
                }
            }
            // Draws whatever remains after the last word; nothing is drawn if the text held only
            // spaces or commands.
            if (currentLine != "")
            {
                Draw(spriteBatch, fontStyle, x, lineHeight, currentLine, color, spacing, speed, amplitude, flash, bobble);
                lineHeight += info.CharacterHeight;
            }
        }

    }
}
