/*
 * Stages a vehicle in a small scene and hands one photo of it to the screenshot controller. Start
 * collects the cameras and deactivates the object, and activate stores the vehicle name and a
 * delay and turns it back on. After the delay, Update calls makePicture, which prepares the road
 * items, places the vehicle and picks a random camera. It then starts the capture and turns the
 * object off again, so each activate gives one picture.
 */
using UnityEngine;
using System.Collections.Generic;
using doodleRace;
using branoren;

namespace doodleRace
{
	public class VehiclePresentation : MonoBehaviour
	{
		private List<Camera> _cameraList = new List<Camera> ();
	
	
		private ShareImageComposer _imageComposer;
	
		private Transform _playerTransform;
		private Transform _solidTransform;
		private VehicleBase _vehicle;
		private string _vehicleName;
		private float _delay;
	
	
		public void activate (string vehicleName, float delay)
		{
			_vehicleName = vehicleName;
		
			_delay = delay;
		
			gameObject.SetActive (true);
		}
	
		private void makePicture ()
		{
		
			//disable all cameras
		
			int cameraIndex = 1;
			// Cameras are numbered from 1, and the search stops at the first missing number, so a
			// gap hides any later cameras.
			Transform decorationsTransform = this.transform.FindChild ("Decorations");
			while (decorationsTransform.FindChild ("Camera_" + cameraIndex)) {
				Transform cameraTransform = decorationsTransform.FindChild ("Camera_" + cameraIndex);
				cameraTransform.gameObject.SetActive (false);
				cameraIndex++;
			}
		
			EnvironmentSettings evironmentSettings = DoodleRace.instance.environment;
		
			Transform itemsTransform = this.transform.FindChild ("Items");
		
			for (int itemIndex = 0; itemIndex < itemsTransform.childCount; itemIndex++) {
				Transform itemTransform = itemsTransform.GetChild (itemIndex);
			
				RoadElement roadElement = itemTransform.GetComponent<RoadElement> ();
				roadElement.changeEnvironment(evironmentSettings);
				roadElement.updateRoadColor ();
			}
		
			//create vehicle
		
			if (! ObjectPool.hasInstance (_vehicleName)) {
				// A vehicle that is not yet in the pool is loaded once from the Vehicles resource
				// folder under its name.
				ObjectPool.poolInstanceFromResourses ("Vehicles/" + _vehicleName, 1);
			}
		
			vehicle = ObjectPool.getInstance (_vehicleName, true).transform;
		
			//enable random camera
		
			Camera camera = getRandomCamera ();
			// The decoration switched on is the one named like the chosen camera, so the Cameras
			// and Decorations children must share names.
			Transform selectedCameraTransform = decorationsTransform.FindChild (camera.name);
			selectedCameraTransform.gameObject.SetActive (true);
		
			PaparazzoController paparazzoController = DoodleRace.instance.paparazzo;
			paparazzoController.activate (0.0f, ScreenshotData.Type.Vehicle, _vehicleName, camera);
		
			gameObject.SetActive (false);
		
		}
	
		private Camera getRandomCamera ()
		{
			// The upper bound is exclusive, so three cameras give indexes 0 to 2. An empty list
			// throws here.
			int cameraIndex = Random.Range (0, _cameraList.Count);
			return _cameraList [cameraIndex];
		
		}
	
		public Transform vehicle { 
			set {
				// The vehicle shown before goes back to the pool. The first time, this is the
				// FormulaOne child found in Start.
				ObjectPool.poolInstance (_solidTransform.gameObject);
				_vehicle = value.GetComponent<VehicleBase> ();
				_vehicle.marketState(true);
				
				Vector3 wheelDirection;
				
				if (Random.value < .5f) {
					wheelDirection = new Vector3 (-1, 0, 0);
				} else {
					wheelDirection = new Vector3 (1, 0, 0);
				}
				
				_vehicle.wheelDirection = wheelDirection;
				_vehicle.updateWheels (Vector3.back, wheelDirection);
				
				_solidTransform = value;
				_solidTransform.parent = _playerTransform;
				_solidTransform.localPosition = new Vector3 (0.0f, _vehicle.clearence, 0.0f);
				_solidTransform.localRotation = Quaternion.identity;
				_solidTransform.localScale = Vector3.one;
			}
		}
	
		public void Start ()
		{
		
			int cameraIndex = 1;
			Transform cameraOrigins = this.transform.FindChild ("Cameras");
			while (cameraOrigins.FindChild ("Camera_" + cameraIndex)) {
				Transform cameraTransform = cameraOrigins.FindChild ("Camera_" + cameraIndex);
				Camera camera = cameraTransform.GetComponent<Camera> ();
				_cameraList.Add (camera);
			
				cameraIndex++;
			}
		
			_playerTransform = this.transform.FindChild ("Player");
		
			_solidTransform = _playerTransform.FindChild ("FormulaOne"); 
		
			gameObject.SetActive (false);
		}
	
		public void Update ()
		{
		
			if (_delay > 0) {
				_delay -= Time.deltaTime;
			} else {
				makePicture ();
			}
		}
	}
}
