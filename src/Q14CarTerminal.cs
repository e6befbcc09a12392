/*
 * Runs the quest car in three stages: fuelling it through Use or the error path, letting the
 * player assemble it in a car window, and then a timed ride that pins the player to the car while
 * the camera follows it. Use parks the player on the terminal and saves lastPosition, and
 * CloseWindow undoes that if the window closes while isReady is false. SetCameraToCarEtc starts
 * the ride and GetControlsBack ends it, restoring controls, fog, camera settings and music. The
 * god-mode toggle at each end is paired.
 */
using UnityEngine;
using System.Collections;

public class Q14CarTerminal : Terminal {

    public Transform SecondJeep;
    public Transform destination;
    public Light[] lights;

    public bool isReady;

    public override void Start()
    {
        base.Start();
    }
    public override void ActivateBroken()
    {
        // The Broken state starts the parent animator and turns the lights on. Setting layer 0
        // moves the object to Unity's Default layer.
        GetComponentInParent<Animator>().SetTrigger("Start");
        foreach (Light light in lights)
        {
            light.gameObject.SetActive(true);
        }
       
        gameObject.layer = 0;
    }
    public void SetCameraToCarEtc()
    {

        m_Player.ToggleGodeMode();
        MindSystem.Think("S14TheCarStart", m_Player, true);
        BackgroundMusic.Instance.StopMusic();

        // The far clip is widened to 3000 for the ride; GetControlsBack sets it to 80 at the end.
        CameraMovement.instance.GetComponent<Camera>().farClipPlane = 3000;
        CameraMovement.instance.targetNotPlayer = true;
        CameraMovement.instance.targetTransform = gameObject.transform;

        
        Singleton<QuestSystem>.GetInstance().NotifyEvent(TaskDependency.DependencyType.QuestEvent, "S14RideTheCar");
        StartCoroutine(GetControlsBack());
    }

    public override bool Use(Player sender)
    {
        if (CanBeUsedBy(sender))
        {
            m_Player = sender;

            // Only an Active car opens the assemble window. Any other state runs Perform and then
            // checks whether fuel task S14Task2-3 is done.
            if (State == TerminalState.Active)
            {
                m_Player.control.enabled = false;

                // CloseWindow uses lastPosition to return the player to where they stood.
                lastPosition = m_Player.transform.position;
                m_Player.transform.position = gameObject.transform.position;
                m_Player.control.animator.enabled = false;
                m_Player.SetInBuilding(0, true);

                // The handler is removed in CloseWindow, and only on the assemble path while
                // isReady is false.
                GUICanvasSoul.Instance.closeWindowEvent += this.CloseWindow;
                WorldSync.AssemblePlayer(true);
                GUICanvasSoul.Instance.InstAssembleWindowCar(this);

                

                return true;
            }
            Perform();
            if (Singleton<QuestSystem>.GetInstance().IsTaskCompleted("S14Car", "S14Task2-3"))
            {
                State = TerminalState.Active;
                Singleton<QuestSystem>.GetInstance().NotifyEvent(TaskDependency.DependencyType.QuestEvent, "S14FuelTheCar");
            }
            else
            {
                TextBubbles("Dialog:S14Car:GasolineTankInfo");
            }
        }
        // Every path except opening the window returns false, including the call in which the car
        // becomes Active.
        return false;
    }

    protected override void ActivateActive()
    {
        
    }

    public override void ActivateError()
    {
        if (Singleton<QuestSystem>.GetInstance().IsTaskCompleted("S14Car", "S14Task2-3"))
        {
            State = TerminalState.Active;
			Singleton<QuestSystem>.GetInstance().NotifyEvent (TaskDependency.DependencyType.QuestEvent, "S14FuelTheCar");
            // Same fuel check as in Use, but the terminal's AudioSource also plays when the car
            // becomes Active.
            GetComponent<AudioSource>().Play();
        }
        else
        {
            TextBubbles("Dialog:S14Car:GasolineTankInfo");
        }
    }
    public override void ActivateNonActive()
    {
        GetComponentInParent<Animator>().SetTrigger("Stop");

        foreach (Light light in lights)
        {
            light.gameObject.SetActive(false);
        }
    }

    void CloseWindow(string id)
    {
        // Acts only on the assemble window and only while isReady is false. In that case it
        // reverses every change Use made to the player and resets both WorldSync flags.
        if (id == "assemble" && !isReady)
        {
            GUICanvasSoul.Instance.closeWindowEvent -= this.CloseWindow;
            m_Player.control.enabled = true;
            m_Player.transform.position = lastPosition;
            m_Player.control.animator.enabled = true;
            m_Player.SetInBuilding(0, false);

            WorldSync.AssemblePlayer(false);
            WorldSync.TheCarReady(false);
        }
    }

    IEnumerator GetControlsBack ()
    {
        // Phase one: for 10 seconds of Time.time, the player is moved onto the car at the end of
        // every frame.
        float time = Time.time;
        while (time + 10 > Time.time)
        {
            m_Player.transform.position = gameObject.transform.position;
            yield return new WaitForEndOfFrame();
        }
        MindSystem.Think("S14TheCarStorm", m_Player, true);
        // Storm phase: scene fog and GlobalFog are turned off and the background goes black. The
        // old background colour is kept so the restore below can put it back.
        RenderSettings.fog = false;
        Camera.main.GetComponent<UnityStandardAssets.ImageEffects.GlobalFog>().enabled = false;
        Camera.main.clearFlags = CameraClearFlags.Skybox;
        Color backgroundColor = Camera.main.backgroundColor;
        Camera.main.backgroundColor = Color.black;

        time = Time.time;
        while (time + 20 > Time.time)
        {
            m_Player.transform.position = gameObject.transform.position;
            yield return new WaitForEndOfFrame();
        }
        MindSystem.Think("S14TheCarCliff", m_Player, true);
        time = Time.time;

        // The cliff phase lasts 25.2 seconds, and the player is held at SecondJeep only from
        // second 20 on. The whole ride therefore takes about 10 + 20 + 25.2 + 0.5 = 55.7 seconds.
        while (time + 25.2f > Time.time)
        {
            if (time + 20 < Time.time)
            {
                m_Player.transform.position = SecondJeep.position;
            }
            yield return new WaitForEndOfFrame();
        }
        GUICanvasSoul.Instance.toBlack();
        yield return new WaitForSeconds(0.5f);

        m_Player.control.enabled = true;
        // Random.insideUnitCircle offsets the drop point by up to 1 unit in x and z around
        // destination, while y is kept.
        Vector2 circlePosition = Random.insideUnitCircle;
        m_Player.transform.position = new Vector3(destination.position.x + circlePosition.x, destination.position.y, destination.position.z + circlePosition.y);
        m_Player.control.animator.enabled = true;
        m_Player.SetInBuilding(0, false);

        WorldSync.AssemblePlayer(false);
        WorldSync.TheCarReady(false);

        RenderSettings.fog = true;
        Camera.main.GetComponent<UnityStandardAssets.ImageEffects.GlobalFog>().enabled = true;
        Camera.main.clearFlags = CameraClearFlags.Skybox;
        Camera.main.backgroundColor = backgroundColor;
        CameraMovement.instance.targetNotPlayer = false;

        Camera.main.GetComponent<Camera>().farClipPlane = 80;
        CameraMovement.instance.targetTransform = null;

        BackgroundMusic.Instance.SetRandomMusic();

        // This second toggle pairs with the one in SetCameraToCarEtc.
        m_Player.ToggleGodeMode();

    }

}
