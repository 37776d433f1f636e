/*
 * Shows the active skill's name and description in a box and hides the box again. The texts are
 * set before the box is made visible.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	/// <summary>
	/// 発動中のスキル名と説明
	/// </summary>
	public class BaseSkillNameBoxUi : CustomMonoBehaviour
	{
		[SerializeField]
		private GameObject box;

		[SerializeField]
		private Text skillName;

		[SerializeField]
		private Text description;

		public void UpdateBaseskillBox(string name, string text)
		{
			skillName.text = name;
			description.text = text;
			box.SetActive(true);
		}

		public void HideBaseskillBox()
		{
			box.SetActive(false);
		}
	}
}
