/*
 * Finds a descendant by name. The search covers the object's own transform and all children in
 * GetComponentsInChildren order and returns the first match or null; inactive objects are searched
 * only when includeInactive is true.
 */
using UnityEngine;

public static class ComponentExtensions
{
	public static GameObject FindDeep(this GameObject self, string name, bool includeInactive = false)
	{
		Transform[] trs= self.GetComponentsInChildren<Transform>(includeInactive);
		foreach(Transform t in trs){
			if(t.name == name){
				return t.gameObject;
			}
		}
		return null;
	}

	public static GameObject FindDeep(this Component self, string name, bool includeInactive = false)
	{
		Transform[] trs= self.GetComponentsInChildren<Transform>(includeInactive);
		foreach(Transform t in trs){
			if(t.name == name){
				return t.gameObject;
			}
		}
		return null;
	}
}
