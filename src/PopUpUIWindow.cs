/*
 * Lays out a tooltip-style popup whose size follows its text. Callers set the public Text contents
 * and the boolean flags before the first frame. Start then shows or hides each line from those
 * flags and widens the name label to its preferred width. It then grows the window's RectTransform
 * height line by line, with SetDescRect setting the description column and the base size. Child
 * GUIElements are disabled in Awake and re-enabled only once the final size and position are set.
 * SimpleBGFit repeats the name-only fit on demand, and LifeStatListening attaches a
 * PopUpStatListener to the name text.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUpUIWindow : MonoBehaviour
{
    /// <summary>
    /// The window's own rect; its sizeDelta is reset and then added to step by step during Start
    /// and SetDescRect.
    /// </summary>
    private RectTransform thisRect;

    /// <summary>
    /// Only nameTextRect and descTextRect are fetched in Awake; the other line rects are looked up
    /// in Start only when their line is laid out, so they stay null otherwise.
    /// </summary>
    private RectTransform nameTextRect;
    private RectTransform descTextRect;
    private RectTransform durabilityTextRect;
    private RectTransform damageTextRect;
    private RectTransform equipTextRect;
    private RectTransform cookTextRect;
    private RectTransform builtTextRect;
    private RectTransform reqShelterUpgradeTextRect;
    private RectTransform upgradeReqsTextRect;
    private RectTransform usableTextRect;
    private RectTransform placeableTextRect;

    public Text nameText;

    public Text resWoodText;
    public Text resStoneText;
    public Text resLeatherText;
    public Text resIronText;

    public Text descText;
    public Text durabilityText;
    public Text damageText;
    public Text equipText;
    public Text cookText;
    public Text builtText;
    public Text reqShelterUpgradeText;
    public Text upgradeReqsText;
    public Text usableText;
    public Text placeableText;

    /// <summary>
    /// Block holding the optional extra lines, made active in Start only when additionalinfo is
    /// set.
    /// </summary>
    [SerializeField]
    private GameObject additionalInfoObject;
    /// <summary>
    /// Shown only when resources is set; when it is hidden, its local position is reused as the
    /// description's position.
    /// </summary>
    [SerializeField]
    private GameObject resourcesObject;

    /// <summary>
    /// Horizontal padding added on both sides of the text column: window width = offsetX + text
    /// width + offsetX.
    /// </summary>
    [SerializeField]
    private float offsetX;
    /// <summary>
    /// Lower bound for the description width; a name narrower than this still gets a description
    /// this wide.
    /// </summary>
    [SerializeField]
    private float minDescWidth;
    /// <summary>
    /// Space below the name in the name-only layout; bgAdditionalEndOffset plays the same role
    /// below the description.
    /// </summary>
    [SerializeField]
    private float bgBasicEndOffset;
    [SerializeField]
    private float bgAdditionalEndOffset;

    /// <summary>
    /// These flags are read only in Start, so changing them after the first frame does not lay the
    /// window out again.
    /// </summary>
    public bool additionalinfo = false;

    public bool resources = false;

    public bool ischargable = false;
    public bool isdurability = false;
    public bool isdamage = false;
    public bool isequip = false;
    public bool iscook = false;
    public bool isBuilt = false;
    public bool isReqShelterUpgrade = false;
    public bool isUpgradeReqs = false;
    public bool isUsable = false;
    public bool isPlaceable = false;

    /// <summary>
    /// When set, Start moves the window left by its final width (X) or up by its final height (Y)
    /// after sizing.
    /// </summary>
    public bool growingYpos = false;
    public bool growingXpos = false;

    [SerializeField]
    private Font fontRegular;

    /// <summary>
    /// Cached in Awake; this same array is disabled there and re-enabled at the end of Start, so
    /// children added later are not touched.
    /// </summary>
    private GUIElement[] thisGUIElements;

    /// <summary>
    /// Caches the two rects that every layout path needs and keeps every child GUIElement disabled
    /// until Start has finished the layout.
    /// </summary>
    void Awake()
    {
        thisRect = GetComponent<RectTransform>();

        nameTextRect = nameText.GetComponent<RectTransform>();
        descTextRect = descText.GetComponent<RectTransform>();

        thisGUIElements = GetComponentsInChildren<GUIElement>();

        foreach (GUIElement beh in thisGUIElements)
        {
            beh.enabled = false;
        }
    }

    /// <summary>
    /// Changing the font changes nameText.preferredWidth, so it only affects the sizing if called
    /// before Start or followed by SimpleBGFit.
    /// </summary>
    public void SetLabelFontRegular()
    {
        nameText.font = fontRegular;
    }

    // Use this for initialization
    void Start ()
    {
        // The width is set first because every later width calculation reads
        // nameTextRect.sizeDelta.x, in both SetDescRect and the name-only fit.
        nameTextRect.sizeDelta = new Vector2(nameText.preferredWidth, nameTextRect.sizeDelta.y);

        additionalInfoObject.SetActive(additionalinfo);
        resourcesObject.SetActive(resources);

        // Resource-mode lines need both additionalinfo and resources; item lines need
        // additionalinfo without resources; durability and damage also need isequip.
        reqShelterUpgradeText.gameObject.SetActive(additionalinfo && resources && isReqShelterUpgrade);
        upgradeReqsText.gameObject.SetActive(additionalinfo && resources && isUpgradeReqs);

        equipText.gameObject.SetActive(additionalinfo && !resources && isequip);
        durabilityText.gameObject.SetActive(additionalinfo && !resources && isequip && isdurability);
        damageText.gameObject.SetActive(additionalinfo && !resources && isequip && isdamage);
        
        usableText.gameObject.SetActive(additionalinfo && !resources && isUsable);
        cookText.gameObject.SetActive(!resources && isUsable && iscook);
        placeableText.gameObject.SetActive(additionalinfo && !resources && isPlaceable);
        builtText.gameObject.SetActive(additionalinfo && !resources && isBuilt);
        // This overrides the upgradeReqsText state set above, so the line shows whenever
        // additionalinfo and isUpgradeReqs are set, with or without resources.
        upgradeReqsText.gameObject.SetActive(additionalinfo && isUpgradeReqs);

        // SetDescRect replaces the window size outright, so it runs before each visible line adds
        // its preferred height; calling it later would wipe those additions.
        if (additionalinfo)
        {
            if (resources)
            {
                SetDescRect();

                if (isReqShelterUpgrade)
                {
                    reqShelterUpgradeTextRect = reqShelterUpgradeText.GetComponent<RectTransform>();
                    // The line's height becomes its preferredHeight at the current width, and the
                    // same amount is added to the window height.
                    reqShelterUpgradeTextRect.sizeDelta = new Vector2(reqShelterUpgradeTextRect.sizeDelta.x, reqShelterUpgradeText.preferredHeight);
                    thisRect.sizeDelta = new Vector2(thisRect.sizeDelta.x, thisRect.sizeDelta.y + reqShelterUpgradeTextRect.sizeDelta.y);
                }

                if (isUpgradeReqs)
                {
                    upgradeReqsTextRect = upgradeReqsText.GetComponent<RectTransform>();
                    upgradeReqsTextRect.sizeDelta = new Vector2(upgradeReqsTextRect.sizeDelta.x, upgradeReqsText.preferredHeight);
                    thisRect.sizeDelta = new Vector2(thisRect.sizeDelta.x, thisRect.sizeDelta.y + upgradeReqsTextRect.sizeDelta.y);
                }

            }
            else
            {
                // With resources hidden, the description moves into the resources block's place
                // before SetDescRect reads its y position for the height.
                descTextRect.localPosition = resourcesObject.transform.localPosition;

                SetDescRect();

                if (isequip)
                {
                    equipTextRect = equipText.GetComponent<RectTransform>();
                    equipTextRect.sizeDelta = new Vector2(equipTextRect.sizeDelta.x, equipText.preferredHeight);
                    thisRect.sizeDelta = new Vector2(thisRect.sizeDelta.x, thisRect.sizeDelta.y + equipTextRect.sizeDelta.y);
                    if (isdurability)
                    {
                        durabilityTextRect = durabilityText.GetComponent<RectTransform>();
                        durabilityTextRect.sizeDelta = new Vector2(durabilityTextRect.sizeDelta.x, durabilityText.preferredHeight);
                        // The equip line moves down by each extra stat line's height; with both
                        // durability and damage it drops by the sum of both heights.
                        equipTextRect.localPosition = new Vector2(equipTextRect.localPosition.x, equipTextRect.localPosition.y - durabilityTextRect.sizeDelta.y);
                        thisRect.sizeDelta = new Vector2(thisRect.sizeDelta.x, thisRect.sizeDelta.y + durabilityTextRect.sizeDelta.y);
                    }
                    if (isdamage)
                    {
                        damageTextRect = damageText.GetComponent<RectTransform>();
                        if (isdurability)
                        {
                            // With durability also shown, damage is anchored at x 0, one
                            // equip-line height lower than its anchor.
                            damageTextRect.anchoredPosition = new Vector2(0f, -equipTextRect.sizeDelta.y);
                        }
                        damageTextRect.sizeDelta = new Vector2(damageTextRect.sizeDelta.x, damageText.preferredHeight);
                        equipTextRect.localPosition = new Vector2(equipTextRect.localPosition.x, equipTextRect.localPosition.y - damageTextRect.sizeDelta.y);
                        thisRect.sizeDelta = new Vector2(thisRect.sizeDelta.x, thisRect.sizeDelta.y + damageTextRect.sizeDelta.y);
                    }
                }

                if (isUsable)
                {
                    usableTextRect = usableText.GetComponent<RectTransform>();
                    usableTextRect.sizeDelta = new Vector2(usableTextRect.sizeDelta.x, usableText.preferredHeight);
                    thisRect.sizeDelta = new Vector2(thisRect.sizeDelta.x, thisRect.sizeDelta.y + usableTextRect.sizeDelta.y);

                    if (iscook)
                    {
                        cookTextRect = cookText.GetComponent<RectTransform>();
                        cookTextRect.sizeDelta = new Vector2(cookTextRect.sizeDelta.x, cookText.preferredHeight);
                        usableTextRect.localPosition = new Vector2(usableTextRect.localPosition.x, usableTextRect.localPosition.y - cookTextRect.sizeDelta.y);
                        thisRect.sizeDelta = new Vector2(thisRect.sizeDelta.x, thisRect.sizeDelta.y + cookTextRect.sizeDelta.y);
                    }

                    // A chargeable usable item turns the durability line on here, even when the
                    // visibility rules above hid it. The usable line then moves down by the
                    // durability line's height.
                    if (ischargable)
                    {
                        durabilityText.gameObject.SetActive(true);
                        durabilityTextRect = durabilityText.GetComponent<RectTransform>();
                        durabilityTextRect.sizeDelta = new Vector2(durabilityTextRect.sizeDelta.x, durabilityText.preferredHeight);
                        usableTextRect.localPosition = new Vector2(usableTextRect.localPosition.x, usableTextRect.localPosition.y - durabilityTextRect.sizeDelta.y);
                        thisRect.sizeDelta = new Vector2(thisRect.sizeDelta.x, thisRect.sizeDelta.y + durabilityTextRect.sizeDelta.y);
                    }
                }

                if (isPlaceable)
                {
                    placeableTextRect = placeableText.GetComponent<RectTransform>();
                    placeableTextRect.sizeDelta = new Vector2(placeableTextRect.sizeDelta.x, placeableText.preferredHeight);
                    thisRect.sizeDelta = new Vector2(thisRect.sizeDelta.x, thisRect.sizeDelta.y + placeableTextRect.sizeDelta.y);
                }

                if (isBuilt)
                {
                    builtTextRect = builtText.GetComponent<RectTransform>();
                    builtTextRect.sizeDelta = new Vector2(builtTextRect.sizeDelta.x, builtText.preferredHeight);
                    thisRect.sizeDelta = new Vector2(thisRect.sizeDelta.x, thisRect.sizeDelta.y + builtTextRect.sizeDelta.y);
                }

                // Only the height is added here; the line's visibility was already set by the
                // override before the branch.
                if (isUpgradeReqs)
                {
                    upgradeReqsTextRect = upgradeReqsText.GetComponent<RectTransform>();
                    upgradeReqsTextRect.sizeDelta = new Vector2(upgradeReqsTextRect.sizeDelta.x, upgradeReqsText.preferredHeight);
                    thisRect.sizeDelta = new Vector2(thisRect.sizeDelta.x, thisRect.sizeDelta.y + upgradeReqsTextRect.sizeDelta.y);
                }
            }
        }
        else
        {
            // Name-only layout. Example: offsetX 10, name width 120, name y -25 and
            // bgBasicEndOffset 15 give a 140 x 40 window.
            thisRect.sizeDelta = new Vector2(offsetX + nameTextRect.sizeDelta.x + offsetX, Mathf.Abs(nameTextRect.localPosition.y) + bgBasicEndOffset);
        }


        if (growingXpos)
        {
            // This uses the final size, so it must come after all height additions; a window 140
            // wide moves 140 units left.
            thisRect.localPosition = new Vector3(thisRect.localPosition.x - thisRect.sizeDelta.x, thisRect.localPosition.y, thisRect.localPosition.z);
        }
        if (growingYpos)
        {
            thisRect.localPosition = new Vector3(thisRect.localPosition.x, thisRect.localPosition.y + thisRect.sizeDelta.y, thisRect.localPosition.z);
        }

        // Layout is complete, so the children hidden in Awake are shown again.
        foreach (GUIElement rt in thisGUIElements)
        {
            rt.enabled = true;
        }
    }

    /// <summary>
    /// The description width is the larger of the name width and minDescWidth (a tie takes
    /// minDescWidth), and the window is reset to that width plus padding. Height = |desc y| + desc
    /// preferredHeight + bgAdditionalEndOffset. Example: minDescWidth 200, name 150, offsetX 10,
    /// desc y -40, preferredHeight 60 and offset 12 give 220 x 112.
    /// </summary>
    private void SetDescRect()
    {
        Vector2 temp = nameTextRect.sizeDelta;

        if (temp.x <= minDescWidth)
        {
            descTextRect.sizeDelta = new Vector2(minDescWidth, descTextRect.sizeDelta.y);

            // preferredHeight is read only after the width is set, because wrapping at the new
            // width decides the height.
            descTextRect.sizeDelta = new Vector2(descTextRect.sizeDelta.x, descText.preferredHeight);
            thisRect.sizeDelta = new Vector2(offsetX + minDescWidth + offsetX, Mathf.Abs(descTextRect.localPosition.y) + descTextRect.sizeDelta.y + bgAdditionalEndOffset);
        }
        else
        {
            descTextRect.sizeDelta = new Vector2(nameTextRect.sizeDelta.x, descTextRect.sizeDelta.y);

            descTextRect.sizeDelta = new Vector2(descTextRect.sizeDelta.x, descText.preferredHeight);
            thisRect.sizeDelta = new Vector2(offsetX + nameTextRect.sizeDelta.x + offsetX, Mathf.Abs(descTextRect.localPosition.y) + descTextRect.sizeDelta.y + bgAdditionalEndOffset);
        }
    }

    /// <summary>
    /// Same fit as Start's name-only branch, with the name re-measured first; it ignores the
    /// description and the extra lines.
    /// </summary>
    public void SimpleBGFit()
    {
        nameTextRect.sizeDelta = new Vector2(nameText.preferredWidth, nameTextRect.sizeDelta.y);
        thisRect.sizeDelta = new Vector2(offsetX + nameTextRect.sizeDelta.x + offsetX, Mathf.Abs(nameTextRect.localPosition.y) + bgBasicEndOffset);
    }

    /// <summary>
    /// Adds a PopUpStatListener to the name label's object, bound to the player and the given stat,
    /// with this window as its controller. Each call adds another such component.
    /// </summary>
    public void LifeStatListening(StatType type)
    {
        PopUpStatListener statListener = nameText.gameObject.AddComponent<PopUpStatListener>();
        statListener.actor = GUICanvasSoul.Instance.player;
        statListener.type = type;
        statListener.ListeningText = nameText;
        statListener.popupwindowcontroller = this;
    }
}
