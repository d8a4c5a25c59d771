/*
 * A road element whose create applies the shared environment and then refreshes its colors, while
 * environment changes and destroy do nothing.
 */
using UnityEngine;

namespace galveLix
{
	public class CrossElement : RoadElement
	{
		/// <summary>
		/// The progress and seed arguments are ignored.
		/// </summary>
		public override void create(float progress, float seed)
		{
			changeEnvironment(GalveLix.instance.environment);
			
			updateColor();
			
			updateRoadColor();
		}

		public override void changeEnvironment(EnvironmentSettings environmentSettings)
		{ }

		public override void destroy()
		{ }
	}
}
