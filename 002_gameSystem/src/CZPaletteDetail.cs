/*
 * Writes text into the named child Text fields of the battle magic detail window. On request it
 * destroys the whole window.
 */
using UnityEngine;
using UnityEngine.UI;

//	バトルの魔法の詳細窓（子の Text: Name / CT / MP / Desc）
public class CZPaletteDetail : MonoBehaviour
{
	void _set(string aChild, string aText)
	{
		Transform t = transform.Find(aChild);
		// A missing child or Text component is skipped silently, so a layout that lacks a field
		// still works.
		if (t == null) return;
		Text text = t.GetComponent<Text>();
		if (text != null) text.text = aText;
	}

	public void DeleteWindow()
	{
		Destroy(gameObject);
	}
	public void SetName(string sName)
	{
		_set("Name", sName);
	}
	public void SetCT(int iCT)
	{
		_set("CT", iCT.ToString());
	}
	public void SetActParam(gameSystem.ParamAction pParam, int iLevel)
	{
		// A null action leaves the MP, description and level texts as they were.
		if (pParam == null) return;
		_set("MP", pParam.mp.ToString());
		_set("Desc", pParam.desc);
		_set("Level", Msg.MSG.SYMBOL_LEVEL_DOT + iLevel);
	}
}
