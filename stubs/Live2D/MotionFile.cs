// Stand-in for the Live2D motion data reader: the length of a motion file (.mtn, kept in Resources
// as a TextAsset): its "$fps" and the longest parameter line (one value a frame).
using UnityEngine;

namespace Live2DDataMode.process
{
	public static class MotionFile
	{
		public static float Seconds(string resourcePath)
		{
			TextAsset text = Resources.Load<TextAsset>(resourcePath);
			if (text == null) {
				return 0f;
			}
			float fps = 30f;
			int frames = 0;
			foreach (string raw in text.text.Split('\n')) {
				string line = raw.Trim();
				if (line.StartsWith("$fps=")) {
					fps = float.Parse(line.Substring(5));
				} else if (line.Length > 0 && line[0] != '#' && line[0] != '$' && line.Contains("=")) {
					frames = Mathf.Max(frames, line.Split(',').Length);
				}
			}
			return frames / fps;
		}
	}
}
