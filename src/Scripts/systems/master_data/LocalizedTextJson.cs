/*
 * Wrapper whose LocalizedText list holds the entries; if it is never set, the list is null.
 */
using System.Collections.Generic;

namespace Sentai
{
	public struct LocalizedTextJson
	{
		public List<MasterLocalizedText> LocalizedText;
	}
}
