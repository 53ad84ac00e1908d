// Stand-in for Photon Unity Networking's PhotonView, PunRPC and PhotonTargets. An RPC sent while in
// a room calls, at once, the [PunRPC] methods of that name on the view's object whose parameters
// fit; it is not carried to the other programs (the game sends none), so targets that mean only the
// other players reach nobody.
using System;
using System.Reflection;
using UnityEngine;

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered }

public class PhotonView : UnityEngine.MonoBehaviour
{
	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		if (!PhotonNetwork.inRoom || target == PhotonTargets.Others || target == PhotonTargets.OthersBuffered) {
			return;
		}
		parameters = parameters ?? new object[0];
		foreach (UnityEngine.MonoBehaviour behaviour in GetComponents<UnityEngine.MonoBehaviour>()) {
			for (Type type = behaviour.GetType(); type != null && type != typeof(UnityEngine.MonoBehaviour); type = type.BaseType) {
				foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (method.Name == methodName && method.IsDefined(typeof(PunRPC), false) && method.GetParameters().Length == parameters.Length) {
						method.Invoke(behaviour, parameters);
					}
				}
			}
		}
	}
}
