/*
 * Six medal edge colors, numbered from zero (Red) through five (Gold).
 */
using UnityEngine;

namespace Sentai
{
	public enum MedalEdgeColor
	{
		Red,
		Blue,
		Green,
		Yellow,
		Pink,
		Gold,
	}
}
