/*
 * Attaches and initializes a CityThumbnailController on every child of root, then updates those
 * thumbnails when a city is unlocked.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Singleton;

public class SelectionController : Singleton<SelectionController> {

	[SerializeField]
	GameObject root;

	public List<CityThumbnailController> cities;


	public void Initialize() {

		cities = new List<CityThumbnailController>();

		// Every controller is added before any of them is initialized.
		root.transform.GetChildren().ToList().ForEach( x => {
			cities.Add( x.gameObject.AddComponent<CityThumbnailController>() );

		} );

		cities.ForEach( x => x.Initialize() );
	}

	public void onCityUnlocked(int id) {
		World.SetCityUnlocked( id );
		// Indexes by list position, so the child order under root must match the city IDs.
		cities[id].SetLockState( true );
	}

	public void OnNormalStateSelected() {
	}
}
