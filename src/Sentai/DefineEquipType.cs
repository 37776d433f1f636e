namespace Sentai
{
	/// <summary>
	/// 装備の部位
	/// </summary>
	public enum DefineEquipType
	{
		Head = 0,
		Body,
		Leg,
		Weapon,
		Item,
	}
}
