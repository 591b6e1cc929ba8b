/*
 * Asset describing one ultimate: its display data, the prefab to spawn, unlock cost, charge and
 * cooldown, starting stats, and per-level modifiers. UltimatePrefab.InjectData copies the charge,
 * cooldown, stats and modifiers into the spawned instance.
 */
using Pawn.Stats;
using System;
using UnityEngine;
using UnityEngine.Localization;

namespace Pawn.Ultimates
{
	[CreateAssetMenu(menuName = "Pellevia/Ultimates/Create Ultimate", fileName = "Ultimate_")]
	public sealed class Ultimate : ScriptableObject
	{
		[SerializeField]
		public Sprite sprite;

		[SerializeField]
		public LocalizedString inGameName;

		[SerializeField]
		public LocalizedString description;

		/// <summary>
		/// Saved to PlayerPreferences.currentUltimate when the ultimate is selected.
		/// </summary>
		[SerializeField]
		public int id;

		[SerializeField]
		public UltimatePrefab prefab;

		[SerializeField]
		public int unlockCost = 100;
		/// <summary>
		/// Not saved into the asset; UltimateHolder fills it from PlayerPreferences.
		/// </summary>
		[NonSerialized]
		public bool isUnlocked;

		[SerializeField, Min(0)]
		public int chargeAmountNeeded = 10;

		[SerializeField, Min(0)]
		public float cooldownDuration = 1f;

		[SerializeField, Tooltip("Ultimate starts with these values.")]
		public StatResourceConfig statResourceConfig;

		[SerializeField, Tooltip("Ultimate stats increase by these modifiers every player level.")]
		public ModifierDictionary levelUpModifierDictionary;
	}
}
