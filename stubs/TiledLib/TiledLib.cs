// Replacement for the TiledLib map library: maps drawn in the Tiled editor (.tmx), built into
// .xnb by the importer in stubs/TmxPipeline and read back here. The reader parses the TMX text:
// map properties, tilesets with their images and per-tile properties, and CSV layer data.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace TiledLib
{
    /// <summary>
    /// A named value attached to a map or a tile.
    /// </summary>
    public class Property
    {
        public string Name { get; internal set; }
        public string RawValue { get; internal set; }
    }

    /// <summary>
    /// One tile of a tileset: its picture and its properties.
    /// </summary>
    public class Tile
    {
        public Texture2D Texture { get; internal set; }
        public Rectangle Source { get; internal set; }
        public List<Property> Properties { get; } = new List<Property>();
    }

    /// <summary>
    /// A layer of the map.
    /// </summary>
    public class Layer
    {
        public string Name { get; internal set; }
        public bool Visible { get; set; } = true;
    }

    /// <summary>
    /// A grid of tiles; cells without a tile are null.
    /// </summary>
    public class TileLayer : Layer
    {
        public int Width { get; internal set; }
        public int Height { get; internal set; }
        public Tile[,] Tiles { get; internal set; }
    }

    /// <summary>
    /// A Tiled map: its properties and layers, in drawing order.
    /// </summary>
    public class Map
    {
        public int Width { get; internal set; }
        public int Height { get; internal set; }
        public int TileWidth { get; internal set; }
        public int TileHeight { get; internal set; }
        public List<Property> Properties { get; } = new List<Property>();
        public List<Layer> Layers { get; } = new List<Layer>();

        public Layer GetLayer(string name)
        {
            return Layers.FirstOrDefault(layer => layer.Name == name);
        }

        /// <summary>
        /// Draws the tiles of the visible layers that fall inside worldArea, at their world
        /// positions.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Rectangle worldArea)
        {
            int left = Math.Max(0, worldArea.Left / TileWidth);
            int top = Math.Max(0, worldArea.Top / TileHeight);
            int right = Math.Min(Width - 1, worldArea.Right / TileWidth);
            int bottom = Math.Min(Height - 1, worldArea.Bottom / TileHeight);

            foreach (TileLayer layer in Layers.OfType<TileLayer>().Where(layer => layer.Visible))
            {
                for (int y = top; y <= bottom; y++)
                {
                    for (int x = left; x <= right; x++)
                    {
                        Tile tile = layer.Tiles[x, y];
                        if (tile != null)
                        {
                            spriteBatch.Draw(tile.Texture, new Rectangle(x * TileWidth, y * TileHeight, TileWidth, TileHeight),
                                tile.Source, Color.White);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads a map built by the TMX importer: the TMX text, parsed here. Tileset images are
    /// loaded through the same ContentManager, relative to the map's folder.
    /// </summary>
    public class MapReader : ContentTypeReader<Map>
    {
        protected override Map Read(ContentReader input, Map existingInstance)
        {
            XElement root = XDocument.Parse(input.ReadString()).Root;
            string folder = Path.GetDirectoryName(input.AssetName);

            Map map = new Map
            {
                Width = (int)root.Attribute("width"),
                Height = (int)root.Attribute("height"),
                TileWidth = (int)root.Attribute("tilewidth"),
                TileHeight = (int)root.Attribute("tileheight"),
            };
            map.Properties.AddRange(ReadProperties(root));

            Dictionary<int, Tile> tilesById = new Dictionary<int, Tile>();
            foreach (XElement tileset in root.Elements("tileset"))
                ReadTileset(input.ContentManager, folder, tileset, tilesById);

            foreach (XElement layerElement in root.Elements("layer"))
            {
                TileLayer layer = new TileLayer
                {
                    Name = (string)layerElement.Attribute("name"),
                    Width = (int)layerElement.Attribute("width"),
                    Height = (int)layerElement.Attribute("height"),
                    Visible = (string)layerElement.Attribute("visible") != "0",
                };
                layer.Tiles = new Tile[layer.Width, layer.Height];

                XElement data = layerElement.Element("data");
                if ((string)data.Attribute("encoding") != "csv")
                    throw new ContentLoadException("Layer " + layer.Name + ": only CSV layer data is supported.");

                string[] cells = data.Value.Split(new[] { ',', '\n', '\r', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < cells.Length && i < layer.Width * layer.Height; i++)
                {
                    // The top bits of a gid carry flip flags.
                    int gid = (int)(uint.Parse(cells[i], CultureInfo.InvariantCulture) & 0x1FFFFFFF);
                    Tile tile;
                    if (gid != 0 && tilesById.TryGetValue(gid, out tile))
                        layer.Tiles[i % layer.Width, i / layer.Width] = tile;
                }
                map.Layers.Add(layer);
            }
            return map;
        }

        static void ReadTileset(ContentManager content, string folder, XElement tileset, Dictionary<int, Tile> tilesById)
        {
            int firstId = (int)tileset.Attribute("firstgid");
            int tileWidth = (int)tileset.Attribute("tilewidth");
            int tileHeight = (int)tileset.Attribute("tileheight");

            string source = (string)tileset.Element("image").Attribute("source");
            string assetName = Path.Combine(folder, Path.ChangeExtension(source, null)).Replace('\\', '/');
            Texture2D texture = content.Load<Texture2D>(assetName);

            int columns = texture.Width / tileWidth;
            int count = columns * (texture.Height / tileHeight);
            for (int i = 0; i < count; i++)
            {
                tilesById[firstId + i] = new Tile
                {
                    Texture = texture,
                    Source = new Rectangle((i % columns) * tileWidth, (i / columns) * tileHeight, tileWidth, tileHeight),
                };
            }

            foreach (XElement tileElement in tileset.Elements("tile"))
            {
                Tile tile;
                if (tilesById.TryGetValue(firstId + (int)tileElement.Attribute("id"), out tile))
                    tile.Properties.AddRange(ReadProperties(tileElement));
            }
        }

        static IEnumerable<Property> ReadProperties(XElement owner)
        {
            XElement properties = owner.Element("properties");
            if (properties == null)
                return Enumerable.Empty<Property>();

            return properties.Elements("property").Select(property => new Property
            {
                Name = (string)property.Attribute("name"),
                RawValue = (string)property.Attribute("value") ?? property.Value,
            });
        }
    }
}
