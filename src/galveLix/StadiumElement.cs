/*
 * Road segment with no obstacles. Its scenery handling matches the avenue segment:
 * changeEnvironment releases any earlier pieces, then places four pooled pieces of the current
 * decoration. create then advances the shared hue and tints the surface. The type field defaults
 * to None and is not read here.
 */
using dralaVio;
using branoren;
using System;
using UnityEngine;

namespace galveLix
{
	public class StadiumElement : RoadElement
	{
		public enum Type
		{
			None,
			Sitting,
			Standing
		}

		public StadiumElement.Type type = StadiumElement.Type.None;
		
		/// <summary>
		/// A null first slot means no scenery is attached.
		/// </summary>
		private GameObject[] _environments = new GameObject[4];

		public override void create(float progress, float seed)
		{
			changeEnvironment(GalveLix.instance.environment);
			updateColor();
			updateRoadColor();
		}

		public override void changeEnvironment(EnvironmentSettings environmentSettings)
		{
			if (_environments[0] != null)
				destroy();
			
			if (!ObjectPool.hasInstance("Environment" + environmentSettings.roadDecoration))
				ObjectPool.poolInstanceFromResourses("Constructor/Environment" + environmentSettings.roadDecoration, 12);

			// Pieces go 24 apart starting at -36, giving -36, -12, 12 and 36.
			Vector3 position = new Vector3(0f, 0f, -36f);
			for (int i = 0; i < _environments.Length; i++)
			{
				GameObject environment = ObjectPool.getInstance("Environment" + environmentSettings.roadDecoration);
				environment.transform.SetParent(transform, false);
				environment.transform.localPosition = position;

				_environments[i] = environment;
				
				position.z += 24.0f;
			}
		}

		public override void destroy()
		{
			for (int i = 0; i < _environments.Length; i++)
			{
				ObjectPool.poolInstance(_environments[i]);
			}

			_environments = new GameObject[4];
		}

		public override void Awake()
		{
			base.Awake();
		}
	}
}
