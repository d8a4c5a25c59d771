/*
 * Stages a vehicle in a scene and hands one of its cameras to the screenshot controller. Start
 * collects Cameras/Camera_1, Camera_2 and so on until the first missing number, finds Player and
 * its FormulaOne child, and hides the object. activate stores a name and delay and shows the
 * object. After the delay, Update calls makePicture, which restyles the road items, swaps in the
 * pooled vehicle, turns on one random decoration camera, starts the paparazzo and hides the object
 * again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using branoren;

namespace galveLix
{
	public class VehiclePresentation : MonoBehaviour
	{
		private Transform _playerTransform;
		private Transform _solidTransform;
		private VehicleBase _vehicle;
		private string _vehicleName;
		private List<Camera> _cameraList = new List<Camera> ();

		private float _delay;

		public VehiclePresentation ()
		{
		}

		public void activate (string vehicleName, float delay)
		{
			Console.trace ("VehiclePresentation::activate(): " + vehicleName);
			_vehicleName = vehicleName;
			_delay = delay;
			gameObject.SetActive (true);
		}

		private void makePicture ()
		{
			Console.warning ("VehiclePresentation::makePicture()");
			int index = 1;
			Transform decorationsTransform = transform.FindChild ("Decorations");
			// Uses the same numbering scan under Decorations, turning every camera off so that
			// only the chosen one ends up active.
			while (decorationsTransform.FindChild ("Camera_" + index)) {
				Transform camera = decorationsTransform.FindChild ("Camera_" + index);
				camera.gameObject.SetActive (false);
				index ++;
			}
			EnvironmentSettings environment = GalveLix.instance.environment;
			Transform roadItemListTransform = transform.FindChild ("Items");
			for (int i = 0; i < roadItemListTransform.childCount; i++) {
				Transform element = roadItemListTransform.GetChild (i);
				RoadElement roadElement = element.GetComponent<RoadElement> ();
				roadElement.changeEnvironment (environment);
				roadElement.updateRoadColor ();
			}

			if(!ObjectPool.hasInstance(_vehicleName))
			{
				// When the pool has no instance yet, one is loaded from the Resources path
				// "Vehicles/" plus the name.
				ObjectPool.poolInstanceFromResourses("Vehicles/" + _vehicleName, 1);
			}
			vehicle = ObjectPool.getInstance(_vehicleName, true).transform;
			
			Camera myCamera = getRandomCamera ();
			// The decoration is found by the name of a camera from the Cameras list, so both
			// groups must use matching Camera_N names.
			Transform randomCameraTransform = decorationsTransform.FindChild (myCamera.name);
			randomCameraTransform.gameObject.SetActive (true);
			
			PaparazzoController paparazzoController = GalveLix.instance.paparazzo;
			paparazzoController.activate (0, 1, ScreenshotData.Type.Vehicle, _vehicleName, myCamera);

			// Deactivating here stops Update, so each activate call produces exactly one picture.
			gameObject.SetActive (false);
		}

		private Camera getRandomCamera ()
		{
			// Random.Range with ints excludes the maximum, so the index lies in 0..Count−1. An
			// empty list makes this index throw.
			int index = UnityEngine.Random.Range (0, _cameraList.Count);
			return _cameraList [index];
		}

		public Transform vehicle {
			set {
				// Returns the vehicle shown so far to the pool before replacing it; the first
				// time, that is the FormulaOne child found in Start.
				ObjectPool.poolInstance (_solidTransform.gameObject);
				_vehicle = value.GetComponent<VehicleBase>();
				_vehicle.marketState(true);
				Vector3 wheelDirection;
				// The wheels point left or right with equal odds.
				if(UnityEngine.Random.value < 0.5f)
				{
					wheelDirection = new Vector3(-1, 0, 0);
				}
				else
				{
					wheelDirection = new Vector3(1, 0, 0);
				}
				_vehicle.wheelDirection = wheelDirection;
				_vehicle.updateWheels(Vector3.back, wheelDirection);

				_solidTransform = value;
				_solidTransform.parent = _playerTransform;
				// The vehicle is placed at the Player origin, lifted by its clearence value, with
				// its rotation and scale reset.
				_solidTransform.localPosition = new Vector3 (0, _vehicle.clearence, 0);
				_solidTransform.localRotation = Quaternion.identity;
				_solidTransform.localScale = Vector3.one;
			}
		}

		public void Start ()
		{
			int index = 1;
			Transform camerasTransform = transform.FindChild ("Cameras");
			while (camerasTransform.FindChild("Camera_" + index)) {
				Transform camera = camerasTransform.FindChild("Camera_" + index);
				Camera myCamera = camera.GetComponent<Camera> ();
				_cameraList.Add (myCamera);
				index ++;
			}
			
			_playerTransform = transform.FindChild ("Player");

			_solidTransform = _playerTransform.FindChild ("FormulaOne");

			gameObject.SetActive (false);
		}

		public void Update ()
		{
			if (_delay > 0) {
				_delay -= Time.deltaTime;
				return;
			}
			makePicture();
		}
	}
}
