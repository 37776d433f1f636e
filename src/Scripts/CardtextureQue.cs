/*
 * Pairs a texture path with a callback for when loading finishes.
 */
using UnityEngine;

namespace Sentai
{
	public class CardtextureQue
	{
		public string TexturePath;
		public System.Action FinishedLoad;
	}
}
