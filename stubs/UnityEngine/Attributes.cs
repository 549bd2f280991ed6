// Stand-in for Unity's script attributes (Unity engine): SerializeField marks a private field as serialised (Instantiate and
// layouts honour it), RequireComponent adds the required components; the editor-only ones do nothing.
using System;

namespace UnityEngine {
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute {}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute {}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	public sealed class ExecuteInEditMode : Attribute {}

	public sealed class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) {}
	}

	public sealed class ContextMenu : Attribute {
		public ContextMenu(string name) {}
	}
}
