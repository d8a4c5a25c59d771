using UnityEngine;

namespace galveLix
{
	public class CrossElement : RoadElement
	{
		public override void create(float progress, float seed)
		{
			EnvironmentSettings environmentSettings = GalveLix.instance.environment;
			
			changeEnvironment(environmentSettings);
			
			updateColor();
			
			updateRoadColor();
		}

		public override void changeEnvironment(EnvironmentSettings environmentSettings)
		{ }

		public override void destroy()
		{ }
	}
}
