/*
 * Looks up the game's sound effect sources among this object's children when it wakes, and exposes
 * them to other code. Each child name must exist and carry an AudioSource, since a missing child
 * makes FindChild return null and the GetComponent call then throws. The boost sounds are public
 * fields that can be reassigned; the others are read-only properties.
 */
using UnityEngine;

namespace doodleRace {
	public class SoundManager : MonoBehaviour {

		private AudioSource _platinumBonusAdd;
		private AudioSource _sharePreview;
		private AudioSource _giftOpen;

		private AudioSource _buttonClick;
		private AudioSource _buttonClickDisabled;

		public AudioSource boostExplosive;
		public AudioSource boostPortal;
		public AudioSource boostRam;
		public AudioSource boostWeapon;

		public AudioSource platinumBonusAdd {
			get {
				return _platinumBonusAdd;
			}
		}

		public AudioSource sharePreview {
			get {
				return _sharePreview;
			}
		}

		public AudioSource giftOpen {
			get {
				return _giftOpen;
			}
		}

		public AudioSource buttonClick {
			get {
				return _buttonClick;
			}
		}

		public AudioSource buttonClickDisabled {
			get {
				return _buttonClickDisabled;
			}
		}

		public void Awake() {
			_platinumBonusAdd = transform.FindChild("BonusPlatinumAdd").GetComponent<AudioSource>();
			_sharePreview = transform.FindChild("SharePreview").GetComponent<AudioSource>();
			_giftOpen = transform.FindChild("GiftOpen").GetComponent<AudioSource>();

			boostExplosive = transform.FindChild("BoostExplosive").GetComponent<AudioSource>();
			boostPortal = transform.FindChild("BoostPortal").GetComponent<AudioSource>();
			boostRam = transform.FindChild("BoostRam").GetComponent<AudioSource>();
			boostWeapon = transform.FindChild("BoostWeapon").GetComponent<AudioSource>();

			_buttonClick = transform.FindChild("ButtonClick").GetComponent<AudioSource>();
			_buttonClickDisabled = transform.FindChild("ButtonClickDisabled").GetComponent<AudioSource>();
		}
	}
}
