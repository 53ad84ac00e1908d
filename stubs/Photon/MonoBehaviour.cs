// Stand-in for Photon Unity Networking's Photon.MonoBehaviour: a MonoBehaviour with its PhotonView.
namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView
		{
			get { return GetComponent<PhotonView>(); }
		}

		// Unity's form with allowDestroyingAssets; the engine stand-in destroys assets and scene objects alike.
		public static void DestroyImmediate(UnityEngine.Object obj, bool allowDestroyingAssets)
		{
			UnityEngine.Object.DestroyImmediate(obj);
		}
	}
}
