/*
 * Builds a tutorial hint panel from localized markup, then slides it in from the left. In Start,
 * the text is split into rows on "|enter|". Each row becomes a horizontal layout whose children
 * are Text pieces and Image icons, taken from "|iconN|" tokens, and "|color|" markers become
 * orange rich-text tags. Click stops the slide and, when m_PrefabID is one of the mapped IDs, asks
 * QuestPanelUI to close the matching tutorial. The ID table is static, so it is built on the first
 * click and then shared by every hint.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public partial class QuestPanelTutorialHint : MonoBehaviour {
    [SerializeField]
    private RectTransform m_AnimatedRect;

    private Vector2 m_StartPosition;

    /// <summary>
    /// Every generated text piece uses this fixed size.
    /// </summary>
    private int m_FontSize = 14;

    [SerializeField]
    private string m_ShowedText;

    [SerializeField]
    private string m_PrefabID;

    [SerializeField]
    private Sprite[] m_Icons;

    [SerializeField]
    private Font m_Font;

    private void Awake()
    {
        m_AnimatedRect.anchoredPosition = m_StartPosition = new Vector2(-m_AnimatedRect.sizeDelta.x, 0);
    }

    private void Start()
    {
        string showedText = m_ShowedText.T();
        // StringSplitOptions.None keeps empty rows, so "A|enter||enter|B" gives three rows, and
        // the middle row becomes an empty row object.
        string[] strings = showedText.Split(new string[] { "|enter|" }, System.StringSplitOptions.None);

        for (int i = 0; i < strings.Length; i++)
        {
            GameObject go = new GameObject { name = "Row" + (i+1) };
            RectTransform goRect = go.AddComponent<RectTransform>();

            goRect.SetParent(m_AnimatedRect);
            // SetParent keeps the world scale by default, so the local scale is reset to one to
            // match the parent's scale.
            goRect.localScale = Vector3.one;

            HorizontalLayoutGroup hor = go.AddComponent<HorizontalLayoutGroup>();

            // Pieces keep their preferred widths and sit side by side, 7 units apart and aligned
            // to the bottom-left.
            hor.childForceExpandWidth = false;
            hor.spacing = 7;
            hor.childAlignment = TextAnchor.LowerLeft;

            // The color is converted to an RGBA hex string to build the opening tag, and
            // "|/color|" becomes the closing tag.
            strings[i] = strings[i].Replace("|color|", "<color=#" + UnityEngine.ColorUtility.ToHtmlStringRGBA(Singleton<ColorSystem>.GetInstance().GetColor("orange")) + ">"
                ).Replace("|/color|", "</color>");

            // Because of the capture group, the icon tokens stay in the result. "GO |icon2| NOW"
            // splits into "GO ", "|icon2|" and " NOW".
            string[] a = Regex.Split(strings[i], @"(\|icon\d+\|)");

            foreach (string q in a)
            {
                // Regex.Split yields empty strings when a token is at a row's start or end, and
                // these are skipped.
                if (!string.IsNullOrEmpty(q))
                {
                    if (q.Contains("|icon"))
                    {
                        go = new GameObject { name = "Icon" };
                        RectTransform rectGo = go.AddComponent<RectTransform>();
                        rectGo.SetParent(goRect);
                        rectGo.localScale = Vector3.one;

                        Image image = go.AddComponent<Image>();
                        image.preserveAspect = true;

                        int k = 0;

                        // Concatenating with "" turns the Match into its matched text, so
                        // "|icon2|" yields k = 2.
                        int.TryParse(Regex.Match(q, @"\d+")  + "", out k);

                        // Icon numbers are 1-based, so "|icon2|" picks m_Icons[1].
                        image.sprite = m_Icons[k - 1];

                        
                    }
                    else
                    {
                        // Text pieces between icons become separate Text components in the same
                        // layout row.
                        go = new GameObject { name = "Text" };
                        RectTransform rectGo = go.AddComponent<RectTransform>();
                        rectGo.SetParent(goRect);
                        rectGo.localScale = Vector3.one;

                        Text text = go.AddComponent<Text>();
                        text.font = m_Font;
                        text.fontSize = m_FontSize;
                        text.alignment = TextAnchor.MiddleLeft;
                        
                        text.text = q;
                        // Uppercasing is applied after the color tags were inserted, so the whole
                        // string, tags included, is uppercased.
                        text.text = text.text.ToUpper();
                    }
                }
            }
        }

        // The panel is reset to its off-screen start once all rows are built, so the slide begins
        // from the left edge.
        m_AnimatedRect.anchoredPosition = m_StartPosition;
        StartCoroutine(MovePosition());
    }

    

    private IEnumerator MovePosition()
    {
        while (m_AnimatedRect.anchoredPosition.x < 0)
        {
            m_AnimatedRect.anchoredPosition = Vector2.Lerp(m_AnimatedRect.anchoredPosition, Vector2.zero, Time.deltaTime * 10);
            yield return YieldContainer.EndOfFrame;
        }
    }

    /// <summary>
    /// Maps each tutorial prefab ID to an index that selects the close call in Click.
    /// </summary>
    private static Dictionary<string, int> IDToFunction;
    

    public void Click()
    {
        BackgroundSound.instance.PlaySound("MouseClick");
        StopAllCoroutines();

        // Without a prefab ID, a click only plays the sound and stops the slide.
        if (string.IsNullOrEmpty(m_PrefabID)) return;

        if (IDToFunction == null)
        {
            IDToFunction = new Dictionary<string, int>(7) {
                { "Skill", 0 },
                { "GrabShelter", 1 },
                { "BuildShelter", 2 },
                { "BuildWorkshop", 3 },
                { "CraftStoneAxe", 4 },
                { "BuildCampfire", 5 },
                { "EnterCellar", 6 }
            };
        }

        int res;
        // An ID missing from the table closes nothing.
        if (IDToFunction.TryGetValue(m_PrefabID, out res))
        {
            switch (res)
            {
                case 0:
                    QuestPanelUI.Instance.CloseSkillTutorial();
                    break;
                case 1:
                    QuestPanelUI.Instance.CloseGrabShelterTutorial();
                    break;
                case 2:
                    QuestPanelUI.Instance.CloseBuildShelterTutorial();
                    break;
                case 3:
                    QuestPanelUI.Instance.CloseBuildWorkshopTutorial();
                    break;
                case 4:
                    QuestPanelUI.Instance.CloseCraftStoneAxeTutorial();
                    break;
                case 5:
                    QuestPanelUI.Instance.CloseBuildCampfireTutorial();
                    break;
                case 6:
                    QuestPanelUI.Instance.CloseEnterCellarTutorial();
                    break;

            }
        }

        
        
    }
}
