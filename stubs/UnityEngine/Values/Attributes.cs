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

	/// <summary>Asks for the named components to be present on the same GameObject.</summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		#region Fields
		public Type m_Type0;
		public Type m_Type1;
		public Type m_Type2;
		#endregion

		#region Construction
		public RequireComponent(Type InRequiredComponent)
		{
			m_Type0 = InRequiredComponent;
		}

		public RequireComponent(Type InRequiredComponent, Type InRequiredComponent2)
		{
			m_Type0 = InRequiredComponent;
			m_Type1 = InRequiredComponent2;
		}

		public RequireComponent(Type InRequiredComponent, Type InRequiredComponent2, Type InRequiredComponent3)
		{
			m_Type0 = InRequiredComponent;
			m_Type1 = InRequiredComponent2;
			m_Type2 = InRequiredComponent3;
		}
		#endregion
	}
}
