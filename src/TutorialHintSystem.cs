using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The tutorial: a chain of steps in a fixed order. A started step shows its hint window (prefab
/// Resources "Prefabs/UI/HintWindows/" + step id) until its action completes it, and then the
/// next unfinished step starts. A step may be done before its turn; the chain then passes over
/// it. Three hints (strong attack, throw, domesticate) stand outside the chain and are started by
/// the situation they explain. Which steps are done is saved with the player.
/// </summary>
public class TutorialHintSystem
{
    public class Step
    {
        private readonly TutorialHintSystem m_System;
        private readonly bool m_HasWindow;
        // Skill the player gets with this step, e.g. building from grabbing the shelter.
        private readonly string m_SkillId;
        private HintWindow m_Hint;

        public string Id { get; private set; }
        public bool IsComplete { get; internal set; }

        public Step(TutorialHintSystem system, string id, bool hasWindow, string skillId)
        {
            m_System = system;
            Id = id;
            m_HasWindow = hasWindow;
            m_SkillId = skillId;
        }

        /// <summary>
        /// A step without a window is done as soon as it starts.
        /// </summary>
        public void Start()
        {
            if (IsComplete || m_Hint != null)
            {
                return;
            }
            if (!m_HasWindow)
            {
                Complete();
                return;
            }
            m_Hint = new HintWindow(Id, Id, Vector2.zero, HintAnchor);
            m_Hint.Show();
        }

        public void Complete()
        {
            if (IsComplete)
            {
                return;
            }
            IsComplete = true;
            if (m_Hint != null)
            {
                m_Hint.Hide();
                m_Hint = null;
            }
            if (m_SkillId != null && Player.local != null && !Player.local.HasSkill(m_SkillId))
            {
                Player.local.AddSkill(m_SkillId);
            }
            m_System.StepCompleted(this);
        }
    }

    private static readonly Vector2 HintAnchor = new Vector2(0.5f, 0.5f);

    private static TutorialHintSystem s_Instance;

    public static TutorialHintSystem Instance
    {
        get
        {
            if (s_Instance == null)
            {
                Init();
            }
            return s_Instance;
        }
    }

    /// <summary>
    /// Starts over with no step done; run when the databases load.
    /// </summary>
    public static void Init()
    {
        s_Instance = new TutorialHintSystem();
    }

    private readonly Dictionary<string, Step> m_Steps = new Dictionary<string, Step>();
    private readonly List<Step> m_Chain = new List<Step>();
    private bool m_Running;

    // The chain, in order. FirstStep only marks that the tutorial was started (or skipped).
    public Step FirstStep { get; private set; }
    public Step HowToMoveStep { get; private set; }
    public Step RotateCameraStep { get; private set; }
    public Step GrabShelterStep { get; private set; }
    public Step OpenBuildMenuStep { get; private set; }
    public Step ClickShelterStep { get; private set; }
    public Step BuildShelterStep { get; private set; }
    public Step BuildWorkshopStep { get; private set; }
    public Step CraftStickStep { get; private set; }
    public Step CraftStoneAxeStep { get; private set; }
    public Step PickUpMapStep { get; private set; }
    public Step OpenMapStep { get; private set; }
    public Step PackupBuildingsStep { get; private set; }
    public Step FindHomeStep { get; private set; }
    public Step EnergyBarStep { get; private set; }
    public Step LearnSprintStep { get; private set; }
    public Step UseSprintStep { get; private set; }

    public Step StrongAttackHint { get; private set; }
    public Step ThrowHint { get; private set; }
    public Step DomesticateHint { get; private set; }

    private TutorialHintSystem()
    {
        FirstStep = AddStep("FirstStep", true, false);
        HowToMoveStep = AddStep("HowToMoveStep", true);
        RotateCameraStep = AddStep("RotateCameraStep", true);
        GrabShelterStep = AddStep("GrabShelterStep", true, true, "Build");
        OpenBuildMenuStep = AddStep("OpenBuildMenuStep", true);
        ClickShelterStep = AddStep("ClickShelterStep", true);
        BuildShelterStep = AddStep("BuildShelterStep", true);
        BuildWorkshopStep = AddStep("BuildWorkshopStep", true);
        CraftStickStep = AddStep("CraftStickStep", true);
        CraftStoneAxeStep = AddStep("CraftStoneAxeStep", true);
        PickUpMapStep = AddStep("PickUpMapStep", true, true, "Map");
        OpenMapStep = AddStep("OpenMapStep", true);
        PackupBuildingsStep = AddStep("PackupBuildingsStep", true);
        FindHomeStep = AddStep("FindHomeStep", true);
        EnergyBarStep = AddStep("EnergyBarStep", true);
        LearnSprintStep = AddStep("LearnSprintStep", true);
        UseSprintStep = AddStep("UseSprintStep", true);

        StrongAttackHint = AddStep("StrongAttackHint", false);
        ThrowHint = AddStep("ThrowHint", false);
        DomesticateHint = AddStep("DomesticateHint", false);
    }

    private Step AddStep(string id, bool inChain, bool hasWindow = true, string skillId = null)
    {
        Step step = new Step(this, id, hasWindow, skillId);
        m_Steps.Add(id, step);
        if (inChain)
        {
            m_Chain.Add(step);
        }
        return step;
    }

    public Step GetStep(string id)
    {
        Step step;
        m_Steps.TryGetValue(id, out step);
        return step;
    }

    /// <summary>
    /// Starts the tutorial, or goes on with it after loading: the first unfinished step starts.
    /// </summary>
    public void StartTutorial()
    {
        m_Running = true;
        StartNext();
    }

    /// <summary>
    /// Every step and hint is done at once, with its hint closed; nothing more is shown.
    /// </summary>
    public void SkipTutorial()
    {
        m_Running = false;
        foreach (Step step in m_Steps.Values)
        {
            step.Complete();
        }
    }

    private void StartNext()
    {
        foreach (Step step in m_Chain)
        {
            if (!step.IsComplete)
            {
                step.Start();
                return;
            }
        }
    }

    private void StepCompleted(Step step)
    {
        int index = m_Chain.IndexOf(step);
        if (index >= 0 && m_Running)
        {
            MainAnalytic.TutorialStepComplete(index);
            StartNext();
        }
    }

    /// <summary>
    /// Step count, then each step's id and whether it is done.
    /// </summary>
    public void Serialize(BinaryWriter writer)
    {
        writer.Write(m_Steps.Count);
        foreach (Step step in m_Steps.Values)
        {
            writer.Write(step.Id);
            writer.Write(step.IsComplete);
        }
    }

    /// <summary>
    /// Ids this version does not know are skipped.
    /// </summary>
    public void Deserialize(BinaryReader reader, Save.FormatVersion formatVersion)
    {
        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            string id = reader.ReadString();
            bool complete = reader.ReadBoolean();
            Step step = GetStep(id);
            if (step != null)
            {
                step.IsComplete = complete;
            }
        }
    }
}
