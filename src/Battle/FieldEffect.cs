/*
 * Pairs a FieldEffect.Type value with the BattleUnit it belongs to; both are set in the
 * constructor and only subclasses can change them.
 */
namespace Sentai
{
public class FieldEffect
{
	public enum Type
	{
		COST_UP,
		COST_DOWN,
		SUPERSKILL_INVALID,
		V_SKILL_INVALID,
		ENTRY_INVALID,
		COMBO_INVALID
	}

	public FieldEffect(Type type, BattleUnit unit)
	{
		this.type = type;
		this.unit = unit;
	}

	public Type type { get; protected set; }

	public BattleUnit unit { get; protected set; }
}
}
