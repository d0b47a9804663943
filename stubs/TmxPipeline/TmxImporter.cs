// Content pipeline half of the replacement for the TiledLib map library: imports a Tiled .tmx
// map as text and writes it into the .xnb, to be parsed at run time by TiledLib.MapReader.
using System.IO;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;

namespace TiledLib.Pipeline
{
    /// <summary>
    /// The TMX text of a map.
    /// </summary>
    public class MapContent
    {
        public string Text;
    }

    [ContentImporter(".tmx", DisplayName = "TMX Importer - TiledLib", DefaultProcessor = "PassThroughProcessor")]
    public class TmxImporter : ContentImporter<MapContent>
    {
        public override MapContent Import(string filename, ContentImporterContext context)
        {
            return new MapContent { Text = File.ReadAllText(filename) };
        }
    }

    [ContentTypeWriter]
    public class MapWriter : ContentTypeWriter<MapContent>
    {
        protected override void Write(ContentWriter output, MapContent value)
        {
            output.Write(value.Text);
        }

        public override string GetRuntimeType(TargetPlatform targetPlatform)
        {
            return "TiledLib.Map, Stubs";
        }

        public override string GetRuntimeReader(TargetPlatform targetPlatform)
        {
            return "TiledLib.MapReader, Stubs";
        }
    }
}
