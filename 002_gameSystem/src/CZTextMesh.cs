/*
 * Returns the first TextMesh or MeshRenderer on this object or its active children, or null if
 * there is none.
 */
using UnityEngine;

//	TextMesh とその MeshRenderer を渡す（子にあっても探す）
public class CZTextMesh : MonoBehaviour
{
	public TextMesh GetTextMesh()
	{
		return GetComponentInChildren<TextMesh>();
	}
	public MeshRenderer GetMeshRenderer()
	{
		return GetComponentInChildren<MeshRenderer>();
	}
}
