// Stand-in for UnityEngine (Unity 4 era): the inspector and component attributes.
using System;

namespace UnityEngine
{
	/// <summary>Keeps a public field out of the inspector; it is still serialized.</summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public sealed class HideInInspector : Attribute
	{
	}

	/// <summary>Makes a private field serialized (and shown in the inspector).</summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public sealed class SerializeField : Attribute
	{
	}

	/// <summary>Places a component under a path of the editor's Add Component menu.</summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
	public sealed class AddComponentMenu : Attribute
	{
		#region Fields
		private readonly string m_menuName;
		#endregion

		#region Construction
		public AddComponentMenu(string InMenuName)
		{
			m_menuName = InMenuName;
		}
		#endregion
	}
}
