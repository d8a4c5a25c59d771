/*
 * Holds the charge, activate and uncharge cycle shared by all boosts. Charging stores the vehicle,
 * enables the component and lights the sensor panel. Uncharging clears the flag and notifies the
 * game. Subclasses override these steps to add effects and to undo a previous activation.
 */
using branoren;
using UnityEngine;

namespace galveLix
{
	public class Boost : MonoBehaviour
	{
		protected VehicleBase _vehicle;
		protected bool _isCharged,
                       _isActivated;

		private string _boostName = string.Empty;

		public bool isCharged { get { return _isCharged; } }

		public virtual void charge(VehicleBase vehicle)
		{
			_isCharged = true;
			_vehicle = vehicle;
			enabled = true;

			GalveLix.instance.mainMenu.sensorPanel.setBoost(_isCharged);
		}

		public virtual void uncharge()
		{
			_isCharged = false;
			GalveLix.instance.unchargeBooster();
		}

		public virtual void activate(PlayerController player)
		{
			_isActivated = true;
		}

		public string boostName
		{
			get
			{
			    // On first read the name is cached as the runtime class name, for example
			    // BoostRam.
			    if (_boostName == string.Empty) {
			        _boostName = GetType().Name;
			    }

				return _boostName;
			}
		}

		public virtual void Awake()
		{
			// The component stays disabled until charge, so subclass Update does nothing before
			// then.
			enabled = false;
		}
	}
}
