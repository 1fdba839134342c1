// Stand-in for winmm's MCI command strings, for wave files only, with no sound: open (with type
// and alias), play (from a position in ms), stop, close, and "status ... mode", which answers
// "playing" until the wave's length, read from its header, has passed since play, then "stopped".
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

internal unsafe partial class Module
{
	private sealed class MciWave
	{
		public double Length;
		public double StartedAt = double.NaN;
	}

	private static readonly Dictionary<string, MciWave> mciWaves = new Dictionary<string, MciWave>();

	// The length in seconds of a RIFF wave file: its data size over its bytes per second.
	private static double WaveLength(byte[] file)
	{
		int bytesPerSecond = 0;
		for (int at = 12; at + 8 <= file.Length; at += 8 + (BitConverter.ToInt32(file, at + 4) + 1) / 2 * 2)
		{
			string id = Encoding.ASCII.GetString(file, at, 4);
			if (id == "fmt ")
			{
				bytesPerSecond = BitConverter.ToInt32(file, at + 16);
			}
			else if (id == "data" && bytesPerSecond > 0)
			{
				return (double)BitConverter.ToUInt32(file, at + 4) / bytesPerSecond;
			}
		}
		return 0.0;
	}

	public static partial uint mciSendStringA(sbyte* p0, sbyte* p1, uint p2, HWND__* p3)
	{
		var words = new List<string>();
		foreach (Match match in Regex.Matches(new string(p0), "\"([^\"]*)\"|(\\S+)"))
		{
			words.Add(match.Groups[1].Success ? match.Groups[1].Value : match.Groups[2].Value);
		}
		string answer = "";
		double now = Module.timeGetTime() / 1000.0;
		if (words.Count >= 2 && words[0].ToLowerInvariant() == "open")
		{
			if (!File.Exists(words[1]))
			{
				// MCIERR_FILE_NOT_FOUND
				return 275u;
			}
			int alias = words.FindIndex(word => word.ToLowerInvariant() == "alias");
			mciWaves[alias >= 0 && alias + 1 < words.Count ? words[alias + 1] : words[1]] = new MciWave { Length = WaveLength(File.ReadAllBytes(words[1])) };
		}
		else if (words.Count < 2 || !mciWaves.TryGetValue(words[1], out MciWave wave))
		{
			// MCIERR_INVALID_DEVICE_NAME
			return 263u;
		}
		else
		{
			switch (words[0].ToLowerInvariant())
			{
			case "play":
				int from = words.IndexOf("from");
				wave.StartedAt = now - (from >= 0 && from + 1 < words.Count ? double.Parse(words[from + 1]) / 1000.0 : 0.0);
				break;
			case "stop":
				wave.StartedAt = double.NaN;
				break;
			case "close":
				mciWaves.Remove(words[1]);
				break;
			case "status":
				answer = now - wave.StartedAt < wave.Length ? "playing" : "stopped";
				break;
			default:
				// MCIERR_UNRECOGNIZED_COMMAND
				return 261u;
			}
		}
		if (p1 != null && p2 != 0u)
		{
			int length = Math.Min(answer.Length, (int)p2 - 1);
			for (int i = 0; i < length; i++)
			{
				p1[i] = (sbyte)answer[i];
			}
			p1[length] = 0;
		}
		return 0u;
	}
}
