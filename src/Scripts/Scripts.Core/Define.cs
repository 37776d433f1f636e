/*
 * Weapon-count constants: MaxWeapon is 200 and ExtendWeaponCount is 5.
 */
namespace Sentai {
	using UnityEngine;


	public class Define : MonoBehaviour
    {
        public const int MaxWeapon = 200;
        public const int ExtendWeaponCount = 5;
    }
}
