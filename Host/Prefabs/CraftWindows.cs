// The craft windows usables open (GUICanvasSoul's fields): the workbench (Hub's Workbench) and the auto-kitchen (Kitchen).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Build must run before SetInto, or both window fields are copied as null.
    /// </summary>
    public static class CraftWindows
    {
        static WorkbenchWindow s_Workbench;
        static AutoKitchen s_Kitchen;

        public static void Build()
        {
            s_Workbench = Workbench();
            s_Kitchen = Kitchen();
        }

        public static void SetInto(GUICanvasSoul soul)
        {
            soul.workbenchWindow = s_Workbench;
            soul.kitchenWindow = s_Kitchen;
        }

        /// <summary>One tab per craft type (with its "Selected" mark), the recipe list, three ingredient slots and the craft button.</summary>
        static WorkbenchWindow Workbench()
        {
            GameObject root = Wire.UIPrefab("WorkbenchWindow");
            var window = root.AddComponent<WorkbenchWindow>();
            window.listLineObject = CraftLine();
            window.listLineLevel = Wire.UIPrefab("CraftListLevel").AddComponent<Text>();
            // Tabs follow the enum's names. The cast (CraftType)i assumes the values run 0..n-1 in
            // that order. With 4 names, tab 2 gets typeID 2 and the name GetNames puts third.
            string[] types = Enum.GetNames(typeof(Craft.CraftType));
            window.receiptTypes = new CraftListType[types.Length];
            for (int i = 0; i < types.Length; i++)
            {
                GameObject tab = root.UI(types[i] + "Tab", typeof(Image));
                tab.UI<Image>("Selected");
                window.receiptTypes[i] = tab.AddComponent<CraftListType>();
                window.receiptTypes[i].typeID = (Craft.CraftType)i;
                // Each tab's click selects that tab's own CraftListType.
                tab.AddComponent<Button>().onClick.AddListener(window.receiptTypes[i].Select);
            }
            window.recipeIcons = Ingredients(root);
            // Two plus signs, one between each pair of the three ingredient slots.
            window.plusPrefabs = new[] { root.UI("Plus0"), root.UI("Plus1") };
            window.basicDescription = root.UI<Text>("Description");
            window.levelText = root.UI<Text>("Level");
            window.craftListRect = root.UI("List").GetComponent<RectTransform>();
            window.slideMaskRect = root.UI("Mask").GetComponent<RectTransform>();
            window.listScrollbar = root.UI("Scrollbar", typeof(CanvasGroup)).AddComponent<Scrollbar>();
            window.myCraftButton = CraftButton(root, false);
            root.Button("CloseButton", window.CloseWindowButton);
            return window;
        }

        /// <summary>The recipe list of Data/Kitchen, three ingredient slots, two spices and the cook button.</summary>
        static AutoKitchen Kitchen()
        {
            GameObject root = Wire.UIPrefab("AutoKitchenWindow");
            var window = root.AddComponent<AutoKitchen>();
            GameObject line = Wire.UIPrefab("KitchenListLine");
            var kitchenLine = line.AddComponent<KitchenListLine>();
            kitchenLine.recipeIcon = line.UI<Image>("Icon");
            kitchenLine.nameText = line.UI<Text>("Name");
            kitchenLine.selection = line.UI<Image>("Selection");
            window.listLineObject = line;
            window.recipesListRect = root.UI("List").GetComponent<RectTransform>();
            window.recipeIcons = Ingredients(root);
            window.plusPrefabs = new[] { root.UI("Plus0"), root.UI("Plus1") };
            // Exactly two spices, with ids "Spice0" and "Spice1".
            window.spices = new KitchenSpice[2];
            for (int i = 0; i < 2; i++)
            {
                GameObject go = root.UI("Spice" + i);
                var spice = go.AddComponent<KitchenSpice>();
                spice.id = "Spice" + i;
                spice.bg = go.UI<Image>("Bg");
                spice.outline = go.UI<Image>("Outline");
                spice.item = go.UI<Image>("Item");
                spice.empty = go.UI<Image>("Empty");
                // All four fields share one array of 4 colors, so writing through any of them
                // changes all four.
                spice.normalColors = spice.hoverColors = spice.pressedColors = spice.disabledColors = new Color[4];
                window.spices[i] = spice;
            }
            window.basicDescription = root.UI<Text>("Description");
            window.myCraftButton = CraftButton(root, true);
            root.Button("CloseButton", window.CloseWindowButton);
            return window;
        }

        static GameObject CraftLine()
        {
            GameObject line = Wire.UIPrefab("CraftListLine");
            line.AddComponent<Image>();
            var craftLine = line.AddComponent<CraftListLine>();
            craftLine.receiptIcon = line.UI<Image>("Icon");
            craftLine.nameText = line.UI<Text>("Name");
            return line;
        }

        static ReceiptItem[] Ingredients(GameObject root)
        {
            // Always three slots, named Ingredient0 to Ingredient2.
            var items = new ReceiptItem[3];
            for (int i = 0; i < 3; i++)
            {
                GameObject go = root.UI("Ingredient" + i);
                items[i] = go.AddComponent<ReceiptItem>();
                items[i].icon = go.UI<Image>("Icon");
                items[i].count = go.UI<Text>("Count");
            }
            return items;
        }

        /// <summary>The button whose bar (360 wide, as the game's) fills before the window crafts.</summary>
        static CraftButton CraftButton(GameObject root, bool kitchen)
        {
            GameObject go = root.UI("CraftButton");
            RectTransform bg = go.UI("Bg").GetComponent<RectTransform>();
            // The bar background is 360×40.
            bg.sizeDelta = new Vector2(360, 40);
            RectTransform cooldown = go.UI("Cooldown").GetComponent<RectTransform>();
            // The fill starts at width 0, so it grows from 0 toward the 360 of its background.
            cooldown.sizeDelta = new Vector2(0, 40);
            var button = go.AddComponent<CraftButton>();
            // Exactly one of the two flags is true.
            button.isWorkbench = !kitchen;
            button.isKitchen = kitchen;
            button.Set("craftButtonOutline", go.UI<Image>("Outline"))
                .Set("craftButtonText", go.UI<Text>("Text"))
                .Set("bgRect", bg)
                .Set("cooldownRect", cooldown);
            return button;
        }
    }
}
