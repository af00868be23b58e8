// Part of the RangeServer stand-in (see Program.cs): the course metadata the app downloads (views
// with cameras built from the seeded bays and targets) and blank placeholder images for its views.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json.Nodes;

public static class Assets
{
    private static readonly string[] Resolutions = { "portrait_x2", "landscape_x2", "landscape_16_9" };
    private static readonly Dictionary<string, byte[]> Images = new();

    /// <summary>
    /// Splash, top views per resolution, down-the-line and hit-it views per bay and resolution, and a
    /// landing view per target, and the hit areas; each view's Type is the name its image downloads under.
    /// </summary>
    public static JsonObject Course(State state)
    {
        var course = state.Seed["course"];
        var target = course["target"].AsArray().Select(v => (double)v).ToArray();
        var landing = target[0];
        var launch = new JsonArray();
        var areas = state.Seed["launchAreas"].AsArray().Select(a => (Id: (string)a["id"], Name: (string)a["name"], Points: a["points"].AsArray(),
            Centre: Enumerable.Range(0, 3).Select(i => a["points"].AsArray().Average(p => (double)p[i])).ToArray())).ToList();
        // Dynamic bays take their views from the nearest dynamic launch: each launch area's centre
        // has one, and so has each spot hit from.
        var centres = areas.Select(a => new JsonObject
        {
            ["id"] = a.Id, ["name"] = a.Name, ["isDynamic"] = true,
            ["siteLocation"] = new JsonObject { ["X"] = a.Centre[0], ["Y"] = a.Centre[1], ["Z"] = a.Centre[2] }
        });
        foreach (var bay in state.Bays.Concat(centres))
        {
            var at = Point(bay["siteLocation"]);
            foreach (var angle in new[] { "downtheline", "hitit" })
            {
                var eye = angle == "hitit" ? new[] { at[0] - 12, 6, at[2] } : new[] { at[0] - 3, 1.7, at[2] };
                foreach (var resolution in Resolutions)
                {
                    var view = View($"{bay["id"]}_{angle}_{resolution}", resolution, eye, new[] { landing, 0, at[2] });
                    view["tags"]["bayId"] = (string)bay["id"];
                    view["tags"]["bayName"] = (string)bay["name"];
                    view["tags"]["angle"] = angle;
                    view["tags"]["type"] = (bool?)bay["isDynamic"] == true ? "DynamicLaunch" : null;
                    view["siteLocation"] = new JsonArray(at[0], at[1], at[2]);
                    launch.Add(view);
                }
            }
        }

        var depth = state.Targets.Max(t => (double)t["siteLocation"]["X"]);
        // Hit areas, looked at from straight above: the whole range, and each launch area with its vertices.
        var hitAreas = new JsonArray();
        foreach (var resolution in Resolutions.Where(r => r.StartsWith("landscape")))
        {
            var top = View("top_hit_area_" + resolution, resolution, new[] { depth * 0.6, depth * 1.2, 0 }, new[] { depth * 0.6, 0, 0 });
            top["tags"]["type"] = "TopHitArea";
            hitAreas.Add(top);
            foreach (var area in areas)
            {
                var span = area.Points.Max(p => Math.Max(Math.Abs((double)p[0] - area.Centre[0]), Math.Abs((double)p[2] - area.Centre[2])));
                var view = View($"hit_area_{area.Id}_{resolution}", resolution, new[] { area.Centre[0], 4 * span, area.Centre[2] }, area.Centre);
                view["tags"]["type"] = "HitArea";
                view["tags"]["hitAreaId"] = area.Id;
                view["tags"]["hitAreaName"] = area.Name;
                view["vertices"] = area.Points.DeepClone();
                hitAreas.Add(view);
            }
        }

        return new JsonObject
        {
            ["name"] = (string)course["name"],
            ["tee"] = course["tee"].DeepClone(),
            ["target"] = course["target"].DeepClone(),
            ["splash"] = View("splash", "portrait_x2", new[] { -20, 8, 0.0 }, target),
            ["launch"] = launch,
            ["top"] = new JsonArray(Resolutions.Select(r => (JsonNode)View("top_" + r, r, new[] { -depth * 0.3, depth * 1.2, 0 }, new[] { depth * 0.6, 0, 0 })).ToArray()),
            ["side"] = new JsonArray(),
            ["landing"] = new JsonArray(state.Targets.Select(t => (JsonNode)new JsonObject
            {
                ["name"] = (string)t["name"],
                ["tags"] = new JsonObject { ["targetId"] = (string)t["id"], ["targetName"] = (string)t["name"] },
                ["siteLocation"] = new JsonArray(Point(t["siteLocation"]).Select(v => (JsonNode)v).ToArray())
            }).ToArray()),
            ["heights"] = course["heights"].DeepClone(),
            ["hitAreas"] = hitAreas
        };
    }

    /// <summary>
    /// The image for a view type, as a blank PNG of the size the metadata gives; null if no view has
    /// that type.
    /// </summary>
    public static byte[] Image(State state, string type)
    {
        var course = Course(state);
        var image = new[] { course["splash"] }.Concat(course["launch"].AsArray()).Concat(course["top"].AsArray()).Concat(course["hitAreas"].AsArray())
            .FirstOrDefault(v => (string)v["type"] == type)?["image"];
        if (image == null)
        {
            return null;
        }

        lock (Images)
        {
            if (!Images.TryGetValue(type, out var png))
            {
                Images[type] = png = Png((int)image["width"], (int)image["height"]);
            }

            return png;
        }
    }

    private static JsonObject View(string type, string resolution, double[] position, double[] lookAt)
    {
        var portrait = resolution.StartsWith("portrait");
        return new JsonObject
        {
            ["name"] = type,
            ["type"] = type,
            ["image"] = new JsonObject { ["uri"] = type + ".png", ["width"] = portrait ? 1080 : 1920, ["height"] = portrait ? 1920 : 1080 },
            ["camera"] = new JsonObject
            {
                ["position"] = new JsonArray(position.Select(v => (JsonNode)v).ToArray()),
                ["lookAt"] = new JsonArray(lookAt.Select(v => (JsonNode)v).ToArray()),
                ["fieldOfView"] = portrait ? 40 : 60,
                ["roll"] = 0
            },
            ["tags"] = new JsonObject { ["resolutionId"] = resolution },
            ["height"] = 0
        };
    }

    private static double[] Point(JsonNode site) => new[] { (double)site["X"], (double)site["Y"], (double)site["Z"] };

    /// <summary>
    /// A PNG of one grass-green colour: 8-bit RGB rows, zlib-compressed, with CRC-32 per chunk.
    /// </summary>
    private static byte[] Png(int width, int height)
    {
        var row = new byte[1 + width * 3];
        for (var x = 0; x < width; x++)
        {
            row[1 + x * 3] = 0x3a;
            row[2 + x * 3] = 0x7d;
            row[3 + x * 3] = 0x2c;
        }

        var pixels = new MemoryStream();
        using (var zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
        {
            for (var y = 0; y < height; y++)
            {
                zlib.Write(row);
            }
        }

        var png = new MemoryStream();
        png.Write(new byte[] { 0x89, 0x50, 0x4e, 0x47, 0x0d, 0x0a, 0x1a, 0x0a });
        var header = new byte[13];
        BigEndian(header, 0, (uint)width);
        BigEndian(header, 4, (uint)height);
        header[8] = 8;
        header[9] = 2;
        Chunk(png, "IHDR", header);
        Chunk(png, "IDAT", pixels.ToArray());
        Chunk(png, "IEND", Array.Empty<byte>());
        return png.ToArray();
    }

    private static void Chunk(Stream png, string type, byte[] data)
    {
        var body = new byte[4 + data.Length];
        for (var i = 0; i < 4; i++)
        {
            body[i] = (byte)type[i];
        }

        data.CopyTo(body, 4);
        var word = new byte[4];
        BigEndian(word, 0, (uint)data.Length);
        png.Write(word);
        png.Write(body);
        var crc = 0xffffffffu;
        foreach (var b in body)
        {
            crc ^= b;
            for (var k = 0; k < 8; k++)
            {
                crc = (crc & 1) != 0 ? 0xedb88320u ^ (crc >> 1) : crc >> 1;
            }
        }

        BigEndian(word, 0, ~crc);
        png.Write(word);
    }

    private static void BigEndian(byte[] bytes, int offset, uint value)
    {
        bytes[offset] = (byte)(value >> 24);
        bytes[offset + 1] = (byte)(value >> 16);
        bytes[offset + 2] = (byte)(value >> 8);
        bytes[offset + 3] = (byte)value;
    }
}
