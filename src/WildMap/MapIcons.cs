/*
 * Builds map icons by layering Unity UI images under the inherited m_MapObject. Each constructor
 * runs its base constructor first. BackgroundIcon adds the background image, then MapIcon adds the
 * icon sprite, then InfoIcon adds a hidden info panel with a text label. SetParent places each new
 * child after the earlier ones, so later layers draw on top. InfoIcon also hands its panel to an
 * InfoPointer component on the map object, and PlayerIcon builds exactly what InfoIcon builds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace WildMap
{
    public partial class BackgroundIcon : TObject
    {
        /// <summary>
        /// Child holding the background Image, created before any subclass layer so it sits lowest.
        /// </summary>
        private GameObject m_Background;

        public BackgroundIcon(string name, Vector2 position, Transform p_ParentTransform) : base(name, position, p_ParentTransform)
        {
            this.m_Background = new GameObject("Background");
            this.m_Background.AddComponent<Image>();
            this.CreateImage();
        }

        private void CreateImage()
        {
            Sprite spriteBg = SpritesCollection.GetInstance().GetSprite("map_icon_bg");

            Image image = m_Background.GetComponent<Image>();
            // Parenting happens before the subclasses add their images, so the background is drawn
            // beneath them.
            image.rectTransform.SetParent(m_MapObject.transform);
            image.rectTransform.localPosition = Vector3.zero;
            image.rectTransform.localScale = Vector3.one;
            // The image takes the sprite's pixel rect as its size, so a 64x64 sprite gives a 64x64
            // image.
            image.rectTransform.sizeDelta = new Vector2(spriteBg.rect.width, spriteBg.rect.height);
            image.sprite = spriteBg;
        }

    }

    public class PlayerIcon : InfoIcon
    {
        public PlayerIcon(string name, Vector2 position, Transform p_ParentTransform, Sprite baseSprite) : base(name, position, p_ParentTransform, baseSprite)
        {
        }
    }

    /// <summary>
    /// This icon has information to be show in the map
    /// </summary>
    public partial class InfoIcon : MapIcon
    {
        /// <summary>
        /// Label panel, created inactive and reachable through infoPanel and the InfoPointer.
        /// </summary>
        private GameObject m_InfoPanel;
        private Text m_text;
        private bool m_isTileIcon;
        public uint objectUid;

        public InfoIcon(string text, Vector2 position, Transform parent, Sprite icon) : base(text, position, parent, icon)
        {
            this.m_InfoPanel = new GameObject("Info");
            this.m_InfoPanel.AddComponent<Image>();
            // These steps run after both base constructors, so the panel is added after the icon
            // image and draws above it.
            this.CreateImage();
            this.CreateInfoText(text);
            this.AddInfoPointer();
        }

        public GameObject infoPanel
        {
            get
            {
                return this.m_InfoPanel;
            }
        }

        public Text Text
        {
            get
            {
                return this.m_text;
            }
            set
            {
                this.m_text = value;
            }
        }

        public bool IsTileIcon
        {
            get
            {
                return this.m_isTileIcon;
            }
            set
            {
                this.m_isTileIcon = value;
            }
        }

        private void CreateImage()
        {
            Sprite spriteBg = SpritesCollection.GetInstance().GetSprite("map_title_bg");

            Image image = this.m_InfoPanel.GetComponent<Image>();
            image.rectTransform.SetParent(this.m_MapObject.transform);

            image.rectTransform.sizeDelta = new Vector2(80f, 40f);
            image.sprite = spriteBg;

            // Both anchors at zero pin the panel to the map object's bottom-left corner, so
            // anchoredPosition (50, 80) puts it 50 right and 80 up from that corner.
            image.rectTransform.anchorMin = Vector2.zero;
            image.rectTransform.anchorMax = Vector2.zero;

            image.rectTransform.localScale = Vector2.one;
            image.rectTransform.anchoredPosition = new Vector2(50f, 80f);
            // Sliced keeps the sprite's borders unstretched when the size fitter widens the panel.
            image.type = Image.Type.Sliced;
        }

        private void CreateInfoText(string name)
        {
            Text text = new GameObject("Text").AddComponent<Text>();
            this.m_text = text;

            text.transform.SetParent(this.m_InfoPanel.transform);
            text.font = MapSpritesData.GetInstance().font;

            text.transform.localScale = new Vector2(1f, 1f);
            text.rectTransform.anchoredPosition = Vector2.zero;
            text.rectTransform.sizeDelta = new Vector2(160f, 40f);
            text.text = name;
            text.fontSize = 22;
            text.alignment = TextAnchor.MiddleCenter;
            // The label does not catch pointer raycasts meant for elements beneath it.
            text.raycastTarget = false;

            // The layout components are added once the text is already a child, so they size the
            // panel around it.
            this.AddContentSizeFitter();

            // The panel starts hidden, and only its reference is passed on.
            this.m_InfoPanel.gameObject.SetActive(false);
        }

        private void AddInfoPointer()
        {
            this.m_MapObject.AddComponent<InfoPointer>();
            InfoPointer pointer = this.m_MapObject.GetComponent<InfoPointer>();
            pointer.infoPanel = this.m_InfoPanel;

        }

        private void AddContentSizeFitter()
        {
            HorizontalLayoutGroup horizontalLayoutGroup = this.m_InfoPanel.AddComponent<HorizontalLayoutGroup>();
            ContentSizeFitter contentSizeFitter = this.m_InfoPanel.AddComponent<ContentSizeFitter>();

            horizontalLayoutGroup.childAlignment = TextAnchor.MiddleCenter;
            // The layout group neither controls nor expands child height, so only the width
            // follows the text.
            horizontalLayoutGroup.childForceExpandHeight = horizontalLayoutGroup.childControlHeight = false;
            horizontalLayoutGroup.padding.left = 20;
            horizontalLayoutGroup.padding.right = 20;

            // Width becomes the text's preferred width plus 20 + 20 padding, so a 100-unit label
            // gives a 140-unit panel. The height keeps the 40 from CreateImage.
            contentSizeFitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
        }
    }

    public partial class MapIcon : BackgroundIcon
    {
        /// <summary>
        /// Child holding the caller's sprite, parented after the background so it draws above it.
        /// </summary>
        private GameObject m_MapIcon;

        public MapIcon(string name, Vector2 position, Transform p_ParentTransform, Sprite sprite) : base(name, position, p_ParentTransform)
        {
            this.m_MapIcon = new GameObject("Icon");
            this.m_MapIcon.AddComponent<Image>();
            this.CreateImage(sprite);

        }

        private void CreateImage(Sprite sprite)
        {
            Image icon = m_MapIcon.GetComponent<Image>();
            icon.rectTransform.SetParent(m_MapObject.transform);
            icon.rectTransform.localPosition = Vector3.zero;
            icon.rectTransform.localScale = Vector3.one;
            // Native sprite size again, centred on the map object by the zero local position.
            icon.rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
            icon.sprite = sprite;
        }
    }
}
