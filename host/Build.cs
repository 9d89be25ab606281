using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using doodleRace;

namespace Host
{
	/// <summary>
	/// Helpers that build blank placeholder objects: just the children, tags, colliders and
	/// components that the game's code looks up.
	/// </summary>
	static class Build
	{
		/// <summary>
		/// A root that stays inactive while it is built, so nothing of it wakes early.
		/// </summary>
		public static GameObject root(string name, params Type[] components)
		{
			GameObject gameObject = new GameObject(name);
			gameObject.SetActive(false);
			foreach(Type type in components) gameObject.AddComponent(type);
			return gameObject;
		}

		/// <summary>
		/// A child of an inactive parent; its components are added once it is in place, so none
		/// wakes before the level is switched on.
		/// </summary>
		public static GameObject child(GameObject parent, string name, params Type[] components)
		{
			GameObject gameObject = new GameObject(name);
			gameObject.transform.SetParent(parent.transform, false);
			foreach(Type type in components) gameObject.AddComponent(type);
			return gameObject;
		}

		public static GameObject child(GameObject parent, string name, Vector3 localPosition, params Type[] components)
		{
			GameObject gameObject = child(parent, name, components);
			gameObject.transform.localPosition = localPosition;
			return gameObject;
		}

		/// <summary>
		/// Puts a separately built object under a parent.
		/// </summary>
		public static GameObject attach(GameObject parent, GameObject gameObject, Vector3 localPosition)
		{
			gameObject.transform.SetParent(parent.transform, false);
			gameObject.transform.localPosition = localPosition;
			gameObject.SetActive(true);
			return gameObject;
		}

		public static GameObject inactive(GameObject gameObject)
		{
			gameObject.SetActive(false);
			return gameObject;
		}

		public static Text text(GameObject parent, string name, string value = "")
		{
			Text text = child(parent, name, typeof(Text)).GetComponent<Text>();
			text.text = value;
			return text;
		}

		public static BoxCollider box(GameObject gameObject, Vector3 size, bool isTrigger)
		{
			BoxCollider collider = gameObject.AddComponent<BoxCollider>();
			collider.size = size;
			collider.isTrigger = isTrigger;
			return collider;
		}

		/// <summary>
		/// A background image that takes the menu's colour, with its scrolling checker pattern.
		/// </summary>
		public static GameObject patternMask(GameObject parent)
		{
			GameObject mask = child(parent, "PatternMask", typeof(Image), typeof(CanvasColorizer));
			child(mask, "Pattern", typeof(Image), typeof(CheckerScroller));
			return mask;
		}

		/// <summary>
		/// A UI button with its "Bevel" and "PatternMask", calling the game's handler when clicked.
		/// </summary>
		public static GameObject button(GameObject parent, string name, UnityAction onClick, bool accented = false)
		{
			GameObject button = child(parent, name, typeof(Image), typeof(Button));
			child(button, "Bevel", typeof(Image));
			patternMask(button);
			if(accented) {
				child(button, "Active", typeof(Image));
				button.AddComponent<ElementAccentuator>();
			}
			button.GetComponent<Button>().onClick.AddListener(onClick);
			return button;
		}

		public static GameObject toggle(GameObject parent, string name, UnityAction onChange)
		{
			GameObject toggle = child(parent, name, typeof(Image), typeof(Toggle));
			child(toggle, "Bevel", typeof(Image));
			toggle.GetComponent<Toggle>().onValueChanged.AddListener(value => onChange());
			return toggle;
		}

		public static MeshRenderer mesh(GameObject parent, string name, Vector3 localPosition)
		{
			return child(parent, name, localPosition, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
		}

		/// <summary>
		/// Pieces that fly apart: each with a renderer and a rigidbody.
		/// </summary>
		public static void pieces(GameObject parent, int count)
		{
			for(int i = 0; i < count; i++) {
				float angle = i * Mathf.PI * 2 / count;
				child(parent, "Piece_" + (i + 1), new Vector3(Mathf.Cos(angle) * 0.5f, 0.5f, Mathf.Sin(angle) * 0.5f), typeof(MeshRenderer), typeof(Rigidbody));
			}
		}

		public static AudioSource audio(GameObject parent, string name)
		{
			return child(parent, name, typeof(AudioSource)).GetComponent<AudioSource>();
		}
	}
}
