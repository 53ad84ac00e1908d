/*
 * Gathers nine Image parts named Part0 to Part8 on first use and creates any that are missing. It
 * gives each part a sprite cut from one texture, then sizes and places the parts so the corners
 * keep their cut size while the edges and centre fill the rest.
 */
using UnityEngine;
using UnityEngine.UI;

//	9分割の窓。画像の9つの切り出し（左上から横へ）を子の Image に貼り、全体の大きさに並べる
public class CZSeparateWindow : MonoBehaviour
{
	Image[] m_aPart;

	Image[] _parts()
	{
		if (m_aPart == null)
		{
			m_aPart = new Image[9];
			for (int i = 0; i < 9; i++)
			{
				Transform t = transform.Find("Part" + i);
				// A missing part is created and parented without changing its local values, so the
				// window works with or without prepared children.
				GameObject obj = (t != null) ? t.gameObject : new GameObject("Part" + i);
				obj.transform.SetParent(transform, false);
				m_aPart[i] = obj.GetComponent<Image>() ?? obj.AddComponent<Image>();
			}
		}
		return m_aPart;
	}

	public void SetImage(Texture2D tex, Rect[] aRect)
	{
		Image[] parts = _parts();
		// With fewer than nine rects only the first parts get new sprites; the others keep what
		// they had.
		for (int i = 0; i < 9 && i < aRect.Length; i++)
		{
			parts[i].sprite = Sprite.Create(tex, aRect[i], Vector2.zero);
		}
	}

	//	角は元の大きさ、辺と中は残りを埋める
	public void SetWholeSize(Rect[] aRect, int iWidth, int iHeight)
	{
		Image[] parts = _parts();
		// Needs at least seven rects: the widths come from cuts 0 and 2, the heights from cuts 0
		// and 6.
		float lw = aRect[0].width, rw = aRect[2].width, th = aRect[0].height, bh = aRect[6].height;
		float[] xs = { 0, lw, iWidth - rw };
		float[] ws = { lw, iWidth - lw - rw, rw };
		float[] ys = { 0, -th, -(iHeight - bh) };
		float[] hs = { th, iHeight - th - bh, bh };
		for (int i = 0; i < 9; i++)
		{
			RectTransform rt = parts[i].GetComponent<RectTransform>();
			if (rt == null) rt = parts[i].gameObject.AddComponent<RectTransform>();
			rt.sizeDelta = new Vector2(ws[i % 3], hs[i / 3]);
			// Column is i % 3 and row is i / 3. For 300×200 with 20-unit corners, part 4 goes to
			// (20-150, -20+100) = (-130, 80) with size 260×160.
			parts[i].transform.localPosition = new Vector3(xs[i % 3] - iWidth / 2f, ys[i / 3] + iHeight / 2f, 0);
		}
	}
}
