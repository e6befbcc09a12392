// The console input's select and deselect events, as the scene's event trigger calls them.
using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
    /// <summary>Stand-in for the console input's inspector-set Select and Deselect entries: ConsoleObjectController.OnInputSelect / OnInputDeselect.</summary>
    public class ConsoleInputEvents : MonoBehaviour, ISelectHandler, IDeselectHandler
    {
        public ConsoleObjectController console;

        public void OnSelect(BaseEventData eventData) => console.OnInputSelect();

        public void OnDeselect(BaseEventData eventData) => console.OnInputDeselect();
    }
}
