/*
 * Base road segment. create fills its lanes with obstacles and pickups, may attach a utility pole,
 * attaches pooled scenery, then advances the hue that every segment shares and tints its surface
 * with it. Each placement removes its lane from a shuffled working list, so later items only take
 * lanes still free. Awake must run before updateRoadColor, since that needs the surface renderer
 * Awake looks up. destroy returns the pole and scenery to the pool.
 */
using dralaVio;
using branoren;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace galveLix
{
	public class RoadElement : MonoBehaviour
	{
		/// <summary>
		/// Hue in degrees shared by all segments; each create moves it on.
		/// </summary>
		public static float color
		{
			get { return _color; }
			set { _color = value; }
		}

		protected GameObject _environment;
		protected GameObject _utilityPole;

		/// <summary>
		/// Lane x positions. create sorts a copy, so this shared array keeps its order.
		/// </summary>
		private static readonly int[] lines = new int[] { -6, -2,  2,  6 };
		/// <summary>
		/// Starts at -1, so the first updateColor gives -0.5.
		/// </summary>
		private static float _color = -1f;

		private Renderer _roadSurfaceRenderer;

		public float length = 24f;
		
		protected static void updateColor()
		{
			// The hue moves 0.5 per segment and wraps: 359.5 becomes 360 and is reset to 0.
			_color += 0.5f;
			if (_color >= 360f)
				_color = 0f;
		}

		/*
		 *	progress -- пройденный путь.
		 *	seed -- сложность.
		 */
		public virtual void create(float progress, float seed)
		{
			List<int> _stageLanes = new List<int>(lines);
			// The comparator returns -1, 0 or 1 at random, giving this segment a random lane
			// order.
			_stageLanes.Sort((int x, int y) => 
			{
				return UnityEngine.Random.Range(-1, 2);
			});
			
			ObstacleManager obstacleManager = GalveLix.instance.obstacleManager;
			
			//	проверка влияния сложности на количество препятствий на дороге.
			obstacleManager.redistributeProbabilities(progress, seed);
			
			//	препятствия после пройденного пути -- 72
			if (progress > 72f)
			{
				GameObject subjectGameObject = obstacleManager.createSubject();
				// When a subject exists it fills the segment alone: none of the other obstacles or
				// pickups below is placed. Only z is set, so it sits at x 0.
				if (subjectGameObject)
				{
					Vector3 position = new Vector3();
					position.z = transform.position.z;
					subjectGameObject.transform.localPosition = position;
				}
				else
				{
					GameObject concreteGameObject = obstacleManager.createConcrete(1f, false);
					if (concreteGameObject)
					{
						Vector3 position = new Vector3();
						position.z = transform.position.z;
						// Keeps concrete out of the lane the previous block used. For example,
						// with previous lane -2 and order [-2, 6, 2, -6], the block goes to 6 and
						// the list becomes [-2, 2, -6].
						if (obstacleManager.prevObstacleConcreteRow == _stageLanes[0])
						{
							obstacleManager.prevObstacleConcreteRow = _stageLanes[1];
							position.x = _stageLanes[1];
							_stageLanes.RemoveAt(1);
						}
						else
						{
							obstacleManager.prevObstacleConcreteRow = _stageLanes[0];
							position.x = _stageLanes[0];
							_stageLanes.RemoveAt(0);
						}
						concreteGameObject.transform.localPosition = position;
					}

					//	если скорость игрока не достигла минимального значения, то не создавать
					//  дополнительное препятствие.
					PlayerController player = GalveLix.instance.player;
					if (player.speedScore > 55f)
					{
						GameObject obstacleReductionGameObject = obstacleManager.createReduction();
						if (obstacleReductionGameObject)
						{
							// Records whether this segment got a reduction obstacle.
							obstacleManager.hasObstacleReduction      = true;
							//  put it close left or right side to road, so it could co-exist with concrete.
							Vector3 position = new Vector3();
							position.x = _stageLanes[0];
							position.z = transform.position.z;
							obstacleReductionGameObject.transform.localPosition = position;
							_stageLanes.RemoveAt(0);
						}
						else
						{
							obstacleManager.hasObstacleReduction = false;
						}
					}

					GameObject oilPuddleGameObject = obstacleManager.createOilPuddle();
					if ( oilPuddleGameObject)
					{
						obstacleManager.hasOilPuddle = true;
						
						Vector3 position = new Vector3();
						position.x = _stageLanes[0];
						position.z = transform.position.z;

						GameObject barrierGameObject = obstacleManager.createBarrier();
						// The barrier goes 12 units further along z in the puddle's lane.
						barrierGameObject.transform.localPosition = position + new Vector3(0f, 0f, 12f);

						oilPuddleGameObject.transform.localPosition = position;
						
						_stageLanes.RemoveAt(0);
					}
					else
					{
						obstacleManager.hasOilPuddle = false;
					}

					GameObject spareGameObject = obstacleManager.createSpare();
					if (spareGameObject)
					{
						Vector3 position = new Vector3();
						position.x = _stageLanes[0];
						position.z = transform.position.z;
						spareGameObject.transform.localPosition = position;
						_stageLanes.RemoveAt(0);
					}
					
					// A bonus is requested only while a lane is still free.
					GameObject bonusGameObject = _stageLanes.Count > 0 ? obstacleManager.createBonus() : null;
					if (bonusGameObject)
					{
						Vector3 position = new Vector3();
						position.x = _stageLanes[0];
						position.z = transform.position.z;
						bonusGameObject.transform.localPosition = position;
						_stageLanes.RemoveAt(0);
					}

					if (player.booster != null)
					{
						if (_stageLanes.Count > 0)
						{
							// The player's booster name chooses which boost to place.
							GameObject boost = obstacleManager.createBoost(player.booster.boostName);
							if (boost)
							{
								boost.transform.localPosition = new Vector3(_stageLanes[0], 0, transform.position.z);
								_stageLanes.RemoveAt(0);
							}
						}
					}

					//  если создан бетонный блокиратор с одной стороны, то создать другой бетонный блокиратор
					//  с противоположной стороны.
					if (concreteGameObject)
					{
						int[] oppositeLanes;

						Vector3 concrete = concreteGameObject.transform.localPosition;
						// Only outer lanes have an opposite: a block at -6 pairs with 6 and one at
						// 6 pairs with -6. A block at -2 or 2 gets an empty list and no second
						// block.
						if (concrete.x == -6.0f)
							oppositeLanes = new int[] { 6 };
						else if (concrete.x == 6.0f)
							oppositeLanes = new int[] { -6 };
						else
							oppositeLanes = new int[0];

						int index = -1;
						for (int i = 0; i < oppositeLanes.Length; i++)
						{
							// The second block is placed only if the opposite lane is still in the
							// free list.
							index = _stageLanes.IndexOf(oppositeLanes[i]);
							if (index != -1)
								break;
						}

						if (index != -1)
						{
							// The paired block passes 0.75 where the first passed 1.
							GameObject concretePartGameObject = obstacleManager.createConcrete(0.75f, false);
							if (concretePartGameObject)
							{
								concrete = new Vector3();
								concrete.x = _stageLanes[index];
								concrete.z = transform.position.z;
								concretePartGameObject.transform.localPosition = concrete;
							}
						}
					}

					if (player.powerUp != null && _stageLanes.Count > 0)
					{
						GameObject powerUp = obstacleManager.createPowerUp();
						if (powerUp)
						{
							powerUp.transform.localPosition = new Vector3(_stageLanes[0], 0, transform.position.z);
							_stageLanes.RemoveAt(0);
						}
					}

					if (_stageLanes.Count > 0)
					{
						// The quest object is given the remaining lanes and is placed on the first
						// of them.
						GameObject questObject = obstacleManager.createQuestObject(_stageLanes);
						if (questObject)
						{
							questObject.transform.localPosition = new Vector3(_stageLanes[0], 0, transform.position.z);
							_stageLanes.RemoveAt(0);
						}
					}
				}
			}
			
			//  проверка на создание опоры столба с автомобильным значком.
			if(!(this is RoadMarkedElement) && UnityEngine.Random.value < 0.1f)
			{
				_utilityPole = ObjectPool.getInstance("UtilityPole");
				_utilityPole.transform.SetParent( transform, false );
				Vector3 position = new Vector3();
				position.x = -8.5f;
				_utilityPole.transform.localPosition = position;
			}

			changeEnvironment(GalveLix.instance.environment);
			
			updateColor();
			
			updateRoadColor();
		}
		
		public virtual void updateRoadColor()
		{
			// Saturation and value stay fixed, so only the hue differs between segments.
			Color color = ColorUtils.HSVtoRGB(_color, 0.5f, 0.75f);
			_roadSurfaceRenderer.material.color = color;
		}

		public virtual void changeEnvironment(EnvironmentSettings environmentSettings)
		{
			if (_environment != null)
				destroy();

			if (!ObjectPool.hasInstance("Environment" + environmentSettings.roadDecoration))
				ObjectPool.poolInstanceFromResourses("Constructor/Environment" + environmentSettings.roadDecoration, 5);

			_environment = ObjectPool.getInstance("Environment" + environmentSettings.roadDecoration);
			_environment.transform.SetParent(transform, false);
			_environment.transform.localPosition = Vector3.zero;
		}

		public virtual void updateLocale()
		{ }

		public virtual void destroy()
		{
			if (_utilityPole != null)
				ObjectPool.poolInstance(_utilityPole);

			// Cleared so a later destroy cannot pool the same pole twice.
			_utilityPole = null;

			ObjectPool.poolInstance(_environment);
			_environment = null;
		}

		public virtual void Awake()
		{
			// Must run before updateRoadColor, which uses this renderer.
			_roadSurfaceRenderer = transform.FindChild("RoadSurface").GetComponent<Renderer>();
		}
	}
}
