using UnityEngine;
using System.Collections.Generic;
using branoren;

namespace galveLix
{
	/// <summary>
	/// Менеджер препятствий на дорожном элементе.
	/// </summary>
	public class ObstacleManager : MonoBehaviour
	{
		/// <summary>
		/// Флаг установлен, если на элементе уже находится препятствие.
		/// </summary>
		[HideInInspector]
		public bool hasObstacleReduction = false;     

		/// <summary>
		/// Флаг установлен, если на элементе уже находится масляная лужа.
		/// </summary>
		[HideInInspector]
		public bool hasOilPuddle = false;     

		/// <summary>
		/// Флаг установлен, если на элементе уже находится бонус.
		/// </summary>
		[HideInInspector]
		public bool hasBonus = false;

		/// <summary>
		/// Флаг установлен, если на элементе уже находится запчасть.
		/// </summary>
		[HideInInspector]
		public bool hasSpare = false;

		/// <summary>
		/// Флаг установлен, если на элементе уже находится предмет.
		/// </summary>
		[HideInInspector]
		public bool hasSubject = false;

		/// <summary>
		/// Если флаг установлен, можно установить специальные вероятности появления тех или иных объектов.
		/// </summary>
		[Tooltip("Если флаг установлен, можно установить специальные вероятности появления тех или иных объектов.")]
		public bool overrideProbabilities = false;
		
		/// <summary>
		/// Вероятность появления бонуса [0 - 1].
		/// </summary>
		[Tooltip("Вероятность появления бонуса [0 - 1].")]
		public float bonusProbability;
		
		/// <summary>
		/// Вероятность появления улучшения [0 - 1].
		/// </summary>
		[Tooltip("Вероятность появления улучшения [0 - 1].")]
		public float boostProbability;

		/// <summary>
		/// Вероятность появления улучшения [0 - 1].
		/// </summary>
		[Tooltip("Вероятность появления улучшения [0 - 1].")]
		public float powerUpProbability;

		/// <summary>
		/// Вероятность появления бетонного куба [0 - 1].   
		/// </summary>
		[Tooltip("Вероятность появления бетонного куба [0 - 1].")]
		public float concreteProbability;
		
		/// <summary>
		/// Вероятность появления бочек с водой [0 - 1].
		/// </summary>
		[Tooltip("Вероятность появления бочек с водой [0 - 1].")]
		public float reductionProbability;
		
		/// <summary>
		/// Вероятность появления масляных луж [0 - 1].  
		/// </summary>
		[Tooltip("Вероятность появления масляных луж [0 - 1].")]
		public float oilPuddleProbability;

		/// <summary>
		/// Вероятность появления двойных бетонных кубов [0 - 1].
		/// </summary>
		[Tooltip("Вероятность появления двойных бетонных кубов [0 - 1].")]
		public float subjectDatameControlProbability;

		/// <summary>
		/// Вероятность появления запчастей [0 - 1].
		/// </summary>
		[Tooltip("Вероятность появления запчастей [0 - 1].")]
		public float spareProbability;

		[HideInInspector]
		public int prevObstacleConcreteRow = -1;

		/// <summary>
		/// Масштабирующий коэффициент дистанции для получения бонуса в соответствующей позиции последовательности.
		/// </summary>
		private readonly int[] _bonusMultipliers = new int[]{1,2,3,4,5};
		/// <summary>
		/// Позиция в последовательности _bonusMultipliers.
		/// </summary>
		private int _bonusMultiplierIndex = -1;

		/// <summary>
		/// Сбрасывает последовательность отрисовки платины.
		/// </summary>
		public void resetBonusSequence()
		{
			_bonusMultiplierIndex = -1;
		}
		
		/// <summary>
		/// Взрывает все бетонные преграды.
		/// </summary>
		public void explodeConcretes()
		{
			ConcreteController[] concreteControllers = transform.GetComponentsInChildren<ConcreteController>();
			foreach(ConcreteController concreteController in concreteControllers)
			{
				concreteController.explode(1f);
			}
		} 
		
		/// <summary>
		/// Перераспределяет вероятности появления объектов в соответствии с заданной зависимостью.
		/// </summary>
		public virtual void redistributeProbabilities(float x, float seed)
		{
			if(overrideProbabilities)
			{
				return;
			}
			concreteProbability = Mathf.Clamp(x/36000f+0.45f,0.15f,1.0f);
			reductionProbability = Mathf.Cos(x/320)*0.05f+0.54f;
			oilPuddleProbability = Mathf.Abs(Mathf.Sin(x/320f))*0.09f+0.035f;
			bonusProbability = Mathf.Abs(Mathf.Sin(x/160f))*0.1f+0.05f;
			boostProbability = 0.065f;
			powerUpProbability = 0.05f;
			spareProbability = 0.0275f;
			subjectDatameControlProbability = Mathf.Clamp(x/36000f+0.175f,0.15f,1.0f);
			
			concreteProbability += seed;
			reductionProbability -= seed;
			oilPuddleProbability += seed;

			if(x<540f)
			{
				subjectDatameControlProbability = 0f;
			}
			if(x<360f)
			{
				spareProbability = 0f;
			}
		}

		/// <summary>
		/// Инициализирует пулы объектов.
		/// </summary>
		public void initialize()
		{
			ObjectPool.poolInstanceFromResourses("Obstacles/BonusGold",2);
			ObjectPool.poolInstanceFromResourses("Obstacles/BonusPlatinum",2);
			ObjectPool.poolInstanceFromResourses("Obstacles/BoostRam",2);
			ObjectPool.poolInstanceFromResourses("Obstacles/BoostPortal",2);
			ObjectPool.poolInstanceFromResourses("Obstacles/BoostWeapon",2);
			ObjectPool.poolInstanceFromResourses("Obstacles/BoostExplosive",2);
			ObjectPool.poolInstanceFromResourses("Obstacles/PowerUp",2);
			ObjectPool.poolInstanceFromResourses("Subjects/SubjectDamageControlLeft",3);
			ObjectPool.poolInstanceFromResourses("Subjects/SubjectDamageControlRight",3);
			ObjectPool.poolInstanceFromResourses("ObstacleBarrier",4);
			ObjectPool.poolInstanceFromResourses("ObstacleConcrete",8);
			ObjectPool.poolInstanceFromResourses("ObstacleReduction",8);
			ObjectPool.poolInstanceFromResourses("OilPuddle",4);
			ObjectPool.poolInstanceFromResourses("Obstacles/BonusSpare",1);
		}

		/// <summary>
		/// Создает бонус.
		/// </summary>
		/// <returns>Бонус.</returns>
		public GameObject createBonus()
		{
			if(hasBonus)
			{
				return null;
			}
			if(Random.value < bonusProbability)
			{
				_bonusMultiplierIndex ++;
				GameObject bonus;
				if(_bonusMultiplierIndex == _bonusMultipliers.Length-1)
				{
					bonus = ObjectPool.getInstance("BonusPlatinum",true);
				}
				else
				{
					bonus = ObjectPool.getInstance("BonusGold",true);
				}
				bonus.transform.SetParent(transform,false);
				BonusController controller = bonus.GetComponent<BonusController>();
				controller.multiplier = _bonusMultipliers[_bonusMultiplierIndex];

				if(_bonusMultiplierIndex == _bonusMultipliers.Length-1)
				{
					_bonusMultiplierIndex = -1;
				}
				hasBonus = true;
				return bonus;
			}
			return null;
		}

		/// <summary>
		/// Создает запчастиь.
		/// </summary>
		/// <returns>Запчасть.</returns>
		public GameObject createSpare()
		{
			if(hasSpare)
			{
				return null;
			}
			if(SettingManager.instance.gameSessionOverall>5 && Random.value < spareProbability)
			{
				GameObject spare = ObjectPool.getInstance("BonusSpare",true);
				spare.transform.SetParent(transform,false);
				hasSpare = true;
				return spare;
			}
			return null;
		}

		/// <summary>
		/// Создает объект улучшения.
		/// </summary>
		/// <returns>Объект улучшения.</returns>
		public GameObject createBoost(string name)
		{
			if(BoostController.hasOnRoad)
			{
				return null;
			}
			if(UnityEngine.Random.value < boostProbability)
			{
				GameObject boost = ObjectPool.getInstance(name,true);
				boost.transform.SetParent(transform,false);
				BoostController.hasOnRoad = true;
				return boost;
			}
			return null;
		}

		public GameObject createPowerUp()
		{
			if(PowerUpController.hasOnRoad)
			{
				return null;
			}
			if(UnityEngine.Random.value < powerUpProbability)
			{
				GameObject powerUp = ObjectPool.getInstance("PowerUp",true);
				powerUp.transform.SetParent(transform,false);
				PowerUpController.hasOnRoad = true;
				return powerUp;	
			}
			return null;
		}
		
		/// <summary>
		/// Создает предмет.
		/// </summary>
		/// <returns>Предмет.</returns>
		public GameObject createSubject()
		{
			if(hasSubject)
			{
				return null;
			}
			if(Random.value < subjectDatameControlProbability)					
			{
				GameObject subject;
				if(Random.value < 0.5f)
				{
					subject = ObjectPool.getInstance("SubjectDamageControlLeft",true);
				}
				else
				{
					subject = ObjectPool.getInstance("SubjectDamageControlRight",true);
				}				
				subject.transform.SetParent(transform,false);
				hasSubject = true;
				return subject;
			}
			return null;
		}

		/// <summary>
		/// Создает барьер.
		/// </summary>
		/// <returns>Барьер.</returns>
		public GameObject createBarrier()
		{
			GameObject barrier = ObjectPool.getInstance("ObstacleBarrier",true);
			barrier.transform.SetParent(transform,false);
			return barrier; 
		}
		
		/// <summary>
		/// Создает преграду в виде бетонного куба.
		/// </summary>
		/// <param name="multiplier">Масштабирующий фактор вероятности появления преграды.</param>
		/// <returns>Преграда.</returns>
		public GameObject createConcrete(float multiplier, bool isMandatory=false)
		{
			if(isMandatory || Random.value < concreteProbability*multiplier)
			{
				GameObject concrete = ObjectPool.getInstance("ObstacleConcrete",true);
				concrete.transform.SetParent(transform,false);
				return concrete;
			}
			return null;
		}
		
		/// <summary>
		/// Создает преграду в виде бочек с водой.
		/// </summary>
		/// <returns>Преграда.</returns>
		public GameObject createReduction()
		{
			float redistribution;
			if(hasObstacleReduction)
			{
				redistribution = 0.15f;
			}
			else
			{
				redistribution = 1f;
			}
			if(Random.value < reductionProbability*redistribution)
			{
				GameObject reduction = ObjectPool.getInstance("ObstacleReduction",true);
				reduction.transform.SetParent(transform,false);
				return reduction;
			}	
			return null;
		}

		/// <summary>
		/// Создает преграду в виде масляной лужи.
		/// </summary>
		/// <returns>Преграда.</returns>
		public GameObject createOilPuddle()
		{
			float redistribution;
			if(hasOilPuddle)
			{
				redistribution = 0.15f;
			}
			else
			{
				redistribution = 1f;
			}
			if(UnityEngine.Random.value < oilPuddleProbability*redistribution)
			{
				GameObject oilPuddle = ObjectPool.getInstance("OilPuddle",true); 
				oilPuddle.transform.SetParent(transform,false);
				return oilPuddle;
			}
			return null;
		}		

		/// <summary>
		/// Создает квестовый объект.
		/// </summary>
		/// <param name="positionList">Позиции полос.</param>
		/// <returns>Квестовый объект.</returns>
		public GameObject createQuestObject(List<int> positionList)
		{
			if(SettingManager.instance.quest!=null)
			{
				GameObject questObject = SettingManager.instance.quest.getRoadObject(positionList);
				if(questObject!=null)
				{
					questObject.transform.SetParent(transform,false);
				}
				return questObject;
			}
			return null;
		}

		/// <summary>
		/// Вызывется движком при создании элемента.
		/// </summary>
		public virtual void Start()
		{
			while(transform.childCount>0)
			{
				Transform child = transform.GetChild(0);
				ObjectPool.poolInstance(child.gameObject);
			}
		}
	}
}
