// Stand-in for UnityEngine (Unity 4 era): Gizmos, editor drawing aids; nothing is drawn headless (OnDrawGizmos is
// an editor message the loop never sends).
namespace UnityEngine
{
	/// <summary>
	/// Editor-only drawing: the calls do nothing.
	/// </summary>
	public static class Gizmos
	{
		public static Color color { get; set; }

		public static void DrawLine(Vector3 InFrom, Vector3 InTo)
		{
		}
	}
}
