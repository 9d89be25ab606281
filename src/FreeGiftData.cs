/*
 * Holds one free gift step: the wait in seconds, the base amount and the random spread around that
 * amount.
 */
namespace doodleRace {

	internal class FreeGiftData {

		public int delaySec;
		public int amount;
		public int dispersion;

		public FreeGiftData() { }

		public FreeGiftData(int delaySec, int amount, int dispersion) {
			this.delaySec = delaySec;
			this.amount = amount;
			this.dispersion = dispersion;
		}
	}
}
