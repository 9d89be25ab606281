/*
 * Switches between sibling Environment children by name and keeps road decorations in step with
 * the active one. Awake hides every child and selects the one named Day. Start then activates it
 * with no previous environment, so its ambient colour applies at once. activate deactivates the
 * current environment and activates the named one with the old one as blend source. When the
 * decoration set changes, it makes sure the decoration prefabs are pooled and tells every road
 * element to rebuild.
 */
using branoren;
using UnityEngine;

namespace doodleRace
{
	public class EnvironmentSettings : MonoBehaviour
	{
		Environment _environment;


		/// <summary>
		/// Forwards to the active environment, so it is valid only after Awake has selected one.
		/// </summary>
		public string roadDecoration { get { return _environment.roadDecoration; } }
		public bool fxEnabled { set { _environment.fxEnabled = value; } }


		public void activate(string name, Transform itemsTransform)
		{
			Console.trace("_environment.name = " + _environment.name + ", name = " + name);

			// The same name returns early, so a repeated call does not restart the light blend.
			if (_environment.name == name)
			{
				return;
			}

			Environment oldEnvironment = _environment;
			oldEnvironment.deactivate();

			// The name must match a child carrying an Environment; otherwise FindChild returns
			// null and the next line throws.
			Transform environment = transform.FindChild(name);
			_environment = environment.GetComponent<Environment>();

			_environment.activate(oldEnvironment);

			if (oldEnvironment.roadDecoration != _environment.roadDecoration)
			{
				// Only the first variant is checked, and its presence is taken to mean all five
				// pools exist; the first gets 32 instances and the others 8 each.
				if (!ObjectPool.hasInstance(_environment.roadDecoration + "_1"))
				{
					ObjectPool.poolInstanceFromResourses("Decoration/" + _environment.roadDecoration + "_1", 32);
					ObjectPool.poolInstanceFromResourses("Decoration/" + _environment.roadDecoration + "_2", 8);
					ObjectPool.poolInstanceFromResourses("Decoration/" + _environment.roadDecoration + "_3", 8);
					ObjectPool.poolInstanceFromResourses("Decoration/" + _environment.roadDecoration + "_4", 8);
					ObjectPool.poolInstanceFromResourses("Decoration/" + _environment.roadDecoration + "_5", 8);
				}

				// Every child of itemsTransform must carry a RoadElement; each is handed this
				// object so it can read the new roadDecoration.
				for (int j = 0; j < itemsTransform.childCount; j++)
				{
					Transform itemTransform = itemsTransform.GetChild(j);
					RoadElement roadElement = itemTransform.GetComponent<RoadElement>();

					roadElement.changeEnvironment(this);
				}
			}
		}


		public void Awake()
		{
			for (int i = 0; i < transform.childCount; i++)
			{
				Transform child = transform.GetChild(i);
				child.gameObject.SetActive(false);
			}

			_environment = transform.FindChild("Day").GetComponent<Environment>();
		}


		public void Start()
		{
			_environment.activate(null);
		}
	}
}
