using UnityEngine;

namespace UnityEngine.UI.Extensions {

	[AddComponentMenu("UI/Extensions/Bound Tooltip/Tooltip Item")]
	public class BoundTooltipItem : MonoBehaviour {

		public bool IsActive {
			// activeSelf reflects only this object, not whether its parents are active.
			get { return gameObject.activeSelf; }
		}

		public Text TooltipText;
		public Vector3 ToolTipOffset; //Allows tooltips to be placed according to mouse position

		static BoundTooltipItem instance;

		/// <summary>
		/// The last item to run Awake becomes the shared instance. It starts hidden.
		/// </summary>
		void Awake() {
			instance = this;

			//If the tooltip item is left empty it will find the text component from its children
			if (!TooltipText) {
				TooltipText = GetComponentInChildren<Text> ();
			}

			HideTooltip();
		}

		public void ShowTooltip(string text, Vector3 pos) {
			if (TooltipText.text != text) {
				TooltipText.text = text;
			}
			// ToolTipOffset shifts the tooltip from the given position, in world units.
			transform.position = pos + ToolTipOffset;
			gameObject.SetActive(true);
		}

		public void HideTooltip() {
			gameObject.SetActive(false);
		}

		public static BoundTooltipItem Instance {
			get {
				// FindObjectOfType skips inactive objects, and a hidden item is inactive, so this
				// fallback only finds an item that is currently shown.
				if (instance == null)
					instance = FindObjectOfType<BoundTooltipItem>();
				return instance;
			}
		}
	}
}
