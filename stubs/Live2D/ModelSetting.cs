// Stand-in for the Live2D framework's model settings: reads a model.json from Resources (the path
// without ".json") for its motion groups. Each motion's length comes from its motion file, read
// through Live2DDataMode.process.MotionFile; "sound" is the voice played with it, and "add_sound"
// a voice played "add_wait" seconds later.
using System.Collections.Generic;
using Live2DDataMode.process;
using LitJson;
using UnityEngine;

namespace Live2D
{
	public class ModelSetting
	{
		public class Motion
		{
			public float Seconds;
			public string Sound;
			public string AddSound;
			public float AddWait;
		}

		public readonly string Path;
		public readonly string Dir;
		private readonly Dictionary<string, List<Motion>> motions = new Dictionary<string, List<Motion>>();

		public ModelSetting(string path)
		{
			Path = path ?? string.Empty;
			Dir = Path.Substring(0, Path.LastIndexOf('/') + 1);
			TextAsset text = Resources.Load<TextAsset>(System.IO.Path.ChangeExtension(Path, null));
			JsonData json = (text != null) ? JsonMapper.ToObject(text.text) : null;
			if (json == null || !json.ContainsKey("motions")) {
				return;
			}
			foreach (string group in json["motions"].Keys) {
				JsonData list = json["motions"][group];
				motions[group] = new List<Motion>();
				for (int i = 0; i < list.Count; i++) {
					motions[group].Add(new Motion {
						Seconds = MotionFile.Seconds(Dir + Text(list[i], "file")),
						Sound = Text(list[i], "sound"),
						AddSound = Text(list[i], "add_sound"),
						AddWait = list[i].ContainsKey("add_wait") ? float.Parse(list[i]["add_wait"].ToString()) : 0f
					});
				}
			}
		}

		public Motion GetMotion(string group, int no)
		{
			List<Motion> list;
			return (motions.TryGetValue(group, out list) && no >= 0 && no < list.Count) ? list[no] : null;
		}

		public int GetMotionNum(string group)
		{
			List<Motion> list;
			return motions.TryGetValue(group, out list) ? list.Count : 0;
		}

		private static string Text(JsonData data, string key)
		{
			return data.ContainsKey(key) ? data[key].ToString() : null;
		}
	}
}
