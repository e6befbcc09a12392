/*
 * Base window for a building; at most one is open at a time through the static current reference.
 * Show closes any previous window, subscribes to the canvas close event and, for shared buildings
 * in multiplayer, asks WorldSync to occupy the building. With First access the window stays hidden
 * until the static Open reply arrives; with Last access it opens at once. The reply either opens
 * the window or shows an occupied popup and closes it without freeing. Close frees the building
 * only if this window had actually opened.
 */
using UnityEngine;

public class BuildingWindow : MonoBehaviour {

    public static BuildingWindow current;

    public static string ID = "Building";

    public WindowAccess access;
    private bool doFree;
    public Building building { get; private set; }
    public Player player { get; private set; }

    public virtual void Show(Building building) {
        if (current != null) {
            current.Close(ID);
        }
        current = this;
        this.building = building;
        player = Player.local;
        GUICanvasSoul.Instance.closeWindowEvent += Close;
        if (building.isShared && MultiplayerManager.instance) {
            switch (access) { 
                case WindowAccess.First:
                    gameObject.SetActive(false);
                    WorldSync.Occupy(building.uid, false);
                    break;
                case WindowAccess.Last:
                    Open();
                    WorldSync.Occupy(building.uid, true);
                    break;
            }
        } else {
            Open();
        }     
    }

    protected virtual void Open() {
        gameObject.SetActive(true);
        doFree = true;
    }

    /// <summary>
    /// Replies about any building other than the current window's are ignored. With First, only the
    /// sender's own reply matters: occupied closes the window, free opens it. With Last the window
    /// is already open, so a reply from another sender closes it with the popup.
    /// </summary>
    public static void Open(uint uid, bool isOccupied, bool isSender) { 
        if (current == null || current.building.uid != uid) {
            return;
        }
        switch (current.access) {
            case WindowAccess.First:
                if (isSender) {
                    if (isOccupied) {
                        GUICanvasSoul.Instance.InstPopUpWorld(
                            current.building.position,
                            "Interface:Chest:Occupied".T(),
                            0.5f,
                            -1,
                            30,
                            2
                        );
                        current.doFree = false;
                        current.Close(ID);
                    } else {
                        current.Open();
                    }
                }            
                break;
            case WindowAccess.Last:
                if (!isSender) {
                    GUICanvasSoul.Instance.InstPopUpWorld(
                        current.building.position,
                        "Interface:Chest:Occupied".T(),
                        0.5f,
                        -1,
                        30,
                        2
                    );
                    current.doFree = false;
                    current.Close(ID);
                }
                break;
        }        
    }

    public virtual void Close(string id) {
        // Close is also subscribed to the canvas-wide close event, so the id check keeps close
        // requests for other windows from closing this one.
        if (ID == id) {
            BackgroundSound.instance.PlaySound("MouseClick");
            player.Close(building);
            Destroy(gameObject);
            GUICanvasSoul.Instance.closeWindowEvent -= Close;
            GUICanvasSoul.Instance.CloseWindow(ID);
            current = null;
            if (doFree) {
                WorldSync.Free(building.uid);
            }            
        }
    }

}
