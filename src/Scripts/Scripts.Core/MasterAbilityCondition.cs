/*
 * A condition row with default field values, and a wrapper holding a list of such rows in a field
 * named SentaiAbilityCondition.
 */
namespace Sentai
{
    using UnityEngine;
    using System.Collections.Generic;

	/// <summary>
	/// チェイン、ボーナススキル発動条件マスター
	/// </summary>
	public class MasterAbilityCondition
	{
		public int id = 1;
		public int abilityCondId = 1000;
		public string abilityCondValue = "0";
    }

	/// <summary>
	/// チェイン、ボーナススキル発動条件マスター
	/// </summary>
	public class MasterAbilityConditionJson
	{
		/// <summary>
		/// Starts as an empty list, so it is never null before rows are added.
		/// </summary>
		public List<MasterAbilityCondition> SentaiAbilityCondition = new List<MasterAbilityCondition>();
	}
}
