/*
 * Builds a road that grows along negative local z by appending pooled road elements. Start
 * prepares the elements already under this object, using a random seed scaled by the session
 * count, and sets the front edge. Each addItem recomputes the probabilities from the distance
 * reached, picks an element kind, places the element's centre half a length past the front and
 * moves the front on by the full length. The has* flags stop a special kind from appearing twice
 * in a row. createDefault adds one-off marker elements for the best distance and for friends'
 * scores, plus a lap marker on every 21st element.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;
using branoren;

namespace galveLix
{
	/// <summary>
	/// Менеджер дорожных элементов.
	/// </summary>
	public class RoadManager : MonoBehaviour
	{
		/// <summary>
		/// Each flag records whether the most recently added element was of that kind; addItem
		/// rewrites all four on every call.
		/// </summary>
		[HideInInspector]
		public bool hasAvenue;
		[HideInInspector]
		public bool hasCross;
		[HideInInspector]
		public bool hasRailway;
		[HideInInspector]
		public bool hasStadium;

		/// <summary>
		/// Если флаг установлен, можно установить специальные вероятности появления тех или иных объектов.
		/// </summary>
		[Tooltip("Если флаг установлен, можно установить специальные вероятности появления тех или иных объектов.")]
		public bool overrideProbabilities = false;
		
		/// <summary>
		/// Вероятность появления проспекта [0 - 1].
		/// </summary>
		[Tooltip("Вероятность появления проспекта [0 - 1].")]
		public float avenueProbability;
		
		/// <summary>
		/// Вероятность появления перекрестка [0 - 1].
		/// </summary>
		[Tooltip("Вероятность появления перекрестка [0 - 1].")]
		public float crossProbability;
		
		/// <summary>
		/// Вероятность появления ЖД переезда [0 - 1].   
		/// </summary>
		[Tooltip("Вероятность появления ЖД переезда [0 - 1].")]
		public float railwayProbability;

		/// <summary>
		/// Вероятность появления трибуны [0 - 1].    
		/// </summary>
		[Tooltip("Вероятность появления трибуны [0 - 1].")]
		public float stadiumProbability;

		/// <summary>
		/// Рекомендуемое значение коэффициента сложности [0 - 1].
		/// </summary>
		private float _seed;
		/// <summary>
		/// Номер дорожного элмента.
		/// </summary>
		private int _roadElementIndex = 0;
		/// <summary>
		/// Флаг установлен, если дорожный элемент с рекордом был создан.
		/// </summary>
		private bool _elementNewDistanceAdded = false;
		/// <summary>
		/// Флаг установлен, если дорожный элемент со скоростью был создан.
		/// </summary>
		private bool _elementNewSpeedAdded = false;
		/// <summary>
		/// Таблица флагов, указывающих, был ли создан дорожный элемент с рекордом конкретного пользователя.
		/// </summary>
		private Dictionary<string,bool> _elementUserNewDistanceAddedTable = new Dictionary<string, bool>();
		/// <summary>
		/// Позиция конца последнего дорожного элемента в разиличных осях.
		/// </summary>
		private Vector3 _frontPosition = Vector3.zero; 
		
/// <summary>
/// Relabels the start element with the current locale's text, but only while a child named
/// RoadElement_start still exists.
/// </summary>
public void updateLocale()
		{
			Transform startLabelTransform = transform.FindChild("RoadElement_start");
			if(startLabelTransform!=null)
			{
				RoadMarkedElement roadMarkedElement =startLabelTransform.GetComponent<RoadMarkedElement>();
				roadMarkedElement.label = LocaleManager.getString("interface_start");
			}
		}
		
		/// <summary>
		/// Добавляет элемент в конец цепочки.
		/// </summary>
		public void addItem(bool additionalObjects=true)
		{
			// The distance so far is the front's z with its sign flipped, since the road grows
			// towards negative z.
			redistributeProbabilities(-_frontPosition.z);
			RoadElement roadElement;
			// Kinds are tried in the order avenue, cross, railway, stadium, each with its own
			// random draw, so a later kind gets a chance only when every earlier one fails. A kind
			// is skipped entirely if the previous element was of that kind.
			if(!hasAvenue && Random.value < avenueProbability)
			{
				// The integer Random.Range excludes its upper bound, so this picks avenue variant
				// 1, 2 or 3.
				int index = Random.Range(1,4);
				GameObject avenue = ObjectPool.getInstance("RoadElement_avenue_"+index,false);
				roadElement = avenue.GetComponent<RoadElement>();
			}			
			else if(!hasCross && Random.value < crossProbability)
			{
				GameObject cross = ObjectPool.getInstance("RoadElement_cross",false);
				roadElement = cross.GetComponent<RoadElement>();
			}
			else if(!hasRailway && Random.value < railwayProbability)
			{
				// This branch builds through createDefault just as the fallback does; hasRailway
				// is then taken only from the type of the returned element.
				roadElement = createDefault();	
			}
			else if(!hasStadium && Random.value < stadiumProbability)
			{
				// Exclusive upper bound: stadium variant 1 or 2.
				int index = Random.Range(1,3);
				GameObject stadium = ObjectPool.getInstance("RoadElement_stadium_"+index,false);
				roadElement = stadium.GetComponent<RoadElement>();
			}
			else
			{
				roadElement = createDefault();	
			}
			// The flags come from the actual component type, so they match the element whichever
			// branch produced it.
			hasAvenue = roadElement is AvenueElement; 
			hasCross = roadElement is CrossElement; 
			hasRailway = roadElement is RailwayElement;
			hasStadium = roadElement is StadiumElement; 

			// The front moves by half the length before placing and by half after, so the local
			// position is the element's centre. For example, a front at -40 and length 20 put the
			// centre at -50 and leave the front at -60.
			float offset = roadElement.length*0.5f;
			_frontPosition.z -= offset;
			roadElement.transform.SetParent(transform,false);
			roadElement.transform.localPosition = _frontPosition;
			roadElement.transform.localRotation = Quaternion.identity;
			roadElement.gameObject.SetActive(true);
			// create runs after parenting, placement and activation, and it receives the distance
			// to the element's centre together with the session seed.
			roadElement.create(-_frontPosition.z,_seed);
			_frontPosition.z -= offset;
			_roadElementIndex ++;	
		}	

		/// <summary>
		/// Создает дефолтный дорожный элемент.
		/// </summary>
		/// <returns>(RoadElement) - дорожный элемент.</returns>
		private RoadElement createDefault()
		{
			GameObject go;
			// The best distance is compared with the front edge before this element is placed. The
			// record marker is added once, on the first default element that starts at or beyond
			// it, and never in the tutorial or when the best distance is zero or less.
			float newDistanceY = SocialDecorator.convertScoreToDistance(SocialDecorator.instance.distanceTop); 
			float distanceY = -_frontPosition.z;
			if(!SettingManager.instance.tutorialEnabled && !_elementNewDistanceAdded && newDistanceY <= distanceY && newDistanceY > 0)
			{
				go = ObjectPool.getInstance("RoadElement_record",false);
				RoadMarkedElement roadMarkedElement = go.GetComponent<RoadMarkedElement>();
				roadMarkedElement.label = LocaleManager.getString("interface_new_top");
				roadMarkedElement.sideWallLabel = LocaleManager.getString("interface_new_top");
				_elementNewDistanceAdded = true;
			}
			else
			{
				// A user profile is looked up only when a friend score comes back for the current
				// distance.
				IScore score = SocialDecorator.instance.getOvertakingFriend(distanceY);
				IUserProfile userProfile = null;
				if(score!=null)
				{
					userProfile = SocialDecorator.instance.getUserProfile(score.userID);
				}
				// Each user ID gets at most one marker per road, tracked in
				// _elementUserNewDistanceAddedTable; the tutorial gets none.
				if(!SettingManager.instance.tutorialEnabled && userProfile!=null && !_elementUserNewDistanceAddedTable.ContainsKey(score.userID))
				{
					string name = userProfile.userName;
					// The road label keeps up to 15 characters. The side-wall text keeps up to 13,
					// followed by the score divided by 100 in km, so a value of 123456 becomes
					// 1234.56 before NumberFormatter.
					if(name.Length>15)
					{
						name = name.Substring(0,15);
					}
					go = ObjectPool.getInstance("RoadElement_record",false);
					RoadMarkedElement roadMarkedElement = go.GetComponent<RoadMarkedElement>();
					roadMarkedElement.label = name;
					if(name.Length>13)
					{
						name = name.Substring(0,13);
					}
					roadMarkedElement.sideWallLabel = name+"\n"+NumberFormatter.format(score.value/100f)+" "+LocaleManager.getString("interface_km");
					_elementUserNewDistanceAddedTable[score.userID] = true;
				}
				else if(_roadElementIndex%21==0)
				{
					// The lap label is the index times 1/21 km, so index 42 reads 2 and index 63
					// reads 3.
					float kmToRoadElementRatio = 1f/21f;
					go = ObjectPool.getInstance("RoadElement_lap",false);
					RoadMarkedElement roadMarkedElement = go.GetComponent<RoadMarkedElement>();
					roadMarkedElement.label = NumberFormatter.format(kmToRoadElementRatio*_roadElementIndex)+" "+LocaleManager.getString("interface_km");
				}
				else
				{
					// Plain element, variant 1 or 2.
					int index = Random.Range(1,3);
					go = ObjectPool.getInstance("RoadElement_"+index,false);								
				}
			}
			return go.GetComponent<RoadElement>();
		}

		/// <summary>
		/// Перераспределяет вероятности появления объектов в соответствии с заданной зависимостью.
		/// </summary>
		/// <param name="x">Дистанция.</param>
		public void redistributeProbabilities(float x)
		{
			// With the override on, the inspector values stay and nothing is sent to Stats.
			if(overrideProbabilities)
			{
				return;
			}
			// Each kind ramps up by one point per 10000 units, starting at 500, 1000 and 1500, and
			// is capped at 0.25. For example, x = 2000 gives 0.15, 0.10 and 0.05.
			// stadiumProbability is not set here, so it keeps its inspector value.
			avenueProbability = Mathf.Clamp((x-500)/10000f,0.0f,0.25f);
			crossProbability = Mathf.Clamp((x-1000)/10000f,0.0f,0.25f);
			railwayProbability = Mathf.Clamp((x-1500)/10000f,0.0f,0.25f);	

			// Publishes the current distance and the three probabilities to Stats under fixed keys
			// on every call.
			Stats.setValue("x",x);
			Stats.setValue("avenueProbability",avenueProbability);
			Stats.setValue("crossProbability",crossProbability);
			Stats.setValue("railwayProbability",railwayProbability);
		}

		/// <summary>
		/// Вызывется движком при создании элемента.
		/// </summary>
		public void Start()
		{	
			// RoadElement.color is static and -1 means unset, so only the first start after that
			// picks a value, between 180 and 300.
			if(RoadElement.color == -1)
			{
				RoadElement.color = 180+Random.value*120;
			}
			// Sessions are capped at 50, so the seed ceiling runs from 0 to 0.15 and the seed is
			// uniform below it; for example, 20 sessions allow up to 0.06.
			float sessions = Mathf.Clamp(SettingManager.instance.gameSessionOverall,0,50);
			float seedMax = sessions*0.003f;
			_seed = Random.value*seedMax; 
			RoadElement roadElement = null;
			// Existing children are created at distance 0 with the seed, and the front moves by
			// each full length.
			for (int i = 0; i < transform.childCount; i++)
			{
				Transform child = transform.GetChild(i);
				roadElement = child.GetComponent<RoadElement>();
				roadElement.create(0,_seed);
				_frontPosition.z -= roadElement.length;
				_roadElementIndex ++;
			}
			// Needs at least one child, because roadElement is read here. For example, two
			// children of length 20 leave the front at -30.
			_frontPosition.z += roadElement.length*0.5f;
		}

		/// <summary>
		/// Вызывется движком на каждый кадр.
		/// </summary>
		public void Update()
		{
			// Fires only once per road, when the current speed beats a positive best speed: it
			// pushes a side-wall reminder and activates the paparazzo with the Speed type.
			if(!_elementNewSpeedAdded && SocialDecorator.instance.speedTop<SocialDecorator.instance.speed && SocialDecorator.instance.speedTop>0)
			{
				string text = LocaleManager.getString("interface_new_speed");
				GalveLix.instance.sideWall.pushItem("Reminder",text);	
				GalveLix.instance.paparazzo.activate(0,0,ScreenshotData.Type.Speed,string.Empty,null);
				_elementNewSpeedAdded = true;
			}
		}
	}
}
