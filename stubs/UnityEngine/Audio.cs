// Stand-in for UnityEngine (Unity 4 era): AudioClip, a silent sound.
namespace UnityEngine
{
	/// <summary>
	/// A sound, known by name only (there is no sound device).
	/// </summary>
	public sealed class AudioClip : Object
	{
	}
}
