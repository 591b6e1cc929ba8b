using System;
using System.Collections;
using System.Linq;
using Audio;
using Core;
using Core.Input;
using Core.Messaging;
using GameState;
using Pawn.Agents;
using Pawn.Effects;
using Pawn.Effects.Abilities;
using Pawn.Effects.ConcreteEffects;
using Pawn.Effects.Senders;
using Pawn.Spawning;
using Pawn.Stats;
using Pawn.Stats.Modifiers;
using UnityEngine;

namespace Pawn.Player
{
    public class Player : Pawn
    {
        [SerializeField] [ColorUsage(true, true)]
        private Color invulnerabilityColor = Color.white;

        [SerializeField] [ColorUsage(true, true)]
        private Color reviveColor = Color.green;

        public static Player player;
        public static Transform playerTransform;

        [SerializeField] private PassiveSkillHolder passiveSkillHolder;
        [SerializeField] [HideInInspector] public AbilityController abilityController;

        public AdvancedModuleEffects AdvancedModuleEffects => abilityController.advancedModuleEffects;

        [SerializeField] private GameObject model;
        [SerializeField] private TurnOffAfterTime rebootVfx;

        private bool isUltimateBlocked;

        private int revivesLeft;

        private bool afterRevive;

        #region Module Effects

        private bool adrenalineActive;
        private Modifier adrenalineModifier;

        private bool rejuvenationActive;
        private Modifier rejuvenationModifier;

        private bool hasteActive;
        private Modifier hasteModifier;

        private bool swiftnessActive;
        private Coroutine swiftnessCoroutine;
        private Modifier swiftnessModifier;

        public bool isTenacityOnCooldown = false;

        private float protectionValue;
        private Coroutine protectionCountdownCoroutine;
        private Coroutine protectionRechargeCoroutine;

        #endregion

        #region MonoBehaviour Messages

        protected override void OnValidate()
        {
            base.OnValidate();

            abilityController = GetComponent<AbilityController>();
        }

        protected override void Awake()
        {
            player = this;
            playerTransform = transform;

            // These handlers are bound in Awake and released in OnDestroy rather than in
            // OnEnable/OnDisable, so they still fire while the object is inactive; ReactToRevive
            // is what reactivates it.
            MessageBus.OnRevive += ReactToRevive;
            MessageBus.GameOver += ReactToGameOver;

            GameplayMessageBus.EnemyDeath += ReactToEnemyDeath;
            MessageBus.OnHeal += ReactToHeal;
            MessageBus.OnDamage += ReactToDamage;

            base.Awake();
        }

        protected override void OnEnable()
        {
            InputController.VirtualPadUpdate += ProcessInput;
            GameplayMessageBus.DraftClosed += BlockUltimateForOneFrame;
            MessageBus.OnGamePaused += BlockUltimateWhenUnpausing;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            InputController.VirtualPadUpdate -= ProcessInput;
            GameplayMessageBus.DraftClosed -= BlockUltimateForOneFrame;
            MessageBus.OnGamePaused -= BlockUltimateWhenUnpausing;
        }

        private void OnDestroy()
        {
            player = null;
            playerTransform = null;

            MessageBus.OnRevive -= ReactToRevive;
            MessageBus.GameOver -= ReactToGameOver;

            GameplayMessageBus.EnemyDeath -= ReactToEnemyDeath;
            MessageBus.OnHeal -= ReactToHeal;
            MessageBus.OnDamage -= ReactToDamage;
        }

        #endregion

        protected override void ApplyConfig()
        {
            Agent selectedAgent = AgentMessageBus.selectedAgent;
            if (selectedAgent != null)
            {
                // Passive skill levels are loaded before the base config applies. The flat passive
                // modifiers are added after it.
                config = selectedAgent.statResourceConfig;
                passiveSkillHolder.LoadPassiveSkillStatus();
                base.ApplyConfig();

                foreach (PassiveSkill passiveSkill in passiveSkillHolder.passiveSkills)
                {
                    if (0 < passiveSkill.currentLevel)
                    {
                        if (StatContainer.TryGetStat(passiveSkill.affectedStat, out CharacterStat s))
                        {
                            s.AddModifier(new Modifier(
                                passiveSkill.effectPerLevel * passiveSkill.currentLevel,
                                ModifierType.Flat));
                        }
                    }
                }

                foreach (Ability ability in selectedAgent.startAbilities)
                {
                    abilityController.AddAbilityLevel(ability);
                }

                // Read after the passive modifiers are added, so a passive bonus to Revive counts.
                revivesLeft = (int)StatContainer.GetStatValue(StatName.Revive);
                // A flat amount meant to fill health after all modifiers, so a raised MaxHealth
                // starts full.
                Heal(999999f, ModifierType.Flat, false);

                // The current model is replaced by the agent's prefab, so the animator and
                // material swapper are rebound to the new model.
                Destroy(model);
                model = Instantiate(selectedAgent.prefab, transform);
                animator = model.GetComponentInChildren<Animator>();
                materialSwapper.Initialize();
            }

            else
            {
                base.ApplyConfig();
            }
        }

        protected override void Die()
        {
            // A second Die while already inactive must not raise another revive prompt or game
            // over.
            if (!gameObject.activeSelf)
                return;

            base.Die();

            // revivesLeft only decreases in ReactToRevive, so the revivable path repeats until the
            // count taken from the Revive stat is used up.
            if (0 < revivesLeft)
            {
                MessageBus.InvokePlayerDeathRevivable();
            }
            else
            {
                MessageBus.InvokeGameOver(false);
            }
        }

        /// <summary>
        /// Processes input and invokes updating state.
        /// </summary>
        /// <param name="inputData">Input data that describes the current input.</param>
        private void ProcessInput(InputController.InputData inputData)
        {
            // Pause is handled before the timescale check so the toggle still works while time is
            // frozen.
            if (inputData.isPause)
            {
                MessageBus.InvokeToggleGamePause();
            }

            if (TimescaleController.CurrentTimescale == 0f)
                return;

            UpdateState(inputData);

            // Ultimate input is ignored for one frame after a draft closes or the game unpauses,
            // so the press that closes the menu does not also fire the ultimate.
            if (!isUltimateBlocked && inputData.isUltimate)
            {
                Ultimates.UltimateMessageBus.InvokeOnUltimateKeyPress();
            }
        }

        private void BlockUltimateWhenUnpausing(bool isPaused)
        {
            if (isPaused) // we only care when unpausing, not when pausing
                return;

            BlockUltimateForOneFrame();
        }

        private void BlockUltimateForOneFrame()
        {
            StartCoroutine(BlockUltimateForOneFrameCoroutine());
        }

        IEnumerator BlockUltimateForOneFrameCoroutine()
        {
            isUltimateBlocked = true;
            // Yielding null resumes on the next frame, so the block lasts one frame.
            yield return null;
            isUltimateBlocked = false;
        }

        #region Invulnerability Handling

        /// <summary>
        /// Invulnerability is counted in locks, and only the first lock starts the glow. Right
        /// after a revive, that first lock keeps the revive glow instead and clears the flag.
        /// </summary>
        public override void AddInvulnerable()
        {
            base.AddInvulnerable();

            // skip visual effect start when increasing lock number
            if (1 < invulnerableStepLock.LockNumber)
                return;

            // reset material when reviving
            if (!afterRevive)
            {
                materialSwapper.ActivateGlowEffect(invulnerabilityColor);
            }

            afterRevive = false;
        }

        public override void RemoveInvulnerable()
        {
            // Only releasing the last lock fades the glow.
            base.RemoveInvulnerable();

            // skip visual effect end when there is still a lock alive
            if (0 < invulnerableStepLock.LockNumber)
                return;

            materialSwapper.FadeOutGlowEffect(0.5f);
        }

        #endregion

        private void ReactToDamage(Vector3 position, float amount, bool isCritical, bool isPlayer)
        {
            if (!isPlayer)
                return;

            // Every player hit re-checks the low-HP effects and restarts the swiftness timer.
            // Tenacity runs before protection, so a killing hit is first turned into 1 HP and
            // protection then heals on top of that.
            ApplyAdrenalineEffect();
            ApplyRejuvenationEffect();
            ApplyHasteEffect();

            ResetSwiftnessCountdown();

            ApplyTenacityEffect();
            ApplyProtectionEffect(amount);
        }

        /// <summary>
        /// Heals can only switch the low-HP effects off, and each removal checks that HP is back
        /// above its threshold.
        /// </summary>
        private void ReactToHeal(Vector3 position, float amount)
        {
            RemoveAdrenalineEffect();
            RemoveRejuvenationEffect();
            RemoveHasteEffect();
        }

        private void ReactToRevive()
        {
            revivesLeft--;

            gameObject.SetActive(true);

            VfxMessageBus.InvokeSpawnVfx(transform.position, transform.rotation, rebootVfx);

            // A revive restores half of MaxHealth and grants 3 seconds of invulnerability.
            Heal(MaxHealth * 0.5f, ModifierType.Flat, false);
            effectInvoker.AddEffect(new InvulnerableDurationalEffect(3f));

            // Tells AddInvulnerable to keep the revive glow the next time the first lock is taken.
            afterRevive = true;
            materialSwapper.ActivateGlowEffect(reviveColor);
        }

        private void ReactToEnemyDeath()
        {
            if (!AdvancedModuleEffects.regenerationAbsorption)
            {
                return;
            }

            // Random.value lies in [0, 1], so an absorptionChance of 0.2 heals on about one kill
            // in five.
            if (UnityEngine.Random.value < AdvancedModuleEffects.absorptionChance)
            {
                Heal(AdvancedModuleEffects.absorptionAmount);
            }
        }

        private void ReactToGameOver(bool isWon)
        {
            // Invulnerability is applied on both win and loss, and the explosion only on loss.
            effectInvoker.AddEffect(new InvulnerablePermanentEffect());

            if (!isWon)
            {
                VfxMessageBus.InvokeSpawnPlayerDeathExplosion(transform.position, transform.rotation);
            }
        }

        #region Adrenaline Effect

        /// <summary>
        /// Whether the adrenaline effect is supposed to be active.
        /// </summary>
        private bool UseCooldownAdrenalineEffect => AdvancedModuleEffects.cooldownAdrenaline;

        /// <summary>
        /// Whether the player is below the specified minimum HP percentage for the cooldown adrenaline effect.
        /// </summary>
        private bool IsBelowAdrenalineMinHpPercentage => (Health.Value / MaxHealth) <= AdvancedModuleEffects.adrenalineMinHpPercentage;

        /// <summary>
        /// Modifier that reduces the cooldown by the value specified by the module for the adrenaline effect.
        /// </summary>
        private Modifier AdrenalineModifier
        {
            get
            {
                // create mod if not present yet
                if (adrenalineModifier == null)
                {
                    // Built once and cached so RemoveModifier receives the same instance
                    // AddModifier got; the module value is read only on first use. The other
                    // effect modifiers below follow the same pattern.
                    adrenalineModifier = new Modifier(AdvancedModuleEffects.adrenalineAdditionalCooldownReduction, ModifierType.Flat);
                }
                return adrenalineModifier;
            }
        }

        /// <summary>
        /// Checks if the requirements for the cooldown adrenaline effect are met and adds the respective cooldown reduction if so.
        /// </summary>
        public void ApplyAdrenalineEffect()
        {
            // The active flag stops the modifier stacking on repeated hits. HP is compared as a
            // fraction with an inclusive threshold: 30 of 100 HP is 0.3, which qualifies at 0.35.
            if (UseCooldownAdrenalineEffect && !adrenalineActive && IsBelowAdrenalineMinHpPercentage)
            {
                adrenalineActive = true;
                AddModifier(StatName.CooldownMultiplier, AdrenalineModifier);
            }
        }

        /// <summary>
        /// Removes the cooldown reduction if the adrenaline effect is no longer supposed to be active.
        /// </summary>
        private void RemoveAdrenalineEffect()
        {
            if (UseCooldownAdrenalineEffect && adrenalineActive && !IsBelowAdrenalineMinHpPercentage)
            {
                adrenalineActive = false;
                RemoveModifier(StatName.CooldownMultiplier, AdrenalineModifier);
            }
        }

        #endregion

        #region Rejuvenation Effect

        /// <summary>
        /// Whether the rejuvenation effect is supposed to be active.
        /// </summary>
        private bool UseRegenerationRejuvenationEffect => AdvancedModuleEffects.regenerationRejuventation;

        /// <summary>
        /// Whether the player is below the specified maximum HP percentage for the regeneration rejuvenation effect.
        /// </summary>
        private bool IsBelowRejuvenationMinHpPercentage => (Health.Value / MaxHealth) <= AdvancedModuleEffects.rejuvenationMinHpPercentage;

        /// <summary>
        /// Modifier that increases the regeneration by the value specified by the module for the rejuvenation effect.
        /// </summary>
        private Modifier RejuvenationModifier
        {
            get
            {
                // create mod if not present yet
                if (rejuvenationModifier == null)
                {
                    rejuvenationModifier = new Modifier(AdvancedModuleEffects.rejuvenationAdditionalHealing, ModifierType.Flat);
                }
                return rejuvenationModifier;
            }
        }

        /// <summary>
        /// Checks if the requirements for the regeneration rejuvenation effect are met and adds the respective healing increase if so.
        /// </summary>
        public void ApplyRejuvenationEffect()
        {
            if (UseRegenerationRejuvenationEffect && !rejuvenationActive && IsBelowRejuvenationMinHpPercentage)
            {
                rejuvenationActive = true;
                AddModifier(StatName.Regeneration, RejuvenationModifier);
            }
        }

        /// <summary>
        /// Removes the healing increase if the rejuvenation effect is no longer supposed to be active.
        /// </summary>
        private void RemoveRejuvenationEffect()
        {
            if (UseRegenerationRejuvenationEffect && rejuvenationActive && !IsBelowRejuvenationMinHpPercentage)
            {
                rejuvenationActive = false;
                RemoveModifier(StatName.Regeneration, RejuvenationModifier);
            }
        }

        #endregion

        #region Haste Effect

        /// <summary>
        /// Whether the haste effect is supposed to be active.
        /// </summary>
        private bool UseMovementSpeedHasteEffect => AdvancedModuleEffects.movementSpeedHaste;

        /// <summary>
        /// Whether the player is below the specified maximum HP percentage for the haste effect.
        /// </summary>
        private bool IsBelowHasteMinHpPercentage => (Health.Value / MaxHealth) <= AdvancedModuleEffects.hasteMinHpPercentage;

        /// <summary>
        /// Modifier that increases the movement speed by the value specified by the module for the haste effect.
        /// </summary>
        private Modifier HasteModifier
        {
            get
            {
                // create mod if not present yet
                if (hasteModifier == null)
                {
                    hasteModifier = new Modifier(AdvancedModuleEffects.hasteAdditionalMovementSpeed, ModifierType.Flat);
                }
                return hasteModifier;
            }
        }

        /// <summary>
        /// Checks if the requirements for the haste effect are met and adds the respective speed increase if so.
        /// </summary>
        public void ApplyHasteEffect()
        {
            if (UseMovementSpeedHasteEffect && !hasteActive && IsBelowHasteMinHpPercentage)
            {
                hasteActive = true;
                AddModifier(StatName.MovementSpeedMultiplier, HasteModifier);
            }
        }

        /// <summary>
        /// Removes the speed increase if the haste effect is no longer supposed to be active.
        /// </summary>
        private void RemoveHasteEffect()
        {
            if (UseMovementSpeedHasteEffect && hasteActive && !IsBelowHasteMinHpPercentage)
            {
                hasteActive = false;
                RemoveModifier(StatName.MovementSpeedMultiplier, HasteModifier);
            }
        }

        #endregion

        #region Swiftness Effect

        private bool UseMovementSpeedSwiftnessEffect => AdvancedModuleEffects.movementSpeedSwiftness;

        /// <summary>
        /// Modifier that increases the movement speed by the value specified by the module for the swiftness effect.
        /// </summary>
        private Modifier SwiftnessModifier
        {
            get
            {
                // create mod if not present yet
                if (swiftnessModifier == null)
                {
                    swiftnessModifier = new Modifier(AdvancedModuleEffects.swiftnessAdditionalMovementSpeed, ModifierType.Flat);
                }
                return swiftnessModifier;
            }
        }

        /// <summary>
        /// Removes swiftness and starts the countdown for it if supposed to be active.
        /// </summary>
        public void ResetSwiftnessCountdown()
        {
            // stop swiftness countdown if it has started and reset variable
            if (swiftnessCoroutine != null)
            {
                // Any hit cancels a pending countdown and removes active swiftness. Since only
                // this method starts the countdown, swiftness is never granted before the first
                // hit.
                StopCoroutine(swiftnessCoroutine);
                swiftnessCoroutine = null;
            }

            // reset modifier if swiftness was currently active
            if (UseMovementSpeedSwiftnessEffect && swiftnessActive)
            {
                swiftnessActive = false;
                RemoveModifier(StatName.MovementSpeedMultiplier, SwiftnessModifier);
            }

            // start countdown again
            swiftnessCoroutine = StartCoroutine(SwiftnessCountdown());
        }

        /// <summary>
        /// waits for the given duration and then starts swiftness if supposed to be active.
        /// </summary>
        private IEnumerator SwiftnessCountdown()
        {
            // wait before activating swiftness
            yield return new WaitForSeconds(AdvancedModuleEffects.swiftnessMinNoDamageTime);

            // activate swiftness if supposed to be active
            AddSwiftnessModifier();

            // set coroutine back to null as it is done execution
            swiftnessCoroutine = null;
        }

        /// <summary>
        /// Adds the speed increase modifier if swiftness is supposed to be active.
        /// </summary>
        private void AddSwiftnessModifier()
        {
            // The module flag is checked when the wait ends, not when the countdown starts.
            if (UseMovementSpeedSwiftnessEffect && !swiftnessActive)
            {
                swiftnessActive = true;
                AddModifier(StatName.MovementSpeedMultiplier, SwiftnessModifier);
            }
        }

        #endregion

        #region Tenacity Effect

        public bool UseMaxHealthTenacityEffect => AdvancedModuleEffects.maxHealthTenacity;

        /// <summary>
        /// Applies the tenacity effect after death when it's not on cooldown.
        /// </summary>
        private void ApplyTenacityEffect()
        {
            // Acts only when the hit left the player dead and tenacity is off cooldown; the
            // callback passed to ModuleCooldownEffect clears the flag again.
            if (UseMaxHealthTenacityEffect && !isTenacityOnCooldown && IsDead)
            {
                // survive with one hp
                Health.Value = 1;
                isTenacityOnCooldown = true;

                // invulnerability
                effectInvoker.AddEffect(new InvulnerableDurationalEffect(AdvancedModuleEffects.tenacityInvulnerabilityDuration));

                // set max health cooldown to ready after duration
                effectInvoker.AddEffect(new ModuleCooldownEffect(abilityController.moduleAbilities.Where(x => x.name == "ModuleAbility_MaxHealth").FirstOrDefault(),
                    () => isTenacityOnCooldown = false, AdvancedModuleEffects.tenacityCooldownDuration));

                MessageBus.InvokeOnTenacious(transform.position);
            }
        }


        #endregion

        #region Protection Effect

        private float ProtectionValue
        {
            get { return protectionValue; }
            set
            {
                protectionValue = value;
                // Every assignment broadcasts the fill ratio; 15 of a maximum of 20 sends 0.75.
                MessageBus.InvokeOnProtectionValueChange(protectionValue / MaxProtectionValue);
            }
        }

        /// <summary>
        /// The maximum hp to protect.
        /// </summary>
        private float MaxProtectionValue => MaxHealth * AdvancedModuleEffects.protectionHpPercentage;

        private bool UseMaxHealthProtection => AdvancedModuleEffects.maxHealthProtection;

        /// <summary>
        /// Resets value for protection effect and invokes update event.
        /// </summary>
        public void ResetProtectionToFullValue()
        {
            ProtectionValue = MaxProtectionValue;
        }

        /// <summary>
        /// Counts down the current protection value and heals the player if the value is higher than the given damage.
        /// </summary>
        /// <param name="damageAmount">Damage that was taken.</param>
        private void ApplyProtectionEffect(float damageAmount)
        {
            if (!UseMaxHealthProtection)
            {
                return;
            }

            // Each hit restarts the no-damage wait and cancels any recharge in progress. It heals
            // back min(damage, protection) and drains the protection by the damage. With
            // protection 20, a hit of 30 heals 20 and leaves 0; a hit of 5 heals 5 and leaves 15.
            ResetProtectionCountdown();

            // apply healing
            Health.Value += Mathf.Min(damageAmount, ProtectionValue);

            // count down protection
            ProtectionValue = Mathf.Max(0, ProtectionValue - damageAmount);
        }

        private void ResetProtectionCountdown()
        {
            // stop protection recharge if present
            if (protectionRechargeCoroutine != null)
            {
                // Nulled so a later reset does not try to stop a finished recharge; the countdown
                // reference is overwritten just below instead.
                StopCoroutine(protectionRechargeCoroutine);
                protectionRechargeCoroutine = null;
            }

            // stop countdown again if already started
            if (protectionCountdownCoroutine != null)
            {
                StopCoroutine(protectionCountdownCoroutine);
            }

            // start countdown again
            protectionCountdownCoroutine = StartCoroutine(ProtectionCountdown());
        }

        /// <summary>
        /// Clears its own reference before handing over to the recharge, so a reset during the
        /// recharge stops only the recharge.
        /// </summary>
        private IEnumerator ProtectionCountdown()
        {
            // wait for duration
            yield return new WaitForSeconds(AdvancedModuleEffects.protectionRegenerationMinNoDamageTime);

            // clear coroutine from wait
            protectionCountdownCoroutine = null;

            // starts recharging coroutine
            protectionRechargeCoroutine = StartCoroutine(ProtectionRecharge());
        }

        private IEnumerator ProtectionRecharge()
        {
            // Lerps from the value at the start to the maximum over protectionRechargeDuration;
            // from 5 to 20 over 2 s gives 12.5 after 1 s. Lerp clamps t, and with a duration of 0
            // the loop is skipped and the final reset fills the value at once.
            float rechargeTimer = 0;
            float rechargeTime = AdvancedModuleEffects.protectionRechargeDuration;

            float currentProtection = ProtectionValue;
            // Captured once, so a MaxHealth change during the recharge is only picked up by the
            // final reset.
            float maxProtection = MaxHealth * AdvancedModuleEffects.protectionHpPercentage;

            while (rechargeTimer < rechargeTime)
            {
                yield return null;

                // update timer
                rechargeTimer += Time.deltaTime;

                // update protection value
                ProtectionValue = Mathf.Lerp(currentProtection, maxProtection, rechargeTimer / rechargeTime);
            }

            // clear coroutine reference
            protectionRechargeCoroutine = null;

            // reset to ensure full charge
            ResetProtectionToFullValue();
        }

        #endregion

        #region State Machine

        protected override void EnterState(PawnState state)
        {
            return;
        }

        private void UpdateState(InputController.InputData inputData)
        {
            // Input is ignored while knocked back, and the state stays unchanged.
            if (IsKnockedBack)
                return;


            switch (currentState)
            {
                case PawnState.Idle:
                {
                    if (inputData.isTouchDown)
                        SetState(PawnState.Moving);

                    break;
                }

                case PawnState.Moving:
                {
                    if (inputData.isTouchUp)
                    {
                        SetState(PawnState.Idle);
                        // A zero move on release stops movement at once.
                        movement.Move(new Vector2());
                    }

                    else if (!IsMovementBlocked)
                        movement.Move(inputData.direction);

                    break;
                }

                // Attacking and Dead ignore input; any other value throws, so new PawnState values
                // need a case here.
                case PawnState.Attacking:
                case PawnState.Dead:
                {
                    break;
                }

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        protected override void ExitState()
        {
            return;
        }

        protected override void SetAnimation(PawnState stateToAnimate)
        {
            // The player always animates with the melee weapon mode.
            AnimationSetter.SetAnimation(animator, stateToAnimate, PawnCombat.WeaponMode.Melee);
        }

        #endregion
    }
}
