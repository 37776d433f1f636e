/*
 * At Awake, replaces the sibling Text's string with the master-data label for the serialized key
 * in the configured language. An empty key or an empty lookup result leaves the scene text
 * unchanged.
 */
namespace Sentai
{
	using UnityEngine;
	using UnityEngine.UI;
	
	/// <summary>
	/// ローカライズテキスト.
	/// </summary>
	[RequireComponent(typeof(Text))]
	public class LocalizeText : CustomMonoBehaviour
	{
		/// <summary>
		/// キー.
		/// </summary>
		[SerializeField]
		private string key = string.Empty;

		private void Awake()
		{
			if (!string.IsNullOrEmpty (key))
			{
				string text = MasterDataLocalizedText.GetLabelText(key, (LanguageID)ConfigSettings.Language);
				
				if (!string.IsNullOrEmpty (text)) {
					Text component = GetComponent<Text> ();
					component.text = text;
				}
			}
		}
	}
}
