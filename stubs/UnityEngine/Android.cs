// Stand-in for the Unity engine: the Android bridge, answering as a device without the Java plug-ins.
using System;

namespace UnityEngine
{
	// An object of a class this device lacks: it exists, its calls do nothing and return the type's default.
	public class AndroidJavaObject : IDisposable
	{
		public readonly string className;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }
		public void Call(string methodName, params object[] args) => Debug.Log("Android " + className + "." + methodName + ": no plug-in");
		public T Call<T>(string methodName, params object[] args) { Call(methodName, args); return default; }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
