/*
 * One row of the element spell list: it stores a count, writes it to the child Text "Num" if
 * present, and shows or hides the row.
 */
using UnityEngine;
using UnityEngine.UI;

//	元素スペル一覧の一行（子の Text "Num" に数を出す）
public class CZSpellListElm : MonoBehaviour
{
	int m_iNum;

	public void SetNum(int iNum)
	{
		m_iNum = iNum;
		Transform t = transform.Find("Num");
		if (t != null && t.GetComponent<Text>() != null) t.GetComponent<Text>().text = iNum.ToString();
	}
	public void SetDisp(bool bDisp)
	{
		gameObject.SetActive(bDisp);
	}
}
