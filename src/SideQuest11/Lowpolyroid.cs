/*
 * Shows a window fed by a child camera for a photo task, and that camera renders only while the
 * window is open. WorldSync.isPolyOpened blocks a second opening. windowClosed is subscribed when
 * the window opens and removed in OnDestroy, and it turns the camera off.
 */
using UnityEngine;

namespace SideQuest11
{
    public class Lowpolyroid : Terminal
    {
        public ScreenCapture screenCapture;

        private Camera polyCamera;

        public override void Start()
        {
            base.Start();
            polyCamera = GetComponentInChildren<Camera>();
            // The camera stays off until Use opens the window.
            polyCamera.enabled = false;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GUICanvasSoul.Instance.closeWindowEvent -= this.windowClosed;
        }

        public override bool Use(Player sender)
        {
            if (CanBeUsedBy(sender))
            {              
                // A NonActive terminal only runs Perform. When the window is already open, Use
                // returns false.
                if (State == TerminalState.NonActive)
                {
                    Perform();
                    return true;
                }
                else if (!WorldSync.isPolyOpened)
                {
                    WorldSync.isPolyOpened = true;
                    polyCamera.enabled = true;
                    GUICanvasSoul.Instance.InstTheDoorLOWPOLYROIDWindow(screenCapture, this);
                    GUICanvasSoul.Instance.closeWindowEvent += this.windowClosed;
                    return true;
                }
            }
            return false;
        }

        private void windowClosed(string id)
        {
            // Only closing the lowpolyroid window turns the camera off; other window ids are
            // ignored.
            if (id == "lowpolyroid")
            {
                polyCamera.enabled = false;
            }
        }

        protected override void ActivateActive()
        {

        }

        public override void ActivateNonActive()
        {
            TextBubbles("Dialog:S11TheDoor:PhotoEnough");
        }
    }
}
