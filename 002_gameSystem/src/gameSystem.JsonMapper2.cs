/*
 * Wraps LitJson's JsonMapper so float, uint and DateTime values can be written and read. The
 * static constructor registers exporters and importers before the first ToJson or ToObject call,
 * and both methods then forward to JsonMapper. The registrations are held by JsonMapper itself, so
 * they also apply to later direct JsonMapper calls.
 */
using System;
using System.Globalization;
using LitJson;

public partial class gameSystem
{
	//-------------------------------------------------------------------------
	//	JsonMapper2: LitJson's mapper with the value types the game's data holds
	//	(float, long, uint, DateTime) made to read and write
	//-------------------------------------------------------------------------
	public static class JsonMapper2
	{
		static JsonMapper2()
		{
			// The float is written as a double, so 1.5f appears as 1.5 in the text.
			JsonMapper.RegisterExporter<float>((v, w) => w.Write((double)v));
			JsonMapper.RegisterExporter<uint>((v, w) => w.Write((long)v));
			// The round-trip "o" text is parsed back with RoundtripKind, so the DateTime's Kind
			// survives the round trip.
			JsonMapper.RegisterExporter<DateTime>((v, w) => w.Write(v.ToString("o", CultureInfo.InvariantCulture)));
			JsonMapper.RegisterImporter<double, float>(v => (float)v);
			JsonMapper.RegisterImporter<int, float>(v => (float)v);
			JsonMapper.RegisterImporter<int, long>(v => (long)v);
			JsonMapper.RegisterImporter<int, uint>(v => (uint)v);
			JsonMapper.RegisterImporter<long, uint>(v => (uint)v);
			JsonMapper.RegisterImporter<string, DateTime>(v => DateTime.Parse(v, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind));
		}

		public static string ToJson(object aObj)
		{
			return JsonMapper.ToJson(aObj);
		}

		public static T ToObject<T>(string aJson)
		{
			return JsonMapper.ToObject<T>(aJson);
		}
	}
}
