/*
 * Drives the sentinel cut scene as a Terminal. Start hides every character model and the sentinel
 * meshes. StartCutScene, given a player id, stops the music, blocks battle music, plays a boom and
 * triggers the matching character's animation. Each of the other public methods plays the sounds
 * and particles of one beat; nothing in this class calls them, so their order comes from the
 * caller. DestroyBridge hides the bridge, enables the wall collider and opens a half-second window
 * on the sentinel's attack collider. HideSentinel sets the terminal to NonActive and performs it,
 * and ActivateNonActive hides the sentinel and its effects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CutScene : Terminal
{
    [Header("this")]
    public Collider wall;
    public BridgeBuilder bridge;

    [Header("Characters")]
    public GameObject william;
    public GameObject anna;
    public GameObject chang;
    public GameObject vivian;
    public GameObject cole;
    public GameObject robin;
    public GameObject oliver;
    public GameObject jeffrey;

    [Header("Sentinel")]
    public GameObject sentinel;
    public Collider sentinelAttackCollider;
    public GameObject sentinelScream;
    public GameObject sentinelLeave1;
    public GameObject sentinelLeave2;
    public GameObject sentinelMove;
    public GameObject bridgePunchSound;
    public ParticleSystem boomParticles;
   
    /// <summary>
    /// Sentinel meshes, hidden in Start and ActivateNonActive and shown by ShowSentinel.
    /// </summary>
    public SkinnedMeshRenderer[] mesh;
    public ParticleSystem[] meshParts;
    public ParticleSystem electricParts;

    [Header("Effects")]
    public ParticleSystem fog;
    public Animator fogAnim;
    public ParticleSystem sentinelLeave;
    public ParticleSystem firstPunchParticles;
    public ParticleSystem secondPunchParticles;
    public ParticleSystem thirdPunchParticles;
    public ParticleSystem electicityTower;
    public ParticleSystem electicityCable1;
    public ParticleSystem electicityCable2;
    public ParticleSystem electicityTransformator;

    [Header("Sounds")]
    public GameObject firstPunchSound;
    public GameObject secondPunchSound;
    public GameObject thirdPunchSound;
    public GameObject towerSound;
    public GameObject transformatorSound;

    /// <summary>
    /// Added in Start. Only its GameObject-taking overloads are used here, so every clip plays from
    /// the AudioSource of the object passed in.
    /// </summary>
    private Sound sound;
    private Animator animator;

    public override void Start()
    {
        base.Start();

        sentinelAttackCollider.enabled = false;
        // No Init call is made, which is fine because the SoundType overloads that need an id are
        // never used here.
        sound = this.gameObject.AddComponent<Sound>();

        // The cut scene's own Animator, triggered by StartSentinelActions and ActivateNonActive.
        animator = GetComponent<Animator>();

        william.SetActive(false);
        anna.SetActive(false);
        chang.SetActive(false);
        vivian.SetActive(false);
        cole.SetActive(false);
        robin.SetActive(false);
        oliver.SetActive(false);
        jeffrey.SetActive(false);

        foreach (SkinnedMeshRenderer meshRenderer in mesh)
        {
            meshRenderer.enabled = false;
        }

        foreach (ParticleSystem particleSystem in meshParts)
        {
            particleSystem.Stop();
        }

        wall.enabled = false;
    }

    /// <summary>
    /// An id that matches none of the eight names activates no character. The music stop, the Block
    /// flag and the boom still happen.
    /// </summary>
    public void StartCutScene(string player)
    {
        BackgroundMusic.Instance.StopMusic(false);
        // Keeps BackgroundSound.PlayBattle from starting battle music during the cut scene.
        BackgroundSound.instance.Block = true;
        BackgroundSound.instance.PlaySound("Boom");

        switch (player)
        {
            case "William":
                PlayerSuicide(william);
                break;
            case "Anna":
                PlayerSuicide(anna);
                break;
            case "Chang":
                PlayerSuicide(chang);
                break;
            case "Vivian":
                PlayerSuicide(vivian);
                break;
            case "Cole":
                PlayerSuicide(cole);
                break;
            case "Robin":
                PlayerSuicide(robin);
                break;
            case "Oliver":
                PlayerSuicide(oliver);
                break;
            case "Jeffrey":
                PlayerSuicide(jeffrey);
                break;
        }
    }

    /// <summary>
    /// Enables the character object and fires its Activate trigger. The object must carry an
    /// Animator, or this throws.
    /// </summary>
    private void PlayerSuicide(GameObject player)
    {
        player.SetActive(true);

        Animator animator = player.GetComponent<Animator>();
        animator.SetTrigger("Activate");
    }

    public void StartSentinelActions()
    {
        animator.SetTrigger("Activate");
    }

    public override void ActivateNonActive()
    {
        // Clears any pending Activate so it cannot fire after Destroyed.
        animator.ResetTrigger("Activate");
        animator.SetTrigger("Destroyed");

        sentinel.SetActive(false);

        foreach(SkinnedMeshRenderer meshRenderer in mesh)
        {
            meshRenderer.enabled = false;
        }

        foreach (ParticleSystem particleSystem in meshParts)
        {
            // Stop(true) also stops each particle system's children.
            particleSystem.Stop(true);
        }
        sentinelLeave.Stop(true);

        fog.gameObject.SetActive(false);
    }

    public void ShowSentinel()
    {
        foreach (SkinnedMeshRenderer meshRenderer in mesh)
        {
            meshRenderer.enabled = true;
        }

        foreach (ParticleSystem particleSystem in meshParts)
        {
            particleSystem.Play();
        }
    }

    public void SentinelAwake()
    {
        // The last argument becomes the AudioSource maxDistance; with linear rolloff the sound
        // fades to silence at 35 units.
        sound.Play(sentinel, "SentinelAwake", 35);
        BackgroundMusic.Instance.PlayEndingMusic("CutSceneMusic");
    }

    public void SentinelStart()
    {
        fogAnim.SetTrigger("FogMove");
        sound.Play(sentinelMove, "SentinelMove", 35);
    }

    public void FirstPunch()
    {
        sound.Play(firstPunchSound, "FirstPunch", 35);
        firstPunchParticles.Play(true);
    }

    public void SecondPunch()
    {
        sound.Play(secondPunchSound, "SecondPunch", 35);
        secondPunchParticles.Play(true);
    }

    public void ThirdPunch()
    {
        sound.Play(thirdPunchSound, "ThirdPunch", 35);
        thirdPunchParticles.Play(true);
    }

    public void SentinelStartPunch()
    {
        sound.Play(sentinel, "SentinelPunch", 35);
    }

    public void TowerElectricity()
    {

        electicityCable1.Play(true);
        electicityCable2.Play(true);
        electicityTower.Play(true);
        electicityTransformator.Play(true);

    }

    public void DestroyBridge()
    {
        // The camera object must carry a CameraShake component, otherwise this throws.
        CameraShake shake = CameraMovement.instance.gameObject.GetComponent<CameraShake>();

        shake.Enable(1f, 2f);
        sound.Play(bridgePunchSound, "SentinelBoom", 35);
        boomParticles.Play();
        // towerSound has a single AudioSource that several beats reuse, so each new clip cuts off
        // the one before it.
        sound.Play(towerSound, "TowerFall", 45);
       
        // The attack collider is enabled for 0.5 seconds. In the same frame the wall starts
        // blocking and the bridge object is hidden.
        StartCoroutine(SentinelDamage());
        wall.enabled = true;
        bridge.gameObject.SetActive(false);

        // TowerFallOnBridge stops exactly these three loops. Cable1 gets particles but no loop.
        sound.Loop(electicityTower.gameObject, "ElectricPattern", 35);
        sound.Loop(electicityCable2.gameObject, "ElectricPattern", 35);
        sound.Loop(electicityTransformator.gameObject, "ElectricPattern", 35);

    }

    public void SentinelScream()
    {
        sound.Play(sentinelScream, "SentinelScream", 35);
    }

    public void TowerFallOnSentinel()
    {
        electricParts.Play(true);
        // Reassigning the clip restarts towerSound's source, cutting off any earlier tower clip
        // still playing.
        sound.Play(towerSound, "TowerFallOnSentinel", 45);
        sentinelLeave.Play(true);

        sound.Play(sentinelLeave.gameObject, "SentinelBoomAppearance", 35);
        sound.Play(electricParts.gameObject, "ElectricDischarge", 35);

    }

    public void TowerPushing()
    {
        sound.Play(towerSound, "TowerPushing", 45);
        sound.Play(sentinel, "TowerPushingSentinel", 35);
    }

    public void TowerFallOnBridge()
    {
        sound.Play(towerSound, "TowerFallOnBridge", 45);
        // Stop(true) on each system also halts its child emitters. Stopping the sounds on the same
        // three objects ends the ElectricPattern loops started in DestroyBridge.
        electicityCable1.Stop(true);
        electicityCable2.Stop(true);
        electicityTower.Stop(true);
        electicityTransformator.Stop(true);
        electricParts.Stop(true);

        sound.Stop(electicityTower.gameObject);
        sound.Stop(electicityCable2.gameObject);
        sound.Stop(electicityTransformator.gameObject);
    }

    public void SentinelLeave()
    {
        sound.Play(sentinelLeave1, "SentinelLeave1", 35);
        sound.Play(sentinelLeave2, "SentinelLeave2", 35);
    }

    public void HideSentinel()
    {
        State = TerminalState.NonActive;
        Perform(true);
    }

    /// <summary>
    /// Disabling the collider again after the wait limits hits to that half-second window.
    /// </summary>
    private IEnumerator SentinelDamage()
    {
        sentinelAttackCollider.enabled = true;

        yield return YieldContainer.Get(.5f);

        sentinelAttackCollider.enabled = false;
    }
}
