// Stand-in for the MediaPlayerCtrl movie texture player. It plays nothing on screen: Load opens
// the file ("file://" path, or a name under Application.streamingAssetsPath), reads the movie's
// length and picture size from its MP4 header, plays that long in game time (looping if m_bLoop)
// and then calls OnEnd; a file that is missing or has no MP4 header puts the player in ERROR.
using System;
using System.IO;
using System.Text;
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
	public enum MEDIAPLAYER_STATE { NOT_READY, PLAYING, END, STOPPED, ERROR }

	public bool m_bLoop;
	public bool IsNoUpdate;
	public Action OnEnd;

	private MEDIAPLAYER_STATE state = MEDIAPLAYER_STATE.NOT_READY;
	private float length;
	private float played;
	private float aspect = 1f;

	public MEDIAPLAYER_STATE GetCurrentState()
	{
		return state;
	}

	public void Load(string strFileName)
	{
		played = 0f;
		if (string.IsNullOrEmpty(strFileName)) {
			state = MEDIAPLAYER_STATE.NOT_READY;
			return;
		}
		string file = strFileName.StartsWith("file://") ? strFileName.Substring(7) : Path.Combine(Application.streamingAssetsPath, strFileName);
		byte[] data = File.Exists(file) ? File.ReadAllBytes(file) : new byte[0];
		length = Mp4Seconds(data);
		aspect = Mp4Aspect(data);
		state = (length < 0f) ? MEDIAPLAYER_STATE.ERROR : MEDIAPLAYER_STATE.PLAYING;
	}

	public void Stop()
	{
		if (state == MEDIAPLAYER_STATE.PLAYING) {
			state = MEDIAPLAYER_STATE.STOPPED;
		}
	}

	public void UnLoad()
	{
		state = MEDIAPLAYER_STATE.NOT_READY;
		length = 0f;
		played = 0f;
	}

	// Keeps the movie's own shape: the object's height follows its width times height/width of the picture.
	public void Resize()
	{
		Vector3 scale = transform.localScale;
		transform.localScale = new Vector3(scale.x, scale.x * aspect, scale.z);
	}

	void Update()
	{
		if (state != MEDIAPLAYER_STATE.PLAYING) {
			return;
		}
		played += Time.deltaTime;
		if (played < length) {
			return;
		}
		if (m_bLoop) {
			played -= length;
			return;
		}
		state = MEDIAPLAYER_STATE.END;
		if (OnEnd != null) {
			OnEnd();
		}
	}

	// Length in seconds from the "mvhd" box (timescale and duration), or -1 when there is none.
	private static float Mp4Seconds(byte[] data)
	{
		int p = IndexOf(data, Encoding.ASCII.GetBytes("mvhd"), 0);
		if (p < 0 || p + 36 > data.Length) {
			return -1f;
		}
		bool v1 = data[p + 4] == 1;
		long scale = ReadBE(data, p + (v1 ? 24 : 16), 4);
		long duration = ReadBE(data, p + (v1 ? 28 : 20), v1 ? 8 : 4);
		return (scale > 0) ? (float)duration / scale : -1f;
	}

	// Height over width of the first track with a picture ("tkhd" box, 16.16 fixed), or 1 when there is none.
	private static float Mp4Aspect(byte[] data)
	{
		byte[] key = Encoding.ASCII.GetBytes("tkhd");
		for (int p = IndexOf(data, key, 0); p >= 0 && p + 4 < data.Length; p = IndexOf(data, key, p + 4)) {
			int at = p + ((data[p + 4] == 1) ? 92 : 80);
			if (at + 8 <= data.Length && ReadBE(data, at, 4) > 0) {
				return (float)ReadBE(data, at + 4, 4) / ReadBE(data, at, 4);
			}
		}
		return 1f;
	}

	private static long ReadBE(byte[] data, int at, int count)
	{
		long v = 0;
		for (int i = 0; i < count; i++) {
			v = (v << 8) | data[at + i];
		}
		return v;
	}

	private static int IndexOf(byte[] data, byte[] key, int from)
	{
		for (int i = from; i + key.Length <= data.Length; i++) {
			int j = 0;
			while (j < key.Length && data[i + j] == key[j]) {
				j++;
			}
			if (j == key.Length) {
				return i;
			}
		}
		return -1;
	}
}
