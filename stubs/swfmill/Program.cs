// Stand-in for swfmill, the outside converter that MakeJPFont runs; no package serves it here.
// It takes "simple IN.xml OUT.swf" and writes an uncompressed SWF holding the movie's size,
// background colour and frames. It embeds no font outlines: the font in the library is left out.
namespace swfmill
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Text;
	using System.Xml;

	class Program
	{
		static int Main(string[] args)
		{
			if (args.Length != 3 || args[0] != "simple")
			{
				Console.Error.WriteLine("usage: swfmill simple IN.xml OUT.swf");
				return 1;
			}

			var movie = new XmlDocument();
			movie.Load(args[1]);
			var root = movie.DocumentElement;
			// Sizes are given in pixels and stored in twips.
			var width = int.Parse(root.GetAttribute("width")) * 20;
			var height = int.Parse(root.GetAttribute("height")) * 20;
			var color = Convert.ToInt32(((XmlElement)root.SelectSingleNode("background")).GetAttribute("color").TrimStart('#'), 16);
			var frames = root.SelectNodes("frame").Count;

			// The frame size is a bit-packed rectangle: 5 bits of field width, then xmin, xmax, ymin
			// and ymax as signed fields of that width.
			var nbits = 1;
			while ((1 << (nbits - 1)) <= Math.Max(width, height))
			{
				nbits++;
			}
			var bits = new List<bool>();
			AddBits(bits, nbits, 5);
			foreach (var value in new[] { 0, width, 0, height })
			{
				AddBits(bits, value, nbits);
			}

			var body = new MemoryStream();
			var bw = new BinaryWriter(body);
			for (var i = 0; i < bits.Count; i += 8)
			{
				byte b = 0;
				for (var j = 0; j < 8 && i + j < bits.Count; j++)
				{
					b |= (byte)(bits[i + j] ? 0x80 >> j : 0);
				}
				bw.Write(b);
			}
			bw.Write((ushort)(12 << 8)); // 12 frames a second, as 8.8 fixed point
			bw.Write((ushort)frames);
			// SetBackgroundColor (tag 9, 3 bytes of RGB), a ShowFrame (tag 1) per frame, then End.
			bw.Write((ushort)(9 << 6 | 3));
			bw.Write(new[] { (byte)(color >> 16), (byte)(color >> 8), (byte)color });
			for (var i = 0; i < frames; i++)
			{
				bw.Write((ushort)(1 << 6));
			}
			bw.Write((ushort)0);
			bw.Flush();

			using (var sw = new BinaryWriter(File.Create(args[2])))
			{
				sw.Write(Encoding.ASCII.GetBytes("FWS"));
				sw.Write((byte)8);
				sw.Write((uint)(8 + body.Length));
				sw.Write(body.ToArray());
			}
			return 0;
		}

		static void AddBits(List<bool> bits, int value, int count)
		{
			for (var i = count - 1; i >= 0; i--)
			{
				bits.Add((value >> i & 1) == 1);
			}
		}
	}
}
