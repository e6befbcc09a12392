// The start window's multiplayer screen: its tabs (server browser, host server, lobby) and the message window it puts over
// the menu; the main menu's nickname prompt.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds the multiplayer UI in code. The strings given to UI, Button and PersistentCall are
    /// object names, and the strings given to Set name component members, so the compiler checks
    /// neither.
    /// </summary>
    public static class MultiplayerWindows
    {
        /// <summary>The screen, inactive until the start window opens it (the multiplayer manager exists by then).</summary>
        public static GameObject BuildScreen(GameObject parent)
        {
            // The CanvasGroup is added along with the object, so the GetComponent below always
            // finds it.
            GameObject go = parent.UI("MultiplayerScreen", typeof(CanvasGroup)).Inactive();
            var screen = go.AddComponent<MultiplayerScreen>();
            screen.thisCanvasGroup = go.GetComponent<CanvasGroup>();

            // Each tab's button calls PressNewTab with its own key string. LobbyTab is built
            // without a button, so it cannot be pressed; it only shows a label and a selection
            // mark.
            Button browserTab = PersistentCall.Button(go, "ServerBrowserTab", screen, "PressNewTab", "serverbrowser");
            Button hostTab = PersistentCall.Button(go, "HostServerTab", screen, "PressNewTab", "hostserver");
            GameObject lobbyTab = go.UI("LobbyTab");

            // Both content roots must exist before the chain below, because ServerBrowser,
            // HostServer and Lobby parent themselves under them. Both start inactive.
            GameObject main = go.UI("MainScreen").Inactive();
            GameObject lobby = go.UI("LobbyScreen").Inactive();
            // The chained calls run in written order, so the three sub-builders run after every
            // label and selection mark is created. All three selection marks start inactive.
            screen.Set("mpMessageWindow", BuildMessageWindow())
                .Set("mainScreen", main)
                .Set("lobbyScreen", lobby)
                .Set("serverBrowserText", browserTab.gameObject.UI<Text>("Text"))
                .Set("hostServerText", hostTab.gameObject.UI<Text>("Text"))
                .Set("lobbyText", lobbyTab.UI<Text>("Text"))
                .Set("serverBrowserSelection", browserTab.gameObject.UI("Selection").Inactive())
                .Set("hostServerSelection", hostTab.gameObject.UI("Selection").Inactive())
                .Set("lobbySelection", lobbyTab.UI("Selection").Inactive())
                .Set("serverBrowserScript", ServerBrowser(main, screen))
                .Set("hostServerObject", HostServer(main, screen))
                .Set("lobbyScript", Lobby(lobby, screen));
            return go;
        }

        /// <summary>The list of games (RefreshButton, SearchInput, the sort columns, the filter and region menus); a line joins on a double click.</summary>
        static MultiplayerServerBrowser ServerBrowser(GameObject parent, MultiplayerScreen screen)
        {
            // Like every page of this screen, it starts inactive until its tab is chosen.
            GameObject go = parent.UI("ServerBrowser").Inactive();
            var browser = go.AddComponent<MultiplayerServerBrowser>();
            GameObject refresh = go.UI("RefreshLayout");
            PersistentCall.Button(refresh, "RefreshButton", browser, "PressRefresh", 1);
            var search = go.UI<InputField>("SearchInput");
            // Every text field on this screen is joined to the screen's SelectInput and
            // DeselectInput, except the message window's password field, which is joined to the
            // window itself.
            SelectCalls.Join(search, screen.SelectInput, screen.DeselectInput);
            go.Button("NameColumn", browser.NameFilter);
            go.Button("PingColumn", browser.LatencyFilter);
            go.Button("PlayersColumn", browser.PlayersFilter);
            go.Button("ModeFilterButton", browser.ShowModeMenu);
            // A menu item's position is the index it passes. Here ModeAll sends 0, ModeClassic 1
            // and ModeEasy 2, so reordering these strings changes what ModeMenuSet receives.
            browser.modeFilterMenu = Menu(go, "ModeFilterMenu", browser, "ModeMenuSet", "ModeAll", "ModeClassic", "ModeEasy");
            go.Button("PasswordFilterButton", browser.ShowPasswordMenu);
            browser.passwordFilterMenu = Menu(go, "PasswordFilterMenu", browser, "PasswordMenuSet", "PasswordAll", "PasswordOn", "PasswordOff");
            go.Button("FriendlyFireFilterButton", browser.ShowFriendlyFireMenu);
            browser.friendlyFireFilterMenu = Menu(go, "FriendlyFireFilterMenu", browser, "FriendlyFireMenuSet", "FriendlyFireAll", "FriendlyFireOn", "FriendlyFireOff");
            // The region button and its menu call the screen, not the browser. The region items
            // pass Auto 0, NA 1, EU 2 and AP 3 to MenuRegionSet.
            Button region = go.Button("RegionButton", screen.ShowRegionMenu);
            screen.SB_RegionMenuNameText = region.gameObject.UI<Text>("RegionName");
            screen.SB_RegionMenu = Menu(go, "RegionMenu", screen, "MenuRegionSet", "RegionAuto", "RegionNA", "RegionEU", "RegionAP");

            // The list sits inside ServerListMask, and listRect refers to the inner ServerList
            // object.
            GameObject list = go.UI("ServerListMask").UI("ServerList");
            browser.serverRefreshLayoutRect = refresh.GetComponent<RectTransform>();
            browser.searchRect = search.GetComponent<RectTransform>();
            browser.regionRect = region.GetComponent<RectTransform>();
            return browser.Set("scrollbar", go.UI<Scrollbar>("Scrollbar"))
                .Set("listRect", list.GetComponent<RectTransform>())
                .Set("searchInput", search)
                .Set("serverListLine", ServerLine());
        }

        /// <summary>A drop-down menu, inactive: its i-th item calls target.method(i).</summary>
        static GameObject Menu(GameObject parent, string name, MonoBehaviour target, string method, params string[] items)
        {
            GameObject menu = parent.UI(name).Inactive();
            for (int i = 0; i < items.Length; i++)
            {
                // The loop index is passed as the persistent argument, so each item is tied to its
                // position and not to its name.
                PersistentCall.Button(menu, items[i], target, method, i);
            }
            return menu;
        }

        /// <summary>One game of the list (click it twice to join).</summary>
        static GameObject ServerLine()
        {
            // This is the template for a list row; the browser receives it through serverListLine.
            GameObject root = Wire.UIPrefab("ServerLine");
            // The Image gives the row a graphic for uGUI pointer raycasts. Without it, the Button
            // on the same object receives no clicks.
            root.AddComponent<Image>();
            root.AddComponent<Button>();
            root.AddComponent<MultiplayerServerBrowserLine>()
                .Set("serverStateText", root.UI<Text>("State"))
                .Set("serverNameText", root.UI<Text>("Name"))
                .Set("modeText", root.UI<Text>("Mode"))
                .Set("pingText", root.UI<Text>("Ping"))
                .Set("playersText", root.UI<Text>("Players"))
                .Set("selectionBG", root.UI<Image>("Selection"))
                .Set("clearedIcon", root.UI<Image>("Cleared"))
                .Set("pingIcon", root.UI<Image>("PingIcon"))
                .Set("passwordIcon", root.UI<Image>("Password"))
                .Set("pingBad", Wire.Art<Sprite>("PingBad"))
                .Set("pingNormal", Wire.Art<Sprite>("PingNormal"))
                .Set("pingGood", Wire.Art<Sprite>("PingGood"));
            return root;
        }

        /// <summary>Hosting a game: ServerNameInput, PasswordInput, ModeButton, FriendlyFireButton, then CreateButton.</summary>
        static MultiplayerHostServer HostServer(GameObject parent, MultiplayerScreen screen)
        {
            // This page shares its parent with the server browser; both start inactive.
            GameObject go = parent.UI("HostServer").Inactive();
            var host = go.AddComponent<MultiplayerHostServer>();
            var name = go.UI<InputField>("ServerNameInput");
            var password = go.UI<InputField>("PasswordInput");
            SelectCalls.Join(name, screen.SelectInput, screen.DeselectInput);
            SelectCalls.Join(password, screen.SelectInput, screen.DeselectInput);
            // Only the labels of the mode and friendly-fire buttons are kept, so the presses can
            // show the current choice on them.
            Button mode = go.Button("ModeButton", host.PressMode);
            Button friendlyFire = go.Button("FriendlyFireButton", host.PressFriendlyFire);
            go.Button("CreateButton", host.PressCreate);
            return host.Set("serverNameInput", name)
                .Set("passwordInput", password)
                .Set("modeText", mode.gameObject.UI<Text>("Text"))
                .Set("friendlyFireText", friendlyFire.gameObject.UI<Text>("Text"));
        }

        /// <summary>The game's lobby: eight player lines (KickButton on each), the chat (ChatInput), ReadyButton, StartButton (host), CancelButton.</summary>
        static MultiplayerLobby Lobby(GameObject parent, MultiplayerScreen screen)
        {
            GameObject go = parent.UI("Lobby").Inactive();
            var lobby = go.AddComponent<MultiplayerLobby>();
            GameObject list = go.UI("PlayerList");
            // The lobby has a fixed count of eight rows, named PlayerLine0 to PlayerLine7.
            // Changing the array length changes both the number of rows and their names.
            var lines = new MultiplayerPlayerListLine[8];
            for (int i = 0; i < lines.Length; i++)
            {
                lines[i] = PlayerLine(list, "PlayerLine" + i);
            }
            var chat = go.UI<InputField>("ChatInput");
            // onValueChanged fires on each edit. onEndEdit fires when editing ends, whether by
            // Enter or by losing focus.
            chat.onValueChanged.AddListener(lobby.ChatOnInput);
            chat.onEndEdit.AddListener(lobby.ChatInputEnd);
            SelectCalls.Join(chat, screen.SelectInput, screen.DeselectInput);
            go.Button("ReadyButton", lobby.PressReady);
            go.Button("InviteButton", lobby.PressInvite);
            Button start = go.Button("StartButton", lobby.PressStart);
            Button cancel = go.Button("CancelButton", lobby.PressCancel);
            cancel.gameObject.UI<Text>("Text");
            return lobby.Set("mpScreen", screen)
                .Set("serverNameText", go.UI<Text>("ServerName"))
                .Set("hostNameText", go.UI<Text>("HostName"))
                .Set("modeNameText", go.UI<Text>("ModeName"))
                .Set("chatTextObject", go.UI("ChatText", typeof(Text)))
                .Set("chatInput", chat)
                .Set("playerListLines", lines)
                .Set("startGameObject", start.gameObject)
                .Set("cancelGameObject", cancel.gameObject);
        }

        /// <summary>
        /// Nickname and ping are assigned directly; the rest go through Set. The kick button's own
        /// Image serves as the kick icon.
        /// </summary>
        static MultiplayerPlayerListLine PlayerLine(GameObject parent, string name)
        {
            GameObject go = parent.UI(name);
            var line = go.AddComponent<MultiplayerPlayerListLine>();
            line.nicknameText = go.UI<Text>("Nickname");
            line.pingText = go.UI<Text>("Ping");
            Button kick = go.Button("KickButton", line.PressKick);
            return line.Set("kickIcon", kick.GetComponent<Image>())
                .Set("readyIcon", go.UI<Image>("Ready"))
                .Set("isReadySprite", Wire.Art<Sprite>("Ready"))
                .Set("isNotReadySprite", Wire.Art<Sprite>("NotReady"));
        }

        /// <summary>Asks the nickname (NicknameInput, at least 3 characters, then NicknameOKButton or Enter) over the main menu, which it blocks until then.</summary>
        public static void Nickname(GameObject parent)
        {
            // Unlike the screens above, this window is left active, so it shows over the main menu
            // as soon as it is built.
            GameObject go = parent.UI("NicknameWindow");
            var window = go.AddComponent<NicknameWindow>();
            var input = go.UI<InputField>("NicknameInput");
            // Each keystroke goes to InputNickname. Enter or loss of focus goes to
            // InputNicknameEnd, the second way to confirm besides the OK button.
            input.onValueChanged.AddListener(window.InputNickname);
            input.onEndEdit.AddListener(window.InputNicknameEnd);
            Button ok = go.Button("NicknameOKButton", window.ButtonPress);
            window.Set("nicknameInput", input).Set("mainButton", ok);
        }

        /// <summary>The screen's message (connecting, timeout, password...): MessageLeftButton, MessageRightButton, its PasswordInput.</summary>
        static GameObject BuildMessageWindow()
        {
            GameObject root = Wire.UIPrefab("MultiplayerMessageWindow");
            // The window is given a fixed size of 600 by 300.
            root.GetComponent<RectTransform>().sizeDelta = new Vector2(600f, 300f);
            var window = root.AddComponent<MultiplayerMessageWindow>();
            Text text = root.UI<Text>("Text");
            // The icon stays hidden until a message needs one of the three icon sprites set below.
            GameObject icon = root.UI("Icon").Inactive();
            var password = root.UI<InputField>("PasswordInput");
            // The password field is hidden by default and wired even while hidden. Its focus
            // events go to the window, not to the screen.
            password.gameObject.SetActive(false);
            password.onValueChanged.AddListener(window.InputPassword);
            password.onEndEdit.AddListener(window.InputPasswordEnd);
            SelectCalls.Join(password, window.OnSelect, window.OnDeselect);
            Button left = root.Button("MessageLeftButton", window.LeftButtonAction);
            Button right = root.Button("MessageRightButton", window.RightButtonAction);
            window.Set("mainText", text)
                .Set("leftButtonText", left.gameObject.UI<Text>("Text"))
                .Set("rightButtonText", right.gameObject.UI<Text>("Text"))
                .Set("mainTextRect", text.rectTransform)
                .Set("leftButtonRect", left.GetComponent<RectTransform>())
                .Set("mainIconObject", icon)
                .Set("passwordInputObject", password.gameObject)
                .Set("leftButtonObject", left.gameObject)
                .Set("rightButtonObject", right.gameObject)
                .Set("mainIcon", icon.AddComponent<Image>())
                .Set("iconConnecting", Wire.Art<Sprite>("IconConnecting"))
                .Set("iconPassword", Wire.Art<Sprite>("IconPassword"))
                .Set("iconKick", Wire.Art<Sprite>("IconKick"))
                .Set("leftButton", left);
            return root;
        }
    }
}
