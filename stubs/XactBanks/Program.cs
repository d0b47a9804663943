// Stand-in for the XACT authoring tool, which can't be had here (and MGCB has no XACT
// importer). It writes the placeholder sound banks the game loads from Content/Audio: a
// settings file (.xgs) with the categories Global, Default and Music, a wave bank (.xwb)
// holding one second of silent 16-bit mono PCM, and a sound bank (.xsb) with one cue for
// every cue name the game's code plays, each a simple sound of that silent wave. Music cues
// go in the Music category, the rest in Default.
//   dotnet run --project stubs/XactBanks -- src
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

static class Program
{
    const string WaveBankName = "BTKBWaves";
    const byte ZeroDecibels = 0xB4;
    const int SampleRate = 22050;
    static readonly string[] MusicCues = { "MUM_Music_Menu01", "BTKB_Theme", "OpressiveGloom_KevinMacleod" };

    static int Main(string[] args)
    {
        string sourceFolder = args.Length > 0 ? args[0] : "src";
        List<string> cueNames = Directory.GetFiles(sourceFolder, "*.cs")
            .SelectMany(file => Regex.Matches(File.ReadAllText(file), "AudioManager\\.(?:PlayCue|GetCue)\\(\"([^\"]+)\"\\)"))
            .Select(match => match.Groups[1].Value)
            .Distinct().OrderBy(name => name, StringComparer.Ordinal).ToList();

        string outputFolder = Path.Combine(sourceFolder, "Content", "Audio");
        Directory.CreateDirectory(outputFolder);
        File.WriteAllBytes(Path.Combine(outputFolder, "BTKBAudio.xgs"), Settings(new[] { "Global", "Default", "Music" }));
        File.WriteAllBytes(Path.Combine(outputFolder, "BTKBWaves.xwb"), WaveBank(new byte[SampleRate * 2]));
        File.WriteAllBytes(Path.Combine(outputFolder, "BTKBSounds.xsb"), SoundBank(cueNames));

        Console.WriteLine(cueNames.Count + " cues written to " + outputFolder);
        return 0;
    }

    static byte[] Settings(string[] categories)
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter w = new BinaryWriter(stream);
        const int headerSize = 77;
        int categoriesOffset = headerSize;
        int namesOffset = categoriesOffset + categories.Length * 10;

        w.Write(Encoding.ASCII.GetBytes("XGSF"));
        w.Write((ushort)46);                 // tool version
        w.Write((ushort)42);                 // format version
        w.Write((ushort)0);                  // crc
        w.Write(0u); w.Write(0u);            // last modified
        w.Write((byte)1);                    // platform
        w.Write((ushort)categories.Length);
        w.Write((ushort)0);                  // variables
        w.Write((ushort)0); w.Write((ushort)0);
        w.Write((ushort)0);                  // RPC curves
        w.Write((ushort)0);                  // DSP presets
        w.Write((ushort)0);                  // DSP parameters
        w.Write(categoriesOffset);
        w.Write(namesOffset);                // variables (none)
        w.Write(0); w.Write(0); w.Write(0); w.Write(0);
        w.Write(namesOffset);                // category names
        w.Write(namesOffset);                // variable names (none)
        w.Write(0); w.Write(0); w.Write(0);  // RPC, DSP presets, DSP parameters

        foreach (string category in categories)
        {
            w.Write((byte)0xFF);             // no instance limit
            w.Write((ushort)0); w.Write((ushort)0);
            w.Write((byte)0);
            w.Write((ushort)0);
            w.Write(ZeroDecibels);
            w.Write((byte)0x02);             // public
        }
        foreach (string category in categories)
        {
            w.Write(Encoding.ASCII.GetBytes(category));
            w.Write((byte)0);
        }
        return stream.ToArray();
    }

    static byte[] WaveBank(byte[] pcm)
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter w = new BinaryWriter(stream);
        const int headerSize = 4 + 4 + 4 + 5 * 8;
        const int bankDataSize = 4 + 4 + 64 + 4 + 4 + 4 + 4;
        const int entrySize = 24;
        int metadataOffset = headerSize + bankDataSize;
        int playRegionOffset = metadataOffset + entrySize;

        w.Write(Encoding.ASCII.GetBytes("WBND"));
        w.Write(46);                         // version
        w.Write(44);                         // header version
        w.Write(headerSize); w.Write(bankDataSize);
        w.Write(metadataOffset); w.Write(entrySize);
        w.Write(0); w.Write(0);              // seek tables
        w.Write(0); w.Write(0);              // entry names
        w.Write(playRegionOffset); w.Write(pcm.Length);

        w.Write(0);                          // flags: in memory
        w.Write(1);                          // entries
        w.Write(Name64(WaveBankName));
        w.Write(entrySize);
        w.Write(0);                          // entry name size
        w.Write(4);                          // alignment
        w.Write(0);                          // build time

        // PCM, 1 channel, SampleRate, block align 2, 16 bits per sample.
        int format = 0 | (1 << 2) | (SampleRate << 5) | (2 << 23) | (1 << 31);
        w.Write(0);
        w.Write(format);
        w.Write(0);                          // offset in the play region
        w.Write(pcm.Length);
        w.Write(0); w.Write(0);              // no loop

        w.Write(pcm);
        return stream.ToArray();
    }

    static byte[] SoundBank(List<string> cueNames)
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter w = new BinaryWriter(stream);
        const int headerSize = 74;
        const int soundSize = 12;
        byte[] names = Encoding.ASCII.GetBytes(string.Join("\0", cueNames) + "\0");
        int waveBankNamesOffset = headerSize;
        int cueNamesOffset = waveBankNamesOffset + 64;
        int simpleCuesOffset = cueNamesOffset + names.Length;
        int soundsOffset = simpleCuesOffset + cueNames.Count * 5;

        w.Write(Encoding.ASCII.GetBytes("SDBK"));
        w.Write((ushort)46);                 // tool version
        w.Write((ushort)43);                 // format version
        w.Write((ushort)0);                  // crc
        w.Write(0u); w.Write(0u);            // last modified
        w.Write((byte)1);                    // platform
        w.Write((ushort)cueNames.Count);     // simple cues
        w.Write((ushort)0);                  // complex cues
        w.Write((ushort)0);
        w.Write((ushort)cueNames.Count);     // all cues
        w.Write((byte)1);                    // wave banks
        w.Write((ushort)cueNames.Count);     // sounds
        w.Write((ushort)names.Length);
        w.Write((ushort)0);
        w.Write(simpleCuesOffset);
        w.Write(0);                          // complex cues
        w.Write(cueNamesOffset);
        w.Write(0);
        w.Write(0);                          // variation tables
        w.Write(0);
        w.Write(waveBankNamesOffset);
        w.Write(0); w.Write(0);              // cue name hashes
        w.Write(soundsOffset);

        w.Write(Name64(WaveBankName));
        w.Write(names);
        for (int i = 0; i < cueNames.Count; i++)
        {
            w.Write((byte)0);
            w.Write(soundsOffset + i * soundSize);
        }
        foreach (string cue in cueNames)
        {
            w.Write((byte)0);                // simple sound, no RPC, no DSP
            w.Write((ushort)(MusicCues.Contains(cue) ? 2 : 1));
            w.Write(ZeroDecibels);
            w.Write((short)0);               // pitch
            w.Write((byte)0);                // priority
            w.Write((ushort)0);              // filter
            w.Write((ushort)0);              // track
            w.Write((byte)0);                // wave bank
        }
        return stream.ToArray();
    }

    static byte[] Name64(string name)
    {
        byte[] bytes = new byte[64];
        Encoding.ASCII.GetBytes(name, 0, name.Length, bytes, 0);
        return bytes;
    }
}
