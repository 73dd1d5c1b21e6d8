/*
 * Holds rate-box options; iOS review use defaults to false.
 */
namespace PaperPlaneTools {

	public class RateBoxSettings {
		public bool UseIOSReview { get; set; }

		public RateBoxSettings() {
			UseIOSReview = false;
		}
	}
}
