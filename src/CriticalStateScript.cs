/*
 * Places up to three warning icons, for health, satiety and warmth, above a player and keeps them
 * facing the camera. It finds the Player among its parent's children and subscribes IconShow to
 * all three stats. IconShow toggles the icon for the changed stat against the shared critical
 * fraction. When that toggle changes visibility, PositionSet spreads the visible icons along local
 * x using offsetDistance.
 */
using UnityEngine;
using UnityEngine.UI;

public class CriticalStateScript : MonoBehaviour
{
    public Transform CameraTransform;
    private Transform thisTransform;

    /// <summary>
    /// Index 0 is health, 1 satiety and 2 warmth; PositionSet reads all three, so at least three
    /// entries are needed.
    /// </summary>
    public GameObject[] States;

    private Transform[] StatesPos;
    private bool[] StatesActive;

    private int statesActiveLength;
    private bool statesActiveExist;

    private bool savedValue;
    private bool valuesChanged;

    public float offsetDistance;

    /// <summary>
    /// Static, so one threshold is shared by every instance; 0.25 means below a quarter.
    /// </summary>
    public static float critical = 0.25f;

    private Player player;

    private Vector3 vectordefault = Vector3.zero;

    void Start()
    {
        StatesPos = new Transform[States.Length];
        StatesActive = new bool[States.Length];

        thisTransform = GetComponent<Transform>();
        // The player is searched for under this object's parent, so this object needs a parent.
        player = transform.parent.GetComponentInChildren<Player>();

        EventSubscription(true);

        for (int i = 0; i < States.Length; i++)
            StatesPos[i] = States[i].GetComponent<Transform>();

    }


    public void IconShow(Stat stat)
    {
        if (player != null)
        {
            // Reset on each call, so only the stat in this event can trigger a relayout.
            valuesChanged = false;
            switch (stat.type)
            {
                case StatType.Health:
                    {
                        savedValue = States[0].activeInHierarchy;

                        // Health uses the player's healthPercent, while satiety and warmth divide
                        // the raw value by 100; for example, satiety 20 gives 0.2 and shows the
                        // icon.
                        if ((player.healthPercent) < critical)
                            States[0].SetActive(true);
                        else
                            States[0].SetActive(false);

                        // Comparing activeInHierarchy before and after shows whether this call
                        // changed anything.
                        if (States[0].activeInHierarchy != savedValue)
                            valuesChanged = true;
                    }
                    break;
                case StatType.Satiety:
                    {
                        savedValue = States[1].activeInHierarchy;

                        if ((stat.value / 100) < critical)
                            States[1].SetActive(true);
                        else
                            States[1].SetActive(false);

                        if (States[1].activeInHierarchy != savedValue)
                            valuesChanged = true;
                    }
                    break;
                case StatType.Warm:
                    {
                        savedValue = States[2].activeInHierarchy;

                        if ((stat.value / 100) < critical)
                            States[2].SetActive(true);
                        else
                            States[2].SetActive(false);

                        if (States[2].activeInHierarchy != savedValue)
                            valuesChanged = true;
                    }
                    break;
            }

            if (valuesChanged == true)
                PositionSet();

        }
    }

    private void PositionSet()
    {
        statesActiveLength = 0;
        // Recounts from each icon's hierarchy state instead of relying on earlier flags.
        for (int i = 0; i < States.Length; i++)
        {
            if (States[i].activeInHierarchy == true)
            {
                statesActiveLength++;
                StatesActive[i] = true;
            }
            else
                StatesActive[i] = false;
        }

        // statesActiveExist lets Update skip camera alignment when no icon is shown.
        if (statesActiveLength != 0)
            statesActiveExist = true;
        else
            statesActiveExist = false;

        if (statesActiveLength != 0)
        {
            // With all three icons shown, health sits at -offsetDistance, satiety at 0 and warmth
            // at +offsetDistance; an offset of 1 gives -1, 0 and 1.
            if ((StatesActive[0] == true) && (StatesActive[1] == true) && (StatesActive[2] == true))
            {
                vectordefault.x = -offsetDistance;
                StatesPos[0].localPosition = vectordefault;

                vectordefault.x = 0;
                StatesPos[1].localPosition = vectordefault;

                vectordefault.x = offsetDistance;
                StatesPos[2].localPosition = vectordefault;
            }
            else if (StatesActive[0] == true)
            {
                // Health with one other icon: health goes left, the other right; health alone is
                // centred.
                vectordefault.x = -offsetDistance / 2;
                StatesPos[0].localPosition = vectordefault;

                // With an offset of 1, health moves to -0.5 and the other icon to 0.5.
                if (StatesActive[1] == true)
                {
                    vectordefault.x = offsetDistance / 2;
                    StatesPos[1].localPosition = vectordefault;
                }
                else if (StatesActive[2] == true)
                {
                    vectordefault.x = offsetDistance / 2;
                    StatesPos[2].localPosition = vectordefault;
                }
                else
                {
                    vectordefault.x = 0;
                    StatesPos[0].localPosition = vectordefault;
                }
            }
            else if (StatesActive[0] == false)
            {
                // Without health, two icons sit at plus and minus half the offset, -0.5 and 0.5
                // for an offset of 1, and a single icon is centred.
                if ((StatesActive[1] == true) && (StatesActive[2] == true))
                {
                    vectordefault.x = -offsetDistance / 2;
                    StatesPos[1].localPosition = vectordefault;

                    vectordefault.x = offsetDistance / 2;
                    StatesPos[2].localPosition = vectordefault;
                }
                else if (StatesActive[1] == true)
                {
                    vectordefault.x = 0;
                    StatesPos[1].localPosition = vectordefault;
                }
                else
                {
                    vectordefault.x = 0;
                    StatesPos[2].localPosition = vectordefault;
                }
            }

        }
    }

    private void Update()
    {
        // Copying the camera's rotation each frame keeps the icons turned toward it.
        if (statesActiveExist == true)
            if (CameraTransform != null)
                thisTransform.rotation = CameraTransform.rotation;
    }
    private void EventSubscription(bool operation)
    {
        if (operation == true)
        {
            player.warm.onChange += this.IconShow;
            player.satiety.onChange += this.IconShow;
            player.health.onChange += this.IconShow;
        }
        else
        {
            player.warm.onChange -= this.IconShow;
            player.satiety.onChange -= this.IconShow;
            player.health.onChange -= this.IconShow;
        }
    }
    /// <summary>
    /// Unsubscribes from the stats so they stop calling this destroyed component.
    /// </summary>
    private void OnDestroy()
    {
        EventSubscription(false);
    }
}
