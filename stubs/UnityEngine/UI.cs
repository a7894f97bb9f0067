// Stand-in for Unity UI (Image, Text) and TextMeshPro (TMP_Text, TextMeshProUGUI): the values the
// scripts set and read; nothing is drawn.
using UnityEngine;

namespace UnityEngine.UI {
	public class Image : Behaviour {
		public Sprite sprite;
		public float fillAmount = 1;

		/// <summary>Nothing to size without a renderer.</summary>
		public void SetNativeSize() {
		}
	}

	public class Text : Behaviour {
		public string text = "";
	}
}

namespace TMPro {
	public class TMP_Text : Behaviour {
		public string text = "";
	}

	public class TextMeshProUGUI : TMP_Text {
	}
}
