/*
 * Scales the configured damage once by the level's enemy damage multiplier.
 */
using UnityEngine;

public class Damage : MonoBehaviour
{
	public int damage;

	void Start()
	{
		damage *= LevelData.level.enemyDamageMultiplier;
	}
}
