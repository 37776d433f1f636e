// Stands in for the MeleeWeaponTrail plug-in: a weapon trail between two bones, kept as its settings; nothing is drawn.
using UnityEngine;

public class MeleeWeaponTrail : MonoBehaviour
{
	public Transform _base;
	public Transform _tip;
	public float _lifeTime = 1f;

	[SerializeField]
	private bool _emit = true;

	public bool Emit
	{
		get { return _emit; }
		set { _emit = value; }
	}
}
