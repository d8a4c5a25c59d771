// Stand-in for Unity's inspector attributes used by the scripts: SerializeField, HideInInspector, PropertyAttribute, TooltipAttribute.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public class TooltipAttribute : PropertyAttribute
	{
		/// <summary>
		/// The text is dropped here, whereas Unity's TooltipAttribute keeps it in its public
		/// tooltip field.
		/// </summary>
		public TooltipAttribute(string tooltip) { }
	}
}
