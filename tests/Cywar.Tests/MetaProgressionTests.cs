/*
 * Checks agent unlocks and selection, passive skill levels, the saved preference store and
 * currency against PlayerPreferences. Reflection pairs each agent name or skill field with its
 * preference property ("isAgentUnlocked" + name, "skillLevel" + field with a capital first letter)
 * and its tracking event, so every entry is covered by naming. Handlers added to static buses are
 * removed inside each test so that later tests do not count stale calls. The preference test
 * asserts that every value reads false or 0 at the start of a test.
 */
using System;
using System.Linq;
using System.Reflection;
using Core.Loading;
using Cywar.Example;
using GameState;
using Pawn.Agents;
using Pawn.Effects.Abilities;
using Pawn.Effects.ConcreteEffects;
using Pawn.Stats;
using Tracking;
using UnityEngine;
using Xunit;

namespace Cywar.Tests
{
    public class MetaProgressionTests : SceneTest
    {
        /// <summary>
        /// Order matters: odd indices start unlocked, the first agent has no tracking event, and
        /// lower-case names match the holder's fields.
        /// </summary>
        private static readonly string[] AgentNames =
            { "Soldier", "Engineer", "Gunner", "Sniper", "Gunfighter", "Mechanic", "Technician", "Commander", "Artillery", "Guard" };

        private static PropertyInfo Preference(string name) => typeof(PlayerPreferences).GetProperty(name);

        /// <summary>
        /// For example "maxHealth" becomes "MaxHealth", the suffix of its preference property.
        /// </summary>
        private static string Capitalized(string field) => char.ToUpper(field[0]) + field.Substring(1);

        private static PassiveSkill Skill(PassiveSkillHolder holder, string field) =>
            (PassiveSkill)typeof(PassiveSkillHolder).GetField(field).GetValue(holder);

        /// <summary>
        /// Every public PassiveSkill field of the holder; the level test pins the count at 24.
        /// </summary>
        private static readonly string[] SkillFields = typeof(PassiveSkillHolder).GetFields()
            .Where(f => f.FieldType == typeof(PassiveSkill)).Select(f => f.Name).ToArray();

        [Fact]
        public void TheAgentHolderLoadsEachAgentsUnlockAndUnlockingSavesAndTracksOnlyThatAgent()
        {
            var holder = PlayScene.Asset<AgentHolder>("AgentHolder");
            var agents = AgentNames.Select(name => PlayScene.Asset<Agent>("Agent_" + name)).ToArray();
            int[] tracked = new int[AgentNames.Length];
            var handlers = new Action[AgentNames.Length];
            for (int i = 0; i < AgentNames.Length; i++)
            {
                PlayScene.Set(holder, (AgentNames[i].ToLower(), agents[i]));
                Preference("isAgentUnlocked" + AgentNames[i]).SetValue(null, i % 2 == 1);
                int index = i;
                handlers[i] = () => tracked[index]++;
                // Null-conditional because the first agent has no unlock event, which the test
                // later asserts.
                typeof(TrackingMessageBus).GetEvent("UnlockAgent" + AgentNames[i])?.AddEventHandler(null, handlers[i]);
            }

            holder.LoadAgentUnlockStatus();
            Assert.Equal(AgentNames.Select((_, i) => i % 2 == 1), agents.Select(agent => agent.isUnlocked));

            // Clears the saved unlocks, so each step shows only what unlocking has written.
            PlayerPrefs.DeleteAll();
            for (int i = 0; i < AgentNames.Length; i++)
            {
                holder.UnlockAgent(agents[i]);
                Assert.True(agents[i].isUnlocked);
                // After unlocking agent i, exactly agents 0 through i are saved as unlocked.
                Assert.Equal(AgentNames.Select((_, k) => k <= i), AgentNames.Select(name => (bool)Preference("isAgentUnlocked" + name).GetValue(null)));
                // Each agent is tracked once when unlocked; the first agent is never tracked.
                Assert.Equal(AgentNames.Select((_, k) => k == 0 || i < k ? 0 : 1), tracked);
            }
            Assert.Null(typeof(TrackingMessageBus).GetEvent("UnlockAgentSoldier"));
            // Starts at 1 because no handler was attached for the first agent.
            for (int i = 1; i < AgentNames.Length; i++)
                typeof(TrackingMessageBus).GetEvent("UnlockAgent" + AgentNames[i]).RemoveEventHandler(null, handlers[i]);
        }

        [Fact]
        public void SelectingAnAgentSavesItAndThePlayerStartsAsItWithTheBoughtPassiveSkills()
        {
            Agent selected = null, unlocked = null;
            Action<Agent> onSelect = agent => selected = agent, onUnlock = agent => unlocked = agent;
            AgentMessageBus.OnSelectAgent += onSelect;
            AgentMessageBus.OnUnlockAgent += onUnlock;
            var agent = PlayScene.Agent(PlayScene.PlayerStats(250), PlayScene.Gun());
            agent.id = 4;
            var skills = PlayScene.PassiveSkills();
            skills.maxHealth.effectPerLevel = 20f;
            // The level goes through the holder, then the skill's in-memory level is zeroed. The 3
            // × 20 health bonus checked below can only come from the level set here.
            skills.SetPassiveSkillLevel(skills.maxHealth, 3);
            skills.maxHealth.currentLevel = 0;

            AgentMessageBus.InvokeOnSelectAgent(agent);
            AgentMessageBus.InvokeOnUnlockAgent(agent);
            PlayScene.Services();
            var player = PlayScene.Player(PlayScene.PlayerStats(100), skills);
            Run(0.1f);
            AgentMessageBus.OnSelectAgent -= onSelect;
            AgentMessageBus.OnUnlockAgent -= onUnlock;

            Assert.Equal(4, PlayerPreferences.currentAgent);
            Assert.Same(agent, AgentMessageBus.selectedAgent);
            Assert.Same(agent, selected);
            Assert.Same(agent, unlocked);
            // The agent's 250 replaces the 100 passed to the player, plus 3 levels × 20.
            Assert.Equal(250f + 3 * 20f, player.MaxHealth);
            Assert.Equal(player.MaxHealth, player.GetResourceValue(ResourceName.Health));
            // The player carries a skinned mesh once it starts as the selected agent.
            Assert.NotNull(player.GetComponentInChildren<SkinnedMeshRenderer>());
            Assert.Equal(1, agent.startAbilities[0].level);
        }

        [Fact]
        public void PassiveSkillLevelsAreSavedUnderTheirOwnPreferenceAndLoadedBack()
        {
            var holder = PlayScene.PassiveSkills();
            int gear1 = 0, gear2 = 0;
            Action onGear1 = () => gear1++, onGear2 = () => gear2++;
            TrackingMessageBus.UpgradeSkillsGear_1 += onGear1;
            TrackingMessageBus.UpgradeSkillsGear_2 += onGear2;
            Assert.Equal(24, SkillFields.Length);
            for (int i = 0; i < SkillFields.Length; i++)
            {
                var skill = Skill(holder, SkillFields[i]);
                // Skill i is set to i and then increased, so each skill ends at a distinct level i
                // + 1. Zeroing currentLevel makes the load below restore it.
                holder.SetPassiveSkillLevel(skill, i);
                holder.IncreasePassiveSkillLevel(skill);
                Assert.Equal(i + 1, skill.currentLevel);
                skill.currentLevel = 0;
            }
            TrackingMessageBus.UpgradeSkillsGear_1 -= onGear1;
            TrackingMessageBus.UpgradeSkillsGear_2 -= onGear2;
            // Only these skills have an unlock preference; even indices are saved as unlocked.
            string[] lockable = { "extraDraftOptionChance", "enemyOneHitChance", "enemySpeedReduction", "healthPackDropChance", "redraft", "revive" };
            for (int i = 0; i < lockable.Length; i++)
                Preference("isSkillUnlocked" + Capitalized(lockable[i])).SetValue(null, i % 2 == 0);

            holder.LoadPassiveSkillStatus();

            for (int i = 0; i < SkillFields.Length; i++)
            {
                var skill = Skill(holder, SkillFields[i]);
                Assert.Equal(i + 1, (int)Preference("skillLevel" + Capitalized(SkillFields[i])).GetValue(null));
                Assert.Equal(i + 1, holder.GetPassiveSkillLevel(skill));
                Assert.Equal(i + 1, skill.currentLevel);
                int lockIndex = Array.IndexOf(lockable, SkillFields[i]);
                // Skills without an unlock preference always load as unlocked.
                Assert.Equal(lockIndex < 0 || lockIndex % 2 == 0, skill.isUnlocked);
            }
            // abilitySlots was set to its index (11) and increased: the gear upgrades are tracked at levels 1 and 2 only
            holder.SetPassiveSkillLevel(holder.abilitySlots, 0);
            TrackingMessageBus.UpgradeSkillsGear_1 += onGear1;
            TrackingMessageBus.UpgradeSkillsGear_2 += onGear2;
            holder.IncreasePassiveSkillLevel(holder.abilitySlots);
            // Raising abilitySlots from 0 to 1 tracks gear 1 only.
            Assert.Equal((1, 0), (gear1, gear2));
            holder.IncreasePassiveSkillLevel(holder.abilitySlots);
            holder.IncreasePassiveSkillLevel(holder.abilitySlots);
            TrackingMessageBus.UpgradeSkillsGear_1 -= onGear1;
            TrackingMessageBus.UpgradeSkillsGear_2 -= onGear2;
            // Level 2 tracks gear 2, and level 3 tracks nothing.
            Assert.Equal((1, 1), (gear1, gear2));
            // A skill the holder does not hold reads level 0.
            Assert.Equal(0, holder.GetPassiveSkillLevel(PlayScene.Asset<PassiveSkill>("NotHeld")));
        }

        [Fact]
        public void APassiveSkillsCostGrowsPerLevelUpToItsMaximumAndSelectingItIsAnnounced()
        {
            var holder = PlayScene.PassiveSkills();
            var skill = holder.damage;
            PassiveSkill announced = null;
            Action<PassiveSkill> onSelect = selected => announced = selected;
            PassiveSkill.OnSelectPassiveSkill += onSelect;
            PassiveSkill.InvokeSelectPassiveSkill(skill);
            PassiveSkill.OnSelectPassiveSkill -= onSelect;
            Assert.Same(skill, announced);

            var costs = new System.Collections.Generic.List<int>();
            while (!skill.IsMaxLevel)
            {
                costs.Add(skill.CostForNextLevel);
                holder.IncreasePassiveSkillLevel(skill);
            }
            // The cost doubles per level from 100, and the skill is at its maximum after 5 levels,
            // saved under skillLevelDamage.
            Assert.Equal(new[] { 100, 200, 400, 800, 1600 }, costs);
            Assert.Equal(5, PlayerPreferences.skillLevelDamage);
        }

        [Fact]
        public void EveryPlayerPreferenceIsReadBackAsWrittenUnderItsOwnKey()
        {
            var properties = typeof(PlayerPreferences).GetProperties(BindingFlags.Public | BindingFlags.Static);
            Assert.True(properties.Length > 80);
            // Every preference reads false or 0 before any is written.
            Assert.All(properties, p => Assert.Equal(p.PropertyType == typeof(bool) ? false : (object)0, p.GetValue(null)));
            for (int i = 0; i < properties.Length; i++)
                properties[i].SetValue(null, properties[i].PropertyType == typeof(bool) ? true : (object)(i + 7));
            for (int i = 0; i < properties.Length; i++)
                Assert.Equal(properties[i].PropertyType == typeof(bool) ? true : (object)(i + 7), properties[i].GetValue(null));
            // Writing false back shows false is stored too, not just returned as a default.
            foreach (var property in properties.Where(p => p.PropertyType == typeof(bool)))
            {
                property.SetValue(null, false);
                Assert.False((bool)property.GetValue(null));
            }
        }

        [Fact]
        public void CurrencyIsAddedToTheSavedCurrencyAndACurrencyEffectPaysThroughTheAbilityController()
        {
            float collected = 0;
            // Only Estate pickups are counted.
            Action<ResourcePickupType, float> onCollected = (type, amount) => collected += type == ResourcePickupType.Estate ? amount : 0;
            TrackingMessageBus.ResourceCollected += onCollected;
            PlayScene.Services();
            var player = PlayScene.Player();
            PlayerPreferences.currency = 50;
            // 50 + 25 = 75; this direct addition is not reported as a collected Estate resource.
            CurrencyHelper.AddCurrency(25);
            Assert.Equal(75, PlayerPreferences.currency);
            var bag = PlayScene.Asset<InstantAbility>("CurrencyBag", ("abilityType", AbilityType.Fallback));
            bag.instantEffects.Add(new CurrencyEffect(30));
            // Each added level applies the instant effect once: 75 + 30 + 30 = 135, with 60
            // reported as collected.
            player.abilityController.AddAbilityLevel(bag);
            player.abilityController.AddAbilityLevel(bag);
            TrackingMessageBus.ResourceCollected -= onCollected;

            Assert.Equal(135, PlayerPreferences.currency);
            Assert.Equal(60f, collected);
        }
    }
}
