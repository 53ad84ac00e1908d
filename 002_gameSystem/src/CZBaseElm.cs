/*
 * Stores one magazine element's number and magic attribute, and renames its game object from both.
 */
using UnityEngine;

//	マガジンの元素一つ（番号と属性）
public class CZBaseElm : MonoBehaviour
{
	int m_iAttrId;
	gameSystem.MagickAttr m_eAttr;

	public void SetAttrId(int iId)
	{
		m_iAttrId = iId;
	}
	public void SetElmAttr(gameSystem.MagickAttr eAttr)
	{
		m_eAttr = eAttr;
		// The name uses m_iAttrId as it is now, so call SetAttrId before SetElmAttr; id 3 gives
		// "BaseElm_3_" followed by the enum name.
		name = "BaseElm_" + m_iAttrId + "_" + m_eAttr;
	}
}
