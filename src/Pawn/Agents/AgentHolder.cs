/*
 * Holds the roster of agent assets and links each of the ten named agent slots to its own saved
 * unlock flag in PlayerPreferences. LoadAgentUnlockStatus copies those flags onto the assets'
 * runtime isUnlocked field. UnlockAgent sets that field, saves the matching flag and, for every
 * slot except soldier, raises a tracking event first. AgentMessageBus is a static relay: selecting
 * an agent stores its id in preferences and in a static field before notifying listeners, while
 * the unlock event only forwards the agent.
 */
using System.Collections.Generic;
using Core.Loading;
using UnityEngine;

namespace Pawn.Agents
{
    [CreateAssetMenu(menuName = "Pellevia/Stats/AgentHolder", fileName = "AgentHolder")]
    public class AgentHolder : ScriptableObject
    {
        [SerializeField] public List<Agent> agents = new List<Agent>();
        
        [Space]
        [SerializeField] public List<Agent> testAgents = new List<Agent>();
        
        /// <summary>
        /// UnlockAgent matches each slot by reference, so the asset assigned to a slot decides
        /// which preference flag an unlock writes.
        /// </summary>
        [Space]
        [SerializeField] public Agent soldier;
        [SerializeField] public Agent engineer;
        [SerializeField] public Agent gunner;
        [SerializeField] public Agent sniper;
        [SerializeField] public Agent gunfighter;
        [SerializeField] public Agent mechanic;
        [SerializeField] public Agent technician;
        [SerializeField] public Agent commander;
        [SerializeField] public Agent artillery;
        [SerializeField] public Agent guard;
        

        /// <summary>
        /// Only the ten named slots are updated. Every slot must be assigned, because a null slot
        /// throws when its field is set.
        /// </summary>
        public void LoadAgentUnlockStatus()
        {
            soldier.isUnlocked = PlayerPreferences.isAgentUnlockedSoldier;
            engineer.isUnlocked = PlayerPreferences.isAgentUnlockedEngineer;
            gunner.isUnlocked = PlayerPreferences.isAgentUnlockedGunner;
            sniper.isUnlocked = PlayerPreferences.isAgentUnlockedSniper;
            gunfighter.isUnlocked = PlayerPreferences.isAgentUnlockedGunfighter;
            mechanic.isUnlocked = PlayerPreferences.isAgentUnlockedMechanic;
            technician.isUnlocked = PlayerPreferences.isAgentUnlockedTechnician;
            commander.isUnlocked = PlayerPreferences.isAgentUnlockedCommander;
            artillery.isUnlocked = PlayerPreferences.isAgentUnlockedArtillery;
            guard.isUnlocked = PlayerPreferences.isAgentUnlockedGuard;
        }

        public void UnlockAgent(Agent agent)
        {
            // The in-memory flag is set for any agent passed in. If the agent matches none of the
            // slots, nothing is written to preferences. A null agent throws here.
            agent.isUnlocked = true;

            // The soldier branch saves its flag without a tracking event.
            if (agent == soldier)
                PlayerPreferences.isAgentUnlockedSoldier = true;
            else if (agent == engineer)
            {
                Tracking.TrackingMessageBus.InvokeUnlockAgentEngineer();
                PlayerPreferences.isAgentUnlockedEngineer = true;
            }
            else if (agent == gunner)
            {
                Tracking.TrackingMessageBus.InvokeUnlockAgentGunner();
                PlayerPreferences.isAgentUnlockedGunner = true;
            }
            else if (agent == sniper)
            {
                Tracking.TrackingMessageBus.InvokeUnlockAgentSniper();
                PlayerPreferences.isAgentUnlockedSniper = true;
            }
            else if (agent == gunfighter)
            {
                Tracking.TrackingMessageBus.InvokeUnlockAgentGunfighter();
                PlayerPreferences.isAgentUnlockedGunfighter = true;
            }
            else if (agent == mechanic)
            {
                Tracking.TrackingMessageBus.InvokeUnlockAgentMechanic();
                PlayerPreferences.isAgentUnlockedMechanic = true;
            }
            else if (agent == technician)
            {
                Tracking.TrackingMessageBus.InvokeUnlockAgentTechnician();
                PlayerPreferences.isAgentUnlockedTechnician = true;
            }
            else if (agent == commander)
            {
                Tracking.TrackingMessageBus.InvokeUnlockAgentCommander();
                PlayerPreferences.isAgentUnlockedCommander = true;
            }
            else if (agent == artillery)
            {
                Tracking.TrackingMessageBus.InvokeUnlockAgentArtillery();
                PlayerPreferences.isAgentUnlockedArtillery = true;
            }
            else if(agent == guard)
            {
                Tracking.TrackingMessageBus.InvokeUnlockAgentGuard();
                PlayerPreferences.isAgentUnlockedGuard = true;
            }
        }
    }

    public static class AgentMessageBus
    {
        public static event System.Action<Agent> OnSelectAgent;
        /// <summary>
        /// Holds the last agent passed to InvokeOnSelectAgent and stays null until the first
        /// selection.
        /// </summary>
        public static Agent selectedAgent;

        /// <summary>
        /// Saves the agent's id as the current choice and updates selectedAgent before raising the
        /// event, so handlers already see the new selection. A null agent throws before anything
        /// changes.
        /// </summary>
        public static void InvokeOnSelectAgent(Agent agent)
        {
            PlayerPreferences.currentAgent = agent.id;
            selectedAgent = agent;
            OnSelectAgent?.Invoke(agent);
        }

        public static event System.Action<Agent> OnUnlockAgent;

        /// <summary>
        /// Only raises the event. It does not change isUnlocked or any preference; that is done by
        /// AgentHolder.UnlockAgent.
        /// </summary>
        public static void InvokeOnUnlockAgent(Agent agent)
        {
            OnUnlockAgent?.Invoke(agent);
        }
    }
}
