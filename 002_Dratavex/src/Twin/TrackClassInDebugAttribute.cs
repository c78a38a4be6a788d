using System;

namespace Twin
{
	/// <summary>
	/// How the debug inspector tracks instances of a tagged class.
	/// </summary>
	public enum InstanceTrackingType
	{
		SelfAndChildren,
		DisabledOnly,
	}

	/// <summary>
	/// How the debug inspector tracks the static members of a tagged class.
	/// </summary>
	public enum StaticTrackingType
	{
		SelfAndChildren,
		DisabledOnly,
	}

	/// <summary>
	/// Tags a class (usually a static tweaks class) so the debug inspector lists it under the given
	/// name. It only carries its arguments; the tagged class's behaviour doesn't change.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class TrackClassInDebugAttribute : Attribute
	{
		public readonly string Name;
		public readonly InstanceTrackingType InstanceTracking;
		public readonly StaticTrackingType StaticTracking;

		public TrackClassInDebugAttribute(string name,
			InstanceTrackingType instanceTracking = InstanceTrackingType.SelfAndChildren,
			StaticTrackingType staticTracking = StaticTrackingType.SelfAndChildren)
		{
			Name = name;
			InstanceTracking = instanceTracking;
			StaticTracking = staticTracking;
		}
	}
}
