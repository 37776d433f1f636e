/*
 * Help list button that keeps its HelpJson node for the click handler and shows the node's title
 * as its label.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	public class HelpButtonData : MonoBehaviour
	{
		[SerializeField]
		private Text text;
		
		private HelpDialog.HelpJson helpJson;
		public HelpDialog.HelpJson HelpJson
		{
			get
			{
				return helpJson;
			}
		}
		
		/// <summary>
		/// 初期化
		/// </summary>
		public void Initialize(HelpDialog.HelpJson helpJson)
		{
			this.helpJson = helpJson;
			text.text = helpJson.title;
		}
	}
}
