/*
 * Holds the localized text entries as nested data classes, one property per string, grouped by
 * credits, dialogs, shop tips, share text and tutorial. All setters are private, so ordinary code
 * outside each class can read but not assign these values, and none of the classes contain logic.
 */
namespace IngameText {
	public class CreditText {
		public string Title { get; private set; }
		public string Center { get; private set; }
		public string Review { get; private set; }
		public string Support { get; private set; }
	}

	/// <summary>
	/// Each dialog has its own nested class with the text it needs, and a property of that type on
	/// DialogText.
	/// </summary>
	public class DialogText {
		public AdPresentText AdPresent { get; private set; }
		public class AdPresentText {
			public string Main { get; private set; }
			public string OKBtn { get; private set; }
		}

		public AdPresentReceiveText AdPresentReceive { get; private set; }
		public class AdPresentReceiveText {
			public string Title { get; private set; }
			public string Description { get; private set; }
		}


		public LoginBonusText LoginBonus { get; private set; }
		public class LoginBonusText {
			public string Main { get; private set; }
			public string Confirm { get; private set; }
			public string WatchAd { get; private set; }
		}

		public ReviewRewardText ReviewReward { get; private set; }
		public class ReviewRewardText {
			public string Main { get; private set; }
			public string OKBtn { get; private set; }
		}

		public SSShareRewardText SSShareReward { get; private set; }
		public class SSShareRewardText {
			public string Main { get; private set; }
			public string OKBtn { get; private set; }
		}

		public SSShareText SSShare { get; private set; }
		public class SSShareText {
			public string Main { get; private set; }
			public string OKBtn { get; private set; }
		}

		public PenNameEditText PenNameEdit { get; private set; }
		/// <summary>
		/// Unlike the other dialogs, this one also has PlaceHolder text for its input field.
		/// </summary>
		public class PenNameEditText {
			public string Main { get; private set; }
			public string OKBtn { get; private set; }
			public string PlaceHolder { get; private set; }
		}

	}

	public class ItemShopText {
		/// <summary>
		/// An array of tip strings; its length is the tip count.
		/// </summary>
		public string[] Tips { get; private set; }
	}

	public class SSShareSNSText {
		public string Text { get; private set; }
		public string Url { get; private set; }
	}

	public class TutorialText {
		/// <summary>
		/// The tutorial steps' texts in array order.
		/// </summary>
		public string[] Descriptions { get; private set; }
	}
}
